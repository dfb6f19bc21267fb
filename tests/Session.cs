using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game played in this process through the host, as a player types commands: a fresh start on a data folder.
public class Session
{
    public readonly Game Game = new Game();
    public readonly string DataFolder;
    private readonly StringWriter output = new StringWriter();

    public Session(string dataFolder = null, string network = "http://127.0.0.1:9")
    {
        // Without a folder each session gets a new empty one; passing an earlier session's folder
        // starts on its saved data.
        DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName());
        // Runtime's settings are static and shared by every session, which is why tests run one at
        // a time; all are set before Game.Start.
        Runtime.DataFolder = DataFolder;
        Runtime.NetworkUrl = network;
        Runtime.Out = output;
        Game.Start();
    }

    // Runs the commands and gives what they printed.
    public string Play(params string[] commands)
    {
        // The writer keeps everything printed since the session began, so only text past this mark
        // is returned.
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) Game.Run(command);
        return output.ToString().Substring(start);
    }

    public string Screen { get { return Game.Screen(); } }

    // Lets the game run until the condition holds.
    public void WaitFor(Func<bool> condition, float seconds = 10f)
    {
        // Counts game time in 0.1 s steps and checks before each step, so with the default 10 s it
        // fails after about 100 waits.
        for (float t = 0; !condition(); t += 0.1f)
        {
            Assert.True(t < seconds, "waited " + seconds + " s in vain");
            Play("wait 0.1");
        }
    }

    // Lets the ball fall to the level's finish and cross it.
    public void Finish()
    {
        WaitFor(() => GameObject.FindWithTag("Finish") != null);
        Play("enter Finish", "wait 1");
    }

    // The texts of the labels shown on the page, in their order.
    public static string[] Labels(string page)
    {
        // Keeps active labels whose grandparent is named as the page, minus the earned and
        // until-next labels, and gives their type names.
        return UnityEngine.Object.FindObjectsOfType<GameOverLabel>()
            .Where(l => l.transform.parent.parent.name == page && l.gameObject.activeInHierarchy && !(l is GOEarnedLabel) && !(l is GOUntilNextLabel))
            .OrderBy(l => l.transform.GetSiblingIndex()).Select(l => l.GetType().Name).ToArray();
    }

    // Past the splash and the loading screen's countdown, to the main page.
    public Session ToMainPage()
    {
        // 11 s is the 3 s splash plus the loading screen's 8-second countdown.
        Play("wait 11");
        Assert.Contains("page: 0 MainPage", Screen);
        return this;
    }
}

// A web server on this machine that answers every request, so the game's network checks succeed.
public sealed class LocalNetwork : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    public readonly string Url;

    public LocalNetwork()
    {
        // Port 0 lets the system pick a free port; the probe is stopped so the listener can bind
        // it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                // Every request gets an empty 200 response, whatever its path.
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        });
    }

    public void Dispose() { listener.Close(); }
}

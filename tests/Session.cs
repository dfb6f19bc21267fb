using System;
using System.IO;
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
        DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName());
        Runtime.DataFolder = DataFolder;
        Runtime.NetworkUrl = network;
        Runtime.Out = output;
        Game.Start();
    }

    // Runs the commands and gives what they printed.
    public string Play(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) Game.Run(command);
        return output.ToString().Substring(start);
    }

    public string Screen { get { return Game.Screen(); } }

    // Past the splash and the loading screen's countdown, to the main page.
    public Session ToMainPage()
    {
        Play("wait 11");
        Assert.Contains("page: 0 MainPage", Screen);
        return this;
    }
}

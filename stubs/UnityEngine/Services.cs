// Stand-ins for Unity's modules and services the scripts call: SceneManagement (scenes the host
// registers), Analytics (prints each event), Social (sign-in answers success; scores kept per
// leaderboard and printed by the leaderboard UI), Purchasing (Unity IAP: every purchase fails, unpaid),
// the Android bridge (the activity records and prints each call and never reports a payment; a rewarded
// video counts as watched and the activity calls back UIData.viewsuccess) and WWW (a real request,
// sent to the address the GAME_NETWORK_URL setting names on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Runtime.ActiveScene; }
        public static void LoadScene(string sceneName) { Runtime.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Runtime.RequestScene(Runtime.SceneName(sceneBuildIndex)); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? string.Empty : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Runtime.Print("analytics", customEventName + data);
            // The answer is always Ok, whereas Unity can return other results, such as for
            // analytics that are not initialized.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Reset() { authenticated = false; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Runtime.Print("social", "signed in");
                callback(true);
            }
        }

        private static readonly LocalUser user = new LocalUser();
        private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get { return user; } }

        internal static void Reset()
        {
            user.Reset();
            scores.Clear();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) scores[board ?? string.Empty] = score;
            Runtime.Print("social", "score " + score + " to leaderboard '" + board + "': " + (user.authenticated ? "posted" : "not signed in"));
            callback(user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            Runtime.Print("social", "leaderboards: " + (scores.Count == 0 ? "no scores" : string.Join(", ", scores.Select(p => "'" + p.Key + "' " + p.Value))));
        }
    }

    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName) where T : class
        {
            // Only currentActivity gives an object; any other field name gives null, unlike Unity,
            // which reads the Java static field.
            return fieldName == "currentActivity" ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") as T : null;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Runtime.Print("android", call);
            if (methodName == "startbuy") Runtime.Print("android", "purchase '" + args.FirstOrDefault() + "' not paid");
            if (methodName == "showVideoInGame")
            {
                Runtime.Print("android", "rewarded video watched");
                // The reward arrives one frame later, by SendMessage to the object named UIData;
                // without such an object, nothing is called.
                Runtime.OnNextFrame(() => GameObject.Find("UIData")?.SendMessage("viewsuccess"));
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // The request goes to this machine: the URL's scheme and host are replaced by GAME_NETWORK_URL.
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly Task<string> request;

        public string url { get; }
        public string error { get; private set; }
        public string text { get; private set; }
        public bool isDone { get { return request.IsCompleted; } }

        public WWW(string url)
        {
            this.url = url;
            Uri original = new Uri(url);
            string target = Runtime.NetworkUrl.TrimEnd('/') + original.PathAndQuery;
            request = client.GetStringAsync(target);
        }

        // Gives the answer a moment of real time each frame; once it is in, fills text or error.
        internal bool WaitDone()
        {
            try
            {
                if (!request.Wait(TimeSpan.FromMilliseconds(20))) return false;
                text = request.Result;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
            return true;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(string id) { definition = new ProductDefinition(id); }
        public override string ToString() { return definition.id; }
    }

    // Unity IAP's button: pressing it asks the store, which answers unpaid.
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        public void PurchaseProduct()
        {
            Runtime.Print("store", "purchase '" + productId + "' failed: " + PurchaseFailureReason.PaymentDeclined);
            onPurchaseFailed.Invoke(new Product(productId), PurchaseFailureReason.PaymentDeclined);
        }
    }
}

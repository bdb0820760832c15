// Stand-in for the Facebook SDK for Unity (Facebook.Unity) and the SDK's example menu base
// (Facebook.Unity.Example): sign-in and billing are not rebuilt. Login succeeds for one test user,
// whose id and name come from the settings ZOMBDRIVE_FB_USER_ID and ZOMBDRIVE_FB_USER_NAME.
// FB.Canvas.Pay is billing: it always answers cancelled, never paid.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    /// <summary>
    /// Only GET is defined here, while the SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IPayResult : IResult { }

    public class AccessToken
    {
        internal AccessToken(string userId) { UserId = userId; }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
    }

    class Result : ILoginResult, IGraphResult, IPayResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public static class FB
    {
        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // The permissions argument is ignored and no login dialog appears, so sign-in always
            // succeeds at once; the real SDK asks the user and can report a cancel or an error.
            AccessToken.CurrentAccessToken = new AccessToken(Setting("ZOMBDRIVE_FB_USER_ID", "100001"));
            callback(new Result { RawResult = "{\"user_id\":\"" + AccessToken.CurrentAccessToken.UserId + "\"}" });
        }

        /// <summary>Answers "/me" with the test user's id and name.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            // Only queries starting with "/me" are answered, and the method argument is not used;
            // the real FB.API sends any Graph query over the network.
            if (IsLoggedIn && query.StartsWith("/me"))
            {
                result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
                result.ResultDictionary["name"] = Setting("ZOMBDRIVE_FB_USER_NAME", "Test Player");
            }
            else result.Error = "Not logged in";
            callback(result);
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                callback?.Invoke(new Result { Cancelled = true, RawResult = "{\"cancelled\":true,\"product\":\"" + product + "\",\"status\":\"unpaid\"}" });
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    /// <summary>The SDK examples' console: each control is a child object named after its label.</summary>
    public class ConsoleBase : MonoBehaviour
    {
        readonly HashSet<string> clicked = new HashSet<string>();

        GameObject Control(string label, Type type)
        {
            string name = label.Trim().TrimEnd(':');
            Transform found = transform.Find(name);
            if (found != null) return found.gameObject;
            GameObject control = new GameObject(name, typeof(RectTransform), type);
            control.transform.SetParent(transform, false);
            if (type == typeof(UnityEngine.UI.Button)) control.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => clicked.Add(name));
            return control;
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            text = Control(label, typeof(InputField)).GetComponent<InputField>().text;
        }

        protected bool Button(string label)
        {
            Control(label, typeof(UnityEngine.UI.Button));
            return clicked.Remove(label.Trim().TrimEnd(':'));
        }

        protected void HandleResult(IResult result)
        {
            string response = result.Cancelled ? "Cancelled - " + result.RawResult : result.Error ?? result.RawResult;
            Control("LastResponse", typeof(Text)).GetComponent<Text>().text = response;
            Debug.Log(response);
        }
    }

    public abstract class MenuBase : ConsoleBase
    {
        protected abstract void GetGui();
        void OnGUI() { GetGui(); }
    }
}

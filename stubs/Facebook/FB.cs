/*
 * Stand-in for the Facebook SDK (Facebook.Unity): a local sign-in without network. Logging in
 * signs in the local account (the machine's user name); sharing and app requests are only
 * logged. Like the SDK, every answer comes through the callback on a later frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IShareResult, IAppRequestResult
    {
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        static string user;

        // The engine's reset (a fresh start in tests) signs out.
        static FB() { EngineLoop.ResetHooks += () => user = null; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return user != null; } }

        public static void Init()
        {
            IsInitialized = true;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string name = Environment.UserName;
            Result r = new Result();
            if (string.IsNullOrEmpty(name)) r.Cancelled = true;
            else { user = name; Debug.Log("FB: signed in as " + name); }
            if (callback != null) Answer(() => callback(r));
        }

        public static void LogOut()
        {
            user = null;
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB: " + user + " shares " + contentURL);
            if (callback != null) Answer(() => callback(new Result { Cancelled = user == null }));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("FB: " + user + " invites friends: " + message);
            if (callback != null) Answer(() => callback(new Result { Cancelled = user == null }));
        }

        // runs the answer on the next frame
        static void Answer(Action a)
        {
            GameObject go = new GameObject("FB answer");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<FBAnswer>().answer = a;
        }
    }

    class FBAnswer : MonoBehaviour
    {
        public Action answer;

        void Update()
        {
            Action a = answer;
            answer = null;
            Destroy(gameObject);
            if (a != null) a();
        }
    }
}

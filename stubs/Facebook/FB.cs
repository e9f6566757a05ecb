// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain device where the player is not signed in.
// A login answers cancelled; an app request, which needs a signed-in player, answers with an error.
// Answers come on the next frame, as the SDK's callbacks do.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    class Result : ILoginResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        const string NotLoggedIn = "Not logged in";

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback, new Result { Cancelled = true });
        }

        public static void LogOut()
        {
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Answer(callback, new Result { Error = NotLoggedIn });
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
                EngineHost.Post(() => callback(result));
        }
    }
}

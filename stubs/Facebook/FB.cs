// Stand-in for the Facebook SDK's sign-in (a sign-in service, not rebuilt): signs in as the machine's user after a short while and answers its name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public static class FB
    {
        static string user;

        public static bool IsLoggedIn
        {
            get { return user != null; }
        }

        // The sign-in dialog answers after 1.5 s of frames, as the phone's answers later.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Engine.After(90, () =>
            {
                user = Environment.UserName;
                Debug.Log("FB: signed in as " + user);
                callback?.Invoke(new Result { ResultDictionary = new Dictionary<string, object> { { "user_id", user } } });
            });
        }

        public static void LogOut()
        {
            user = null;
            Debug.Log("FB: signed out");
        }

        // Answers the signed-in player's "id" and "name", whatever the query asks.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            callback?.Invoke(user == null ? new Result { Error = "not signed in" }
                : new Result { ResultDictionary = new Dictionary<string, object> { { "id", user }, { "name", user } } });
        }
    }
}

// Stand-in for the GameSparks SDK's event request (the game's backend server, not rebuilt): Send records the event, prints it and answers without errors.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public class LogEventRequest
    {
        public string EventKey;
        public Dictionary<string, object> Attributes = new Dictionary<string, object>();

        public LogEventRequest SetEventKey(string key)
        {
            EventKey = key;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, string value)
        {
            Attributes[name] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, long value)
        {
            Attributes[name] = value;
            return this;
        }

        public void Send(Action<LogEventResponse> callback)
        {
            GameSparksEvents.Sent.Add(this);
            Debug.Log("GameSparks event " + EventKey + ":" + string.Concat(Attributes.Select(a => " " + a.Key + "=" + a.Value)));
            callback?.Invoke(new LogEventResponse());
        }
    }
}

// The stand-in's own record of every sent event, in order, for tests.
public static class GameSparksEvents
{
    public static List<GameSparks.Api.Requests.LogEventRequest> Sent = new List<GameSparks.Api.Requests.LogEventRequest>();
}

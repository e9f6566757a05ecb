// Stand-in for the PlayFab Unity SDK's PlayFab.Json (PlayFabSimpleJson, JsonWrapper, IJsonSerializerStrategy):
// the work is handed to Newtonsoft.Json; the strategy argument is accepted and ignored.
using System;
using Newtonsoft.Json;

namespace PlayFab.Json
{
    public interface IJsonSerializerStrategy
    {
    }

    public static class PlayFabSimpleJson
    {
        public static string SerializeObject(object json, IJsonSerializerStrategy strategy = null)
        {
            return JsonConvert.SerializeObject(json);
        }

        public static object DeserializeObject(string json, Type type, IJsonSerializerStrategy strategy = null)
        {
            return JsonConvert.DeserializeObject(json, type);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static T DeserializeObject<T>(string json, IJsonSerializerStrategy strategy)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public static class JsonWrapper
    {
        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}

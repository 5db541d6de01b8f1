using System;
using Newtonsoft.Json;

namespace AppEnvironment
{
    /// <summary>JSON form of the objects servers and clients exchange about each other.</summary>
    public static class RemoteClientLookup
    {
        public static string SerializeObject(object value) => JsonConvert.SerializeObject(value);

        public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public static T BuildObject<T>(string json) => Deserialize<T>(json);
    }
}

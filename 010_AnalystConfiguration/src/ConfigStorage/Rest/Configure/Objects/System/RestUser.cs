/*
 * Adds user fields to the shared description. NewPassword and AccountName carry
 * NullValueHandling.Ignore, so they are left out of serialized JSON when null, and a null in
 * incoming JSON does not set them.
 */
using Gardalor.Config;
using Newtonsoft.Json;
using System;

namespace ConfigStorage.Rest.Configure.Objects.System
{
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestUser : RestUserDescription
    {
        public bool? UserBlocked;
        public string Comment;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string NewPassword;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string AccountName;
    }
}

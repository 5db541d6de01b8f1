/*
 * Stop parameters that accept either a single request id or a list, and fold the single id into
 * RequestIdsToStop.
 */
using System;
using System.Collections.Generic;
using Gardalor.BaseSource;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class StopMediaStreamParams
    {
        [Obsolete("Use requestIdsToStop instead")]
        [JsonProperty(PropertyName = "requestIdToStop")]
        private Guid RequestIdToStop
        {
            // The JsonProperty attribute lets Json.NET write through this private setter. Each
            // value is appended to the list, which is created first if it is null.
            set
            {
                if (RequestIdsToStop == null)
                {
                    RequestIdsToStop = new List<Guid>();
                }
                RequestIdsToStop.Add(value);
            }
        }

        /// <summary>
        /// Json.NET assigns members in JSON order. If "requestIdsToStop" comes after
        /// "requestIdToStop", the new list replaces the one holding the single id; in the reverse
        /// order both ids are kept.
        /// </summary>
        [JsonProperty(PropertyName = "requestIdsToStop")]
        public List<Guid> RequestIdsToStop { get; set; }
    }
}

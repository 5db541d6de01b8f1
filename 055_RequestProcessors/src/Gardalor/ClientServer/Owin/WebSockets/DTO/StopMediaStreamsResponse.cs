/*
 * Carries the result of a stop-media-streams request: the ids of the streams that were stopped,
 * serialized to JSON under the "successfullyStoppedStreams" key.
 */
using Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Owin.WebSockets.DTO
{
    [Serializable]
    [ClientData]
    public class StopMediaStreamsResponse
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="StopMediaStreamsResponse"/> class
        ///</summary>
        public StopMediaStreamsResponse(IEnumerable<Guid> successfullyStoppedStreams)
        {
            // The sequence is stored as given, so a lazily built query is enumerated only when the
            // response is serialized or read.
            SuccessfullyStoppedStreams = successfullyStoppedStreams;
        }

        [JsonProperty("successfullyStoppedStreams")] 
        public IEnumerable<Guid> SuccessfullyStoppedStreams { get; }

    }
}

/*
 * Names a camera and a UTC point in time for an archive-fragments request; the values are fixed at
 * construction.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
    [Serializable]
    [ApiContract]
    public class GetArchiveFragmentsRequestParameters
    {
        /// <summary>
        /// Having no parameterless constructor, Newtonsoft.Json fills these get-only properties by
        /// matching JSON keys to the constructor's parameter names.
        /// </summary>
        public GetArchiveFragmentsRequestParameters(DateTime requestedDateTimeUtc, Guid cameraId)
        {
            RequestedDateTimeUtc = requestedDateTimeUtc;
            CameraId = cameraId;
        }

        /// <summary>
        /// These keys are camelCase, unlike the PascalCase keys of the other parameter types.
        /// </summary>
        [JsonProperty("requestedDateTimeUtc")]
        public DateTime RequestedDateTimeUtc { get; }

        [JsonProperty("cameraId")]
        public Guid CameraId { get; }
    }
}

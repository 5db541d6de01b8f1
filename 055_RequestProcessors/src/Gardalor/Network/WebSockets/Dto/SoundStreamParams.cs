/*
 * Sound settings for a media stream: whether sound is on and which SoundStreamFormat to use.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer.WebSockets;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class SoundStreamParams
    {
        [JsonProperty(PropertyName = "isSoundOn")]
        public bool IsSoundOn { get; set; }
        /// <summary>
        /// Unlike StreamFormat in VideoStreamParams, this enum has no StringEnumConverter attached.
        /// </summary>
        [JsonProperty(PropertyName = "soundFormat")]
        public SoundStreamFormat SoundFormat { get; set; }
    }
}

/*
 * Display settings in JSON: frame rate, width and height as integers, and a full-screen flag,
 * under the keys fps, width, height and isFullScreen.
 */
using System;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [ClientData]
    [Serializable]
    class DisplayParams
    {
        [Newtonsoft.Json.JsonProperty("fps")]
        public int Fps { get; set; }

        [Newtonsoft.Json.JsonProperty("width")]
        public int Width { get; set; }

        [Newtonsoft.Json.JsonProperty("height")]
        public int Height { get; set; }

        [Newtonsoft.Json.JsonProperty("isFullScreen")]
        public bool IsFullScreen { get;set; }
    }
}

using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class CrossCameraTrackingProcessStepRequest
    {
        // <gen>
        public AuthInfo AuthInfo { get; set; }
        public List<SearchParam> SearchParams { get; set; }
        // </gen>
    }
}

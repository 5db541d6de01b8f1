using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class CrossCameraTrackingProcessStepRequest : Gardalor.ClientServer.ServerRequest
    {
        public SearchParameters SearchParams { get; set; } = new SearchParameters();
    }
}

using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class SavePlanRequest : Gardalor.ClientServer.CommandRequest
    {
        // <gen>
        public string ServerUrl { get; set; }
        public byte[] DataArray { get; set; }
        public Guid PlanId { get; set; }
        // </gen>
    }
}

using Gardalor.ClientServer;
using System;
using Gardalor;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class SavePlanRequest : Gardalor.ClientServer.CommandRequest
    {
        public SavePlanRequest()
        {
        }

        public SavePlanRequest(ServerUrls serverUrls, AuthInfo authInfo, Guid planId, byte[] data) : base(serverUrls, Guid.Empty, authInfo)
        {
            PlanId = planId;
            DataArray = data;
        }
        public byte[] DataArray { get; set; }
        public Guid PlanId { get; set; }
    }
}

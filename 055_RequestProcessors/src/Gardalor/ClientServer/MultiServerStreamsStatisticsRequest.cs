/*
 * Request payload carrying a set of camera ids, serialized as JSON and posted to the streams
 * statistics endpoint.
 */
using System;
using System.Collections.Generic;
using Logging;

namespace Gardalor.ClientServer
{
    [Serializable]
    [ClientDataAttribute]
    public class MultiServerStreamsStatisticsRequest
    {
        public MultiServerStreamsStatisticsRequest(IEnumerable<Guid> camerasIds)
        {
            CamerasIds = camerasIds;
        }

        public IEnumerable<Guid> CamerasIds { get; set; }
    }
}

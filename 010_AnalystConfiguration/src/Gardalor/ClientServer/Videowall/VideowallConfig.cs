using Gardalor.ClientServer.RemoteClientControl;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Videowall
{
    /// <summary>
    /// The video wall: which monitor (by number) shows which client, the grid, and when it was changed.
    /// </summary>
    [Serializable]
    public class VideowallConfig
    {
        public VideowallConfig()
        {
        }

        public VideowallConfig(Dictionary<int, Guid> monitors, DateTime changeTime, VideowallGridTypes gridType)
        {
            Monitors = monitors ?? new Dictionary<int, Guid>();
            ChangeTime = changeTime;
            VideowallGridType = gridType;
        }

        public Dictionary<int, Guid> Monitors { get; set; } = new Dictionary<int, Guid>();

        public DateTime ChangeTime { get; set; }

        public VideowallGridTypes VideowallGridType { get; set; }
    }
}

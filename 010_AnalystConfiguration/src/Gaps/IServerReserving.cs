using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface IServerReserving
    {
        // <gen>
        void UpdateServerUnavailableStatus(System.Guid serverId, dynamic needFinishReservation);
        /// <summary>True while this server works as the reserve of a failed server.</summary>
        bool IsReservedModeActived { get; }
        // </gen>
    }
}

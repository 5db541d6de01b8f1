using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface IServerReserving
    {
        // <gen>
        void UpdateServerUnavailableStatus(System.Guid serverId, dynamic needFinishReservation);
        // </gen>
    }
}

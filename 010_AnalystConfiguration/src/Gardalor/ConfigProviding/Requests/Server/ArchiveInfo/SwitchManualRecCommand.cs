using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class SwitchManualRecCommand : Gardalor.RealTimeFrameProviding.ChannelCommand
    {
    }
}

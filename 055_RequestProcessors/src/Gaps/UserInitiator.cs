using System;

namespace Gardalor.RealTimeFrameProviding
{
    public class UserInitiator
    {
    }
}

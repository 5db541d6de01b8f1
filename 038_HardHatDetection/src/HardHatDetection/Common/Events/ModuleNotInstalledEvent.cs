using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using System;

namespace HardHatDetection.Common.Events
{
    // Do not change GUID
    [Guid("7B85CEA5-E91D-4294-89C5-0D60F3A44740")]
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    public sealed class ModuleNotInstalledEvent : StatusEvent
    {
    }
}

/*
 * Sealed status event with no extra data, told apart only by its type and Guid.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    [Guid("906DA154-F616-4CBA-B3B2-3405304130DA")]
    public sealed class ModuleNotInstalledEvent : StatusEvent { }
}

/*
 * Event with no fields that signals by its type alone; unlike the other events here, it has no
 * archive-server distribution attribute.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace MaskDetection.Common
{
    [ModuleMarker]
    [Guid("7B85CEA5-E91D-4294-89C5-0D60F3A44740")]
    [Serializable]
    public sealed class ModuleNotInstalled : RawEvent
    {
    }
}

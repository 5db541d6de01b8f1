/*
 * Lists the per-face outcomes: undefined, a face in a mask, or a face without one.
 */
using System;
using PluginContracts;

namespace MaskDetection.Common
{
    [ModuleMarker]
    [Serializable]
    public enum DetectionResultType
    {
        Undefined,
        FaceInMask,
        FaceWithoutMask,
    }
}

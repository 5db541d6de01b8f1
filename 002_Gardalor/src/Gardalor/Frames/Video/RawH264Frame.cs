/*
 * Abstract base grouping the H264 frame classes; adds no members.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public abstract class RawH264Frame : RawVideoFrame
    {
    }
}

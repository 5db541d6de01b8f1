/*
 * Abstract base grouping the Hevc frame classes; adds no members.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public abstract class RawHevcFrame : RawVideoFrame
    {
    }
}

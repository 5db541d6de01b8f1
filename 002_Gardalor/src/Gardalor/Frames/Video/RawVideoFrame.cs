/*
 * Abstract base for all video frame classes; adds no members.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public abstract class RawVideoFrame : RawFrame
    {
    }
}

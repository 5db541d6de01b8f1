/*
 * Abstract base grouping the MxPeg frame classes; adds no members.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public abstract class RawMxPegFrame : RawVideoFrame
    {
    }
}

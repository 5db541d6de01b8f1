/*
 * Abstract base grouping the MPEG4 frame classes; adds no members.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public abstract class RawMPEG4Frame : RawVideoFrame
    {
    }
}

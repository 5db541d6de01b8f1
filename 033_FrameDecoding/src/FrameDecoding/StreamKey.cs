/*
 * Immutable key pairing a stream id with its stream type; two keys are equal only when both parts
 * match.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FrameDecoding
{
  [StructLayout(LayoutKind.Sequential)]
  public struct StreamKey : System.IEquatable<StreamKey>
  {
    [SpecialName]
    public readonly System.Guid Id() => this.id;

    [SpecialName]
    public readonly Gardalor.StreamTypes StreamType() => this.streamType;

    private readonly System.Guid id;
    private readonly Gardalor.StreamTypes streamType;

    public StreamKey(System.Guid id, Gardalor.StreamTypes streamType)
    {
      this.id = id;
      this.streamType = streamType;
    }

    public bool Equals(StreamKey p)
    {
      // The type comparison goes through object.Equals, so the enum values are boxed.
      return this.Id().Equals(p.Id()) && this.StreamType().Equals((object) p.StreamType());
    }

    public override string ToString()
    {
      // Formats as the id followed by the type in parentheses.
      return string.Format("{0} ({1})", (object) this.Id(), (object) this.StreamType());
    }
  }
}

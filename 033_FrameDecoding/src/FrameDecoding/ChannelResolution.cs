/*
 * Immutable value pairing a stream key with a frame size; two instances are equal only when both
 * the key and the size compare equal.
 */
using System;

using Gardalor;
using Gardalor.RealTimeFrameProviding;

using BufferContracts;

namespace FrameDecoding {
  public readonly struct ChannelResolution : IEquatable<ChannelResolution> {
    readonly StreamKey streamKey;
    public StreamKey Key() => streamKey;
    readonly FrameSize size;
    public FrameSize Size() => size;

    public ChannelResolution(StreamKey streamKey, FrameSize size) {
      this.streamKey = streamKey;
      this.size = size;
    }

    public bool Equals(ChannelResolution other)
      => Key().Equals(other.Key())
      && Size().Equals(other.Size());
  }
}

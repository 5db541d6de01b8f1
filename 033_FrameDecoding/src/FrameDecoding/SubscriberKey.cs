/*
 * Identifies one subscriber on one channel resolution; equality requires the same stream key, the
 * same size and the same subscriber id.
 */
using System;

using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace FrameDecoding {
  public readonly struct SubscriberKey : IEquatable<SubscriberKey> {
    readonly ChannelResolution channelResolution;
    public ChannelResolution ChannelResolution() => channelResolution;
    readonly Guid subscriberId;
    public Guid SubscriberId() => subscriberId;

    public SubscriberKey(ChannelResolution channelResolution, Guid subscriberId) {
      this.channelResolution = channelResolution;
      this.subscriberId = subscriberId;

    }

    public bool Equals(SubscriberKey other)
    => ChannelResolution().Equals(other.ChannelResolution())
    && SubscriberId().Equals(other.SubscriberId());

    /// <summary>
    /// Produces text such as "SubscriberId: &lt;guid&gt;, ChannelId: &lt;key&gt;, &lt;size&gt;",
    /// using the key's and the size's own string forms.
    /// </summary>
    public override string ToString()
    => $"SubscriberId: {SubscriberId()}, ChannelId: {ChannelResolution().Key()}"
      + $", {ChannelResolution().Size()}";
  }
}

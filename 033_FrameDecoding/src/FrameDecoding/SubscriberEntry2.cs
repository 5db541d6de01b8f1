/*
 * Pairs a subscriber's settings with the consumer that FrameDecodingChannel calls for each decoded
 * frame of that subscriber.
 */
namespace FrameDecoding
{
	using Contracts;

	class SubscriberEntry2
	{
		private readonly DecoderSubscriber subscriberId;
		private readonly IFrameConsumer callback;

		public DecoderSubscriber GetSubscriberId() => this.subscriberId;

		public IFrameConsumer GetCallback() => this.callback;

		public SubscriberEntry2(DecoderSubscriber subscriberId, IFrameConsumer callback)
		{
			this.subscriberId = subscriberId;
			this.callback = callback;
		}
	}
}

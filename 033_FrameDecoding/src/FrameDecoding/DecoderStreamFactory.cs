/*
 * A subscriber factory that answers each request with a new AsyncDecodingSystem. It passes along
 * the decoder factory and channel config reader stored at construction, plus the request's stream
 * type, channel id and stream number.
 */
using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Contracts;

namespace FrameDecoding
{
	internal class DecoderStreamFactory : ISubscriberFactory
	{
		private readonly IDecoderFactory _decodersFactory;

		private readonly IChannelsConfigReader _channelsConfigReader;

		public DecoderStreamFactory(IDecoderFactory decodersFactory, IChannelsConfigReader channelsConfigReader)
		{
			// Both dependencies are checked here, so CreateSubscriber can use the fields without
			// further null checks.
			if (decodersFactory == null)
			{
				throw new ArgumentNullException("decodersFactory");
			}
			if (channelsConfigReader == null)
			{
				throw new ArgumentNullException("channelsConfigReader");
			}
			_decodersFactory = decodersFactory;
			_channelsConfigReader = channelsConfigReader;
		}

		public IFrameQueueWriter CreateSubscriber(ChannelStreamTypes streamType, Guid channelId, int streamNumber, RotationModes rotation, DecoderSubscriber subscriber)
		{
			// This is the only value read from the subscriber. A null subscriber or null Settings
			// throws here.
			bool isUseVideoCardDecoding = subscriber.Settings.IsUseVideoCardDecoding;
			return new AsyncDecodingSystem(this._decodersFactory, this._channelsConfigReader, streamType, channelId, streamNumber, isUseVideoCardDecoding);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.ClientServer
{
	/// <summary>A client sets the channel and system events its info channel streams.</summary>
	[Serializable]
	public class SubscribeEventsRequest : ServerRequest
	{
		public SubscribeEventsRequest(Guid infoChannelId, IEnumerable<ChannelEventSubscription> subscriptions, SelectedItems<Guid> systemEvents)
		{
			InfoChannelId = infoChannelId;
			ChannelEventSubscriptions = new ReadOnlyCollection<ChannelEventSubscription>((subscriptions ?? new ChannelEventSubscription[0]).ToList());
			SubscribedSystemEvents = systemEvents ?? SelectedItems<Guid>.CreateNothing();
		}

		/// <summary>The client's form: to its server, replacing the subscription it sent last.</summary>
		public SubscribeEventsRequest(ServerUrls serverUrls, Guid infoChannelId, IEnumerable<ChannelEventSubscription> subscriptions,
			SelectedItems<Guid> systemEvents, Guid lastSentRequestId, AuthInfo authInfo)
			: this(infoChannelId, subscriptions, systemEvents)
		{
			ServerUrls = serverUrls;
			AuthInfo = authInfo;
			LastSentRequestId = lastSentRequestId;
		}

		/// <summary>The id of the info channel request the subscription is for.</summary>
		public Guid InfoChannelId { get; private set; }

		/// <summary>The id of the subscription this one replaces (empty for the first).</summary>
		public Guid LastSentRequestId { get; private set; }

		public ReadOnlyCollection<ChannelEventSubscription> ChannelEventSubscriptions { get; }

		public SelectedItems<Guid> SubscribedSystemEvents { get; }

		/// <summary>A proxy reverses the ids it forwards (as the info channel request's id), so both ids here follow.</summary>
		public void ReverseInfoChannelIdAndLastSentRequestId()
		{
			InfoChannelId = new Guid(InfoChannelId.ToByteArray().Reverse().ToArray());
			LastSentRequestId = new Guid(LastSentRequestId.ToByteArray().Reverse().ToArray());
		}
	}
}

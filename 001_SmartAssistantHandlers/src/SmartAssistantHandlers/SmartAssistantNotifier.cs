/*
 * Relays person-detection events from a channel event source to a smart assistant channel, sending
 * them only to subscribers who may view the camera. Send registers subscribers under a key and
 * starts the event relay. Each raised event goes to ProcessEvent, which takes the person id from
 * the event's attachments and picks that person's subscribers whose access check passes.
 * SendRequest then builds one notification from the first such subscriber's credentials and sends
 * it over Channel. The subscription map is shared between callers and the event handler, so every
 * read and change of it happens under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ConfigProviding;
using Gardalor.Config;
using MessengerBotIntegration.SmartAssistant;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;

namespace SmartAssistantHandlers
{
	/// <summary>
	/// Sends notifications about a person detection to a smart assistant.
	/// </summary>
	class SmartAssistantNotifier : IChannelHost, EventAttachments.IBotComponent
	{
		private readonly IChannelEventRelay _frameProviderClient;
		private readonly IBotSession _smartAssistantRestApiClient;
		private readonly IPersonApiProvider _smartAssistantRestApiAuthClient;
		private readonly ISingleServerConfigReader _serverConfiguration;
		private readonly IAuthorizator _authorizator;
		private readonly PhotoFetcher _personImageReader;
		/// <summary>
		/// Maps a key to its subscribers. Send fills it under the key it is given, and
		/// GetSubscribers reads and prunes it using the event's person id. Access always happens
		/// under _subscriptionLock.
		/// </summary>
		private readonly Dictionary<Guid, List<PersonSubscriptionKey>> _subscriptions = new Dictionary<Guid, List<PersonSubscriptionKey>>();
		private readonly object _subscriptionLock = new object();
		/// <summary>
		/// Set through Channel. SendRequest uses it without a null check, so it must be assigned
		/// before the first event arrives, or the send throws and ProcessEvent only logs the error.
		/// </summary>
		private ISmartAssistantClient _serverEventReceiver;

		/// <summary>
		/// Creator.
		/// </summary>
		public SmartAssistantNotifier(IChannelEventRelay frameProviderClient,
		                              IFrameDataProvider frameProviderService,
		                              IBotSession smartAssistantRestApiClient,
		                              IPersonApiProvider smartAssistantRestApiAuthClient,
		                              ISingleServerConfigReader serverConfiguration,
		                              IAuthorizator authorizator)
		{
			_frameProviderClient = frameProviderClient;
			_smartAssistantRestApiClient = smartAssistantRestApiClient;
			_smartAssistantRestApiAuthClient = smartAssistantRestApiAuthClient;
			_serverConfiguration = serverConfiguration;
			_authorizator = authorizator;
			_personImageReader = new PhotoFetcher(frameProviderService);
			// Events can arrive as soon as this handler is attached, even before any subscriber is
			// added. Until then GetSubscribers finds nothing and returns false.
			_frameProviderClient.CoreEventRaised += ProcessEvent;
		}

		/// <inheritdoc />
		public ISmartAssistantClient Channel
		{
			get => _serverEventReceiver;
			set => _serverEventReceiver = value;
		}

		/// <inheritdoc />
		public void Send(PersonSubscriptionKey subscriber, Guid subscriptionId)
		{
			lock (_subscriptionLock)
			{
				// Start runs under the same lock as the Stop in GetSubscribers, so starting and
				// stopping the relay cannot interleave with changes to the map.
				_frameProviderClient.Start();
				
				if (_subscriptions.TryGetValue(subscriptionId, out var value))
				{
					// Add only new subscriber.
					if (!value.Contains(subscriber))
					{
						// Duplicates are judged by PersonSubscriptionKey's own equality, so adding
						// the same subscriber twice under one key leaves a single entry.
						value.Add(subscriber);
					}
				}
				else
				{
					_subscriptions[subscriptionId] = new List<PersonSubscriptionKey> { subscriber };
				}
			}
		}

		/// <summary>
		/// Process event.
		/// </summary>
		private async void ProcessEvent(CoreEvent e)
		{
			// As an async void handler, any exception it does not catch would escape to the event
			// source, so every failure is caught and logged here.
			try
			{
				// Events whose attachments are not person attachments are ignored.
				if (!(e.RawEvent.GetAttachments() is EventAttachments.AttachmentInfo personEvent))
					return;

				if (!GetSubscribers(e, personEvent, out var subscribers))
					return;

				await SendRequest(e, subscribers, personEvent);
			}
			catch (Exception ex)
			{
				ServiceNames.Diagnostics2.Error(ex, "Error when sending notifications for a smart assistant.(FFAB2B8A-279E-4088-B2D3-3F1691FE6133)");
			}
		}

		/// <summary>
		/// Get subscibers.
		/// </summary>
		private bool GetSubscribers(CoreEvent e, EventAttachments.AttachmentInfo personEvent, out List<PersonSubscriptionKey> subscribers)
		{
			subscribers = new List<PersonSubscriptionKey>();

			lock (_subscriptionLock)
			{
				// The lookup uses the event's person id, so only entries stored under that id are
				// matched.
				if (!_subscriptions.TryGetValue(personEvent.GetPersonId(),
				                                out var subscribersAgainstUser))
					return false;

				// Suppose A, B and C are stored for person P and only A and C can view the camera.
				// A and C are notified, and B is left out.
				subscribers = subscribersAgainstUser
					.Where(subscriber => AccessGranted(subscriber, e)).ToList();

				if (!subscribers.Any())
					return false;

				var unsubscribers = subscribersAgainstUser.Except(subscribers)
				                                          .ToList();
				
				// In that example B failed the check, so P's entry stays. When all three pass, the
				// entry is removed, and later events for P find no subscribers until Send adds
				// them again.
				if (!unsubscribers.Any())
					_subscriptions.Remove(personEvent.GetPersonId());

				// Once no entries remain, the relay is stopped. The next Send starts it again.
				if (_subscriptions.Count == 0)
					_frameProviderClient.Stop();
			}

			// At this point subscribers holds at least one element, which SendRequest and
			// GetPersonPhotoAsBase64String rely on when they call First.
			return true;
		}

		/// <summary>
		/// Send notification about person detection.
		/// </summary>
		private async Task SendRequest(CoreEvent coreEvent, List<PersonSubscriptionKey> subscribers, EventAttachments.AttachmentInfo personEvent)
		{
			var commonConfig = _smartAssistantRestApiClient.GetConfig();
			
			var photo = await GetPersonPhotoAsBase64String(coreEvent, subscribers, personEvent);

			var subscriber = subscribers.First();
			var personInfoResponse = await GetPersonDetails(personEvent.GetPersonId(),
			                                                subscriber.GetAuthInfo(),
			                                                subscriber.GetFaceRecognitionModuleName());

			// If the event's channel is not in the configured list, CameraName stays null.
			var channel = commonConfig.ChannelsConfig.SecChannels.FirstOrDefault(channel => channel.Id == coreEvent.ChannelId);
			var serverId = _serverConfiguration.TryGetServerId();
			var subscriptionIdList = subscribers.Select(subscriber => subscriber.GetUserId()).ToList();
			var personEventRequest = new PersonNotificationResponse
			{
				ServerId = serverId,
				UsersToNotification = subscriptionIdList,
				CameraId = coreEvent.ChannelId,
				CameraName = channel?.Name,
				PersonId = personEvent.GetPersonId(),
				PhotoBase64 = photo ?? string.Empty,
				DateTime = coreEvent.RawEvent.EventTime.ToLocalTime(),
				EventType = coreEvent.RawEvent.GetType().ToString()
			};

			// Names are copied only on a successful lookup. Otherwise they stay unset.
			if (personInfoResponse.Code == HttpStatusCode.OK)
			{
				personEventRequest.FirstName = personInfoResponse.Payload.FirstName;
				personEventRequest.LastName = personInfoResponse.Payload.SecondName;
				personEventRequest.Patronymic = personInfoResponse.Payload.Patronymic;
			}

			// The lookup's code and error message travel with the notification, so the receiver
			// can tell when the names are missing.
			var request = new PayloadWrapper<PersonNotificationResponse>
			{
				Code = personInfoResponse.Code,
				ErrorMessage = personInfoResponse.ErrorMessage,
				Payload = personEventRequest
			};

			// ConnectAsync is awaited before every send.
			await Channel.ConnectAsync();
			await Channel.SendRequestAsync2(SmartAssistantMethod.PostNotifyPerson, request);
		}

		/// <summary>
		/// Get details of a person.
		/// </summary>
		private async Task<PayloadWrapper<DetailedPersonDescription>> GetPersonDetails(Guid personId, AuthInfo authInfo, string module)
		{
			var parameters = new GetPersonRequestParameters
			{
				PersonId = personId,
				Module = module
			};
			return await _smartAssistantRestApiAuthClient.GetPersonApi().GetPerson(authInfo, parameters);
		}

		/// <summary>
		/// Get person photo as base64 string.
		/// </summary>
		/// <returns>
		/// Returns empty string if no photo.
		/// </returns>
		private async Task<string> GetPersonPhotoAsBase64String(CoreEvent coreEvent,
		                                                         List<PersonSubscriptionKey> subscribers,
		                                                         EventAttachments.AttachmentInfo personEvent)
		{
			// For now we send only 1 photo, so let's take only first subscriber.
			var subscriber = subscribers.First();
			var photo = await _personImageReader.GetPhotoAsync(subscriber.GetAuthInfo(), personEvent, coreEvent.ChannelId, coreEvent.RawEvent.EventTime);
			// A missing photo becomes an empty string instead of null.
			return photo == null ? string.Empty : Convert.ToBase64String(photo);
		}

		/// <summary>
		/// Check access to a camera with given id for a user that has subscribed for notifications.
		/// </summary>
		private bool AccessGranted(PersonSubscriptionKey subscriber, CoreEvent coreEvent)
		{
			// The configuration is read again for each subscriber checked, and the result depends
			// on whether the config grants the authenticated user archive access to the event's
			// channel.
			var commonConfig = _smartAssistantRestApiClient.GetConfig();
			var user = _authorizator.TryGetAuthenticatedUser(subscriber.GetAuthInfo());
			return commonConfig.IsGrantedArchiveForUser(user, coreEvent.ChannelId);
		}
	}
}

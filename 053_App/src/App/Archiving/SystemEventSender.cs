/*
 * Forwards system events to every known server on a background thread: QueueEvent places an event
 * in a queue, and the loop started in the constructor takes one event at a time and launches one
 * request per server, carrying the current user's auth info and the session id.
 */
extern alias rp055;
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using GenerateSystemEventsRequest = rp055::ServerCore.GenerateSystemEventsRequest;
using TaskUtility = Gardalor.Util.TaskUtility;
using CommonTools.DataQueue;

namespace App.Archiving
{
	internal class SystemEventSender
	{
		private readonly IServerUrlSource serverUrlSource;
		private readonly DataQueue<CoreEvent> eventQueue = new DataQueue<CoreEvent>(512, false, false);

		public SystemEventSender(IServerUrlSource serverUrlSource)
		{
			this.serverUrlSource = serverUrlSource;
			ThreadWrapper.Run(RunSendLoop, "Sending to server SystemEvents");
		}
		public void QueueEvent(CoreEvent coreEvent)
		{
			eventQueue.Enqueue(coreEvent);
		}
		private void RunSendLoop(ThreadArgs args)
		{
			while (args.IsNotCanceled)
			{
				try
				{
					CoreEvent coreEvent = eventQueue.Dequeue(500);
					// A null result just loops back to the cancellation check.
					if (coreEvent==null)
					{
						continue;
					}
					List<ServerUrls> list = serverUrlSource.GetServerUrls();
					AppServices.ConfigRequestContext session = AppServices.AppSession.GetRequestContext();
					User user = AppServices.AppSession.GetCurrentUser();
					// Without a session or user the event is dropped, not requeued.
					if (session == null || user == null)
					{
						continue;
					}
					foreach (ServerUrls serverUrls in list)
					{
						// Each server gets its own task, and the loop does not wait for them, so a
						// slow server holds up neither the other servers nor the next event.
						TaskUtility.TaskLauncher.RunLongRunningTaskAsync(delegate
						{
							GenerateSystemEventsRequest generateSystemEventsRequest = new GenerateSystemEventsRequest(serverUrls, user.GetAuthInfo(), new CoreEvent[] { coreEvent });
							generateSystemEventsRequest.UserSessionId = session.SessionId;
							AppServices.ArchiveConnection.ExecuteServerCommand(generateSystemEventsRequest);
						}, "Critical Exception in SendingEventsToServer");
					}
				}
				catch (Exception e)
				{
					AppServices.ErrorLogger.LogError(e, "Critical Exception in SendingEventsToServer");
				}
			}
		}
	}
}

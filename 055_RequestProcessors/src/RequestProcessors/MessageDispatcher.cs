/*
 * Routes runnable push messages to the users' devices and to the other servers of the channel.
 * UsersOnly messages go to devices only, and UsersThenServers messages go to devices and then to
 * every other server; other send types are dropped. For each device the push service lists, it
 * picks the messages addressed to that device's user. It posts them through a new
 * MobilePushWebClient once the directory accepts the user's server name and reports being online.
 * Forwarding comes afterwards and goes to each channel id except this server's own, as one server
 * command per id.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor.MobilePush;
using System;
using Gardalor;
using Gardalor.ActiveDirectory;
using Gardalor.ClientServer;
using Gardalor.Config;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    public class MessageDispatcher : IMobilePushSender, IAnalyticsLifecycle
    {
        #region .ctors

        public MessageDispatcher(IMobilePushService pushService, IServerDirectory serverParams, IVersioned versioned)
        {
            _pushService = pushService;
            _serverParams = serverParams;
            _versioned = versioned;
        }

        #endregion

        #region public methods

        public void SendPushMessages(IEnumerable<MobilePushRunnableMessage> messages)
        {
            List<MobilePushMessage> usersMessages = new List<MobilePushMessage>();
            List<MobilePushRunnableMessage> derverMessages = new List<MobilePushRunnableMessage>();
            foreach (var message in messages)
            {
                if (message.SendType == MobilePushSendType.UsersOnly)
                    usersMessages.Add(message);
                else if (message.SendType == MobilePushSendType.UsersThenServers)
                {
                    usersMessages.Add(message);
                    derverMessages.Add(message);
                }
            }
            foreach (var device in _pushService.Devices())
                SendMessage(device, usersMessages);
            // Forwarding runs even when no message needs it, so each other server then gets a
            // request carrying an empty array.
            SendAllToServers(derverMessages);
        }

        private void SendMessage(MobilePushDeviceInfo device, List<MobilePushMessage> messages)
        {
            var filteredMessages = FilterMessages(device, messages);
            if (!filteredMessages.Any())
                return;
            if (!messages.Exists(x => x.UsersToSend.Exists(devUser => UserEquals(devUser, device))))
                return;
            // A device is skipped unless the directory's HasServerName accepts its user name;
            // IsOnline below is queried once per device that gets this far.
            if (!_serverParams.HasServerName(device.UserName))
                return;
            if (!_serverParams.IsOnline())
                return;
            // Sets the initiator on this device's messages only while sending, then restores the
            // previous values on the shared message objects.
            var deviceMessages = filteredMessages.ToList();
            // Initiators are saved in list order and restored by index, which works because ToList
            // fixed the iterator into one list of the same objects; e.g. initiators "a","b" become
            // the device user for the send and "a","b" again after it. Only InitiatorName is
            // restored: the ChannelName and MessageToSend shortening done by SendRequestBuilder
            // stays on the shared messages for later devices.
            var previousInitiators = deviceMessages.Select(x => x.InitiatorName).ToList();
            foreach (MobilePushMessage message in deviceMessages)
            {
                message.InitiatorName = device.UserName;
            }
            var sender = new MobilePushWebClient();
            string brandName = _versioned.GetVersion();
            // The server id Guid travels as the messageId argument, which SendRequestBuilder
            // writes as the request's ServerId.
            sender.SendNotifications(device, deviceMessages, _serverParams.GetServerId().ToString(), brandName);
            for (int i = 0; i < deviceMessages.Count; i++)
                deviceMessages[i].InitiatorName = previousInitiators[i];
        }

        private void SendAllToServers(IEnumerable<MobilePushRunnableMessage> allToSend)
        {
            Guid serverGuid = _serverParams.GetServerId();
            var serversGuids = _serverParams.GetChannelIds();
            foreach (var guid in serversGuids)
            {
                if (guid == serverGuid)
                    continue;
                var serverUrls = _serverParams.GetServerUrls(guid);
                // Signs in at the other server as the config's super user, whose name and key the directory gives.
                var authInfo = new AuthInfo { UserName = _serverParams.GetHostName(), Password = _serverParams.GetDisplayName() };
                // This runs inside the loop, so every target server gets its own array copy of the
                // same message objects.
                MobilePushRunnableMessage[] toSend = allToSend as MobilePushRunnableMessage[] ?? allToSend.ToArray();
                try
                {
                    ServerCommandExecutor.ExecuteServerCommand(new MobilePushRequest(serverUrls, guid, authInfo, toSend.ToArray()));
                }
                catch (Exception exc)
                {
                    // A server out of reach does not keep the messages from the servers after it.
                    LoggerFactory.GetLogger("MobilePush").Error(exc, "exception while forwarding mobile push messages to server " + guid);
                }
            }
        }

        /// <summary>
        /// Active Directory users match on FullUserName and other users on Name; both use ordinal,
        /// case-sensitive string equality.
        /// </summary>
        private bool UserEquals(Gardalor.Config.User user, MobilePushDeviceInfo device)
        {
            var activeDirectoryUser = user as ActiveDirectoryUser;
            if (activeDirectoryUser != null)
                return activeDirectoryUser.FullUserName == device.UserName;
            return user.Name == device.UserName;
        }

        /// <summary>
        /// Lazy: the filter runs again each time the result is enumerated.
        /// </summary>
        private IEnumerable<MobilePushMessage> FilterMessages(MobilePushDeviceInfo device, IEnumerable<MobilePushMessage> messages)
        {
            foreach (MobilePushMessage message in messages)
            {
                if (message.UsersToSend.Exists(devUser => UserEquals(devUser, device)))
                    yield return message;
            }
        }

        #endregion

        #region private fields

        private readonly IMobilePushService _pushService;
        private readonly IServerDirectory _serverParams;
        private readonly IVersioned _versioned;

        #endregion
    }
}

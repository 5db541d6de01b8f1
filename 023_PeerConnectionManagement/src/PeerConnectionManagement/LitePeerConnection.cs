/*
 * Wraps a LiteNetLib NetManager as one peer link that dials two endpoints and adopts the first
 * peer that connects. ConnectToPeer starts a background thread that polls the manager every 10 ms,
 * and the listener handlers subscribed in the constructor run from those polls. The handlers
 * translate LiteNetLib events into this class's connected, message, delivery and closed events.
 * Outgoing messages are serialized, framed by the codec and sent reliable-ordered. Disconnect
 * serializes a close status that the remote side decodes as the close reason. _peerConnected and
 * _netPeer are shared between the caller's thread and the polling thread.
 */
namespace PeerConnectionManagement
{
    using System;
    using System.Net;
    using System.Threading;
    using Gardalor.CloudIntegration.PeerToPeer;
    using CloudIntegration.PeerToPeer;
    using CloudMergeUtilities;
    using Contracts;
    using LiteNetLib;
    using LiteNetLib.Utils;

    class LitePeerConnection : IPeer
    {
        /// <summary>
        /// Both ends use this key: Connect sends it and incoming requests are accepted only when
        /// they carry it.
        /// </summary>
        private const string ConnectionKey = "McPeerToPeerConnectionKey";

        private readonly EventBasedNetListener _netEventListener;

        private readonly IErrorLogger _logger = FeatureFlags.PeerToPeer;
        private readonly IMessageCodec _netPacketConverter;

        private readonly NetManager _netManager;

        private readonly IChannelPool _channelPool;
        private readonly IPEndPoint _externalEndPoint;
        private readonly IPEndPoint _internalEndPoint;

        private NetPeer _netPeer;

        private bool _peerConnected;
        private bool _peerPollEventsActive;

        private Gardalor.Util.ThreadWrapper _peerPollEventsThread;

        /// <summary>
        /// Counts disconnects during one connection attempt; ConnectToPeer resets it because it
        /// opens two outgoing connections.
        /// </summary>
        private int _disconnectCounter;

        public LitePeerConnection(
            NetManager netManager,
            EventBasedNetListener netEventListener,
            IChannelPool channelProvider,
            IMessageCodec netPacketConverter,
            IPEndPoint externalEndPoint,
            IPEndPoint internalEndPoint)
        {
            _netManager = netManager;
            _netEventListener = netEventListener;
            _netPacketConverter = netPacketConverter;
            _channelPool = channelProvider;
            _externalEndPoint = externalEndPoint;
            _internalEndPoint = internalEndPoint;
            // LiteNetLib 2.x allows at most 64 channels: SendMessage maps the channel id onto them.
            _netManager.ChannelsCount = 64;
            // With these two settings the manager retries a connect every 200 ms up to 50 times,
            // about 10 seconds in all.
            _netManager.ReconnectDelay = 200;
            _netManager.MaxConnectAttempts = 50;
            _netEventListener.PeerConnectedEvent += NetEventListenerPeerConnectedEvent;
            _netEventListener.ConnectionRequestEvent += NetEventListenerConnectionRequestEvent;
            _netEventListener.PeerDisconnectedEvent += NetEventListenerPeerDisconnectedEvent;
            _netEventListener.NetworkReceiveEvent += NetEventListenerNetworkReceiveEvent;
            _netEventListener.DeliveryEvent += NetEventListenerDeliveryEvent;
        }

        private event EventHandler<MessageReceivedEventArgs> PeerMessageReceived;
        private event EventHandler<DeliveryConfirmedEventArgs> PeerMessageDelivered;
        private event EventHandler<PeerClosedEventArgs> PeerDisconnected;
        private event EventHandler PeerConnected;

        public void SubscribeMessageReceived(EventHandler<MessageReceivedEventArgs> handler)
        {
            PeerMessageReceived += handler;
        }

        public void UnsubscribeMessageReceived(EventHandler<MessageReceivedEventArgs> handler)
        {
            PeerMessageReceived -= handler;
        }

        public void SubscribeDeliveryConfirmed(EventHandler<DeliveryConfirmedEventArgs> handler)
        {
            PeerMessageDelivered += handler;
        }

        public void UnsubscribeDeliveryConfirmed(EventHandler<DeliveryConfirmedEventArgs> handler)
        {
            PeerMessageDelivered -= handler;
        }

        public void SubscribePeerClosed(EventHandler<PeerClosedEventArgs> handler)
        {
            PeerDisconnected += handler;
        }

        public void UnsubscribePeerClosed(EventHandler<PeerClosedEventArgs> handler)
        {
            PeerDisconnected -= handler;
        }

        public void SubscribePeerConnected(EventHandler handler)
        {
            PeerConnected += handler;
        }

        public void UnsubscribePeerConnected(EventHandler handler)
        {
            PeerConnected -= handler;
        }

        public IChannelPool GetChannelPool()
        {
            return _channelPool;
        }

        public IPEndPoint GetLocalEndPoint()
        {
            // The external endpoint is reported as local and the internal one as remote, exactly
            // as given to the constructor.
            return _externalEndPoint;
        }

        public IPEndPoint GetRemoteEndPoint()
        {
            return _internalEndPoint;
        }

        public IPEndPoint GetCurrentRemoteEndPoint()
        {
            return GetConnectedEndPoint();
        }

        public void ConnectToPeer(IPEndPoint internalEndPoint, IPEndPoint externalEndPoint)
        {
            // Each call starts a new count, so a later close needs two fresh disconnects before it
            // is reported.
            _disconnectCounter = 0;

            // The external and internal endpoints are both dialled; whichever peer connects first
            // becomes _netPeer.
            _netManager.Connect(externalEndPoint, ConnectionKey);
            _netManager.Connect(internalEndPoint, ConnectionKey);

            _logger.LogDebug(
                "Connecting: " + $"ExternalEndPoint={externalEndPoint}, " + $"InternalEndPoint={internalEndPoint}");

            // The flag is set before the thread starts so the polling loop's first check passes.
            _peerPollEventsActive = true;

            _peerPollEventsThread = Gardalor.Util.ThreadWrapper.Run(
                PeerPollEventsWorkFunc,
                "PeerPollEvents " + $"ExternalEndPoint={externalEndPoint}, " + $"InternalEndPoint={internalEndPoint}");
        }

        public void Disconnect(PeerCloseStatusCode peerCloseStatusCode)
        {
            // This is cleared first so that SendMessage throws from this point on.
            _peerConnected = false;

            var data = MessageSerializer.Default2.Serialize(
                new CloudIntegration.PeerToPeer.PeerCloseInformation(
                    peerCloseStatusCode));
            // The serialized PeerCloseInformation travels as disconnect data, and the remote side
            // reads it in GetPeerCloseStatusCode.
            _netManager.DisconnectAll(data, 0, data.Length);

            // The polling loop exits on its next check, within about one 10 ms sleep.
            _peerPollEventsActive = false;
        }
        public void SendMessage(PeerMessageBase peerMessageBase)
        {
            if (!_peerConnected)
            {
                throw new InvalidOperationException("Peer not connected");
            }

            var newMessage = MessageSerializer.Default2.Serialize(peerMessageBase);

            var withSectorTransferObject = _netPacketConverter.Encode(newMessage);

            // The channel is the message's ChannelId modulo ChannelsCount, so with 64 channels
            // ChannelId 70 goes to channel 6. The message itself is passed as user data and comes
            // back in the delivery event.
            _netPeer.SendWithDeliveryEvent(
                withSectorTransferObject.GetBuffer(),
                (byte)(peerMessageBase.ChannelId % _netManager.ChannelsCount),
                DeliveryMethod.ReliableOrdered,
                peerMessageBase);

            // The pooled buffer is disposed only after the send call returns.
            withSectorTransferObject.Dispose();
        }

        private void NetEventListenerPeerConnectedEvent(NetPeer peer)
        {
            // Only the first peer to connect is kept; a second peer from the other dialled
            // endpoint is ignored.
            if (this._peerConnected)
                return;

            _netPeer = peer;
            this._peerConnected = true;
            _logger.LogDebug($"PeerConnected: EndPoint={(IPEndPoint)peer}");
            PeerConnected?.Invoke(this, EventArgs.Empty);
        }

        private void NetEventListenerConnectionRequestEvent(ConnectionRequest request)
        {
            request.AcceptIfKey(ConnectionKey);
        }

        private void NetEventListenerPeerDisconnectedEvent(NetPeer peer, DisconnectInfo disconnectInfo)
        {
            if (disconnectInfo.Reason == DisconnectReason.PeerToPeerConnection)
            {
                return;
            }

            // Disconnects from either dialled endpoint are counted, so one failed endpoint alone
            // is not reported.
            _disconnectCounter++;

            // A close is reported only for the adopted peer and only from the second disconnect.
            // For example, if the first disconnect comes from the adopted peer, the count is 1 and
            // nothing is reported.
            if (_netPeer != peer || _disconnectCounter < 2)
            {
                return;
            }

            _logger.LogDebug(
                $"PeerDisconnected: EndPoint={(IPEndPoint)peer}, " + $"Reason={disconnectInfo.Reason}");

            _peerConnected = false;

            _netPeer = null;

            _logger.LogDebug($"PeerDisconnected: EndPoint={(IPEndPoint)peer} invoke");

            var closedEventArgs = new PeerClosedEventArgs(
                GetPeerCloseStatusCode(disconnectInfo));

            PeerDisconnected?.Invoke(this, closedEventArgs);
        }

        private PeerCloseStatusCode GetPeerCloseStatusCode(DisconnectInfo disconnectInfo)
        {
            // Any close other than a remote close that carries data, such as a timeout, is
            // reported as PeerError.
            if (disconnectInfo.Reason != DisconnectReason.RemoteConnectionClose
                || disconnectInfo.AdditionalData.IsNull)
            {
                return PeerCloseStatusCode.PeerError;
            }

            var count = disconnectInfo.AdditionalData.UserDataSize;

            var bytes = new byte[count];
            var rawData = disconnectInfo.AdditionalData.RawData;
            var userDataOffset = disconnectInfo.AdditionalData.UserDataOffset;

            // Only the user part of the packet is copied, starting at UserDataOffset.
            Buffer.BlockCopy(rawData, userDataOffset, bytes, 0, 0 + count);

            try
            {
                var deserializedObject =
                    MessageSerializer.Default2.Deserialize<PeerCloseInformation>(bytes);

                return deserializedObject.PeerCloseStatusCode;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error during getting deserialized peer close status code.");

                return PeerCloseStatusCode.PeerError;
            }
        }
        private void NetEventListenerNetworkReceiveEvent(NetPeer peer, NetPacketReader reader,
            byte channel, DeliveryMethod deliveryMethod)
        {
            // Decode throws ArgumentException when the prefix does not match; the exception leaves
            // PollEvents and is logged by the polling loop.
            var rawBytes = reader.GetRemainingBytes();

            var withSectorTransferObject = _netPacketConverter.Decode(rawBytes);

            var obj = MessageSerializer.Default2.Deserialize<Gardalor.CloudIntegration.PeerToPeer.PeerMessageBase>(withSectorTransferObject.GetBuffer());

            // The pooled buffer is released as soon as the message has been deserialized, before
            // any handler runs.
            withSectorTransferObject.Dispose();

            var eventArgs
                = new MessageReceivedEventArgs(obj);

            PeerMessageReceived?.Invoke(this, eventArgs);
        }

        private void NetEventListenerDeliveryEvent(NetPeer peer, object userData)
        {
            // userData is the PeerMessageBase that SendMessage passed to SendWithDeliveryEvent.
            var eventArgs = new DeliveryConfirmedEventArgs(
                (PeerMessageBase)userData);

            PeerMessageDelivered?.Invoke(this, eventArgs);
        }

        private IPEndPoint GetConnectedEndPoint()
        {
            if (!_peerConnected)
            {
                throw new InvalidOperationException("Peer not connected");
            }

            // The NetPeer is returned directly as the IPEndPoint, the same way the log lines cast
            // it.
            return _netPeer;
        }

        private void PeerPollEventsWorkFunc(Gardalor.Util.ThreadArgs p)
        {
            try
            {
                while (_peerPollEventsActive)
                {
                    try
                    {
                        _netManager.PollEvents();
                    }
                    catch (Exception exception)
                    {
                        _logger.LogError(exception, "Error on PollEvents in peer");
                    }
                    finally
                    {
                        // The sleep sits in finally so that a failing poll still waits before the
                        // next attempt.
                        Thread.Sleep(10);
                    }
                }
            }
            catch (ThreadAbortException exception)
            {
                _logger.LogError(exception, "PollEventsWorkFunc aborted from peer");
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error in PollEventsWorkFunc");
            }
        }
    }
}

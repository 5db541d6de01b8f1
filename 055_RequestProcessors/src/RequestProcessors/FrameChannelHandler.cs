/*
 * Handles the binary frames arriving on one channel. Frames without a valid start marker are
 * dropped. The first marked frame is used to authorize with the credentials in its header, and a
 * failure closes the channel with a protocol error. After that, every marked frame is parsed and
 * passed to the subject. Dispose unregisters the channel id taken from the authorizing frame.
 */
using System;
using ServerLib.Owin.WebSockets;
using System.Net.WebSockets;
using Gardalor;
using Gardalor.CloudProviding;
using Gardalor.Config;
using ServerCore;
using Logging;

namespace RequestProcessors
{
    class FrameChannelHandler : IDisposable
    {
        private readonly CommandContext _channel;
        private readonly ISubject _subject;
        private readonly IAuthorizator _authorizator;

        private bool _authorized;
        /// <summary>
        /// This stays Guid.Empty until TryAuthorize reads a header, and Dispose uses that to decide
        /// whether to unregister.
        /// </summary>
        private Guid _channelId;

        public FrameChannelHandler(
            CommandContext channel,
            ISubject subject,
            IAuthorizator authorizator)
        {
            _channel = channel;
            _subject = subject;
            _authorizator = authorizator;
        }

        public bool IsStartMarkerValid(byte[] bytes)
        {
            return BinaryFrame.IsCorrectStartMarker(bytes);
        }

        public void HandleFrame(byte[] bytes)
        {
            if (!BinaryFrame.IsCorrectStartMarker(bytes))
            {
                return;
            }

            if (!_authorized)
            {
                // The authorizing frame is parsed here and again below, so it is also forwarded to
                // the subject.
                _authorized = TryAuthorize(bytes);
                if (!_authorized)
                {
                    // The close is started without being awaited, and the frame is discarded.
                    _channel.CloseAsync(WebSocketCloseStatus.ProtocolError, "incorrect authorization command.");
                    return;
                }
            }

            var binaryFrame = new BinaryFrame(bytes);
            _subject.OnNext(binaryFrame);
        }
        
        public void Dispose()
        {
            if (_channelId != Guid.Empty)
            {
                _subject.UnregisterChannel(_channelId);
            }
        }

        private bool TryAuthorize(byte[] bytes)
        {
            var binaryFrame = new BinaryFrame(bytes);
            var userName = binaryFrame.BinaryFrameHeader.UserName;
            var passHash = binaryFrame.BinaryFrameHeader.PasswordHash;

            // Empty credentials are rejected only when the feature switch is on. Otherwise they go
            // to the authorizator as they are.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(passHash))
            {
                if (AnalyticsFeatureSwitch.IsEnabled())
                {
                    return false;
                }
            }

            // The channel id is recorded before the authorizator runs, so Dispose unregisters it
            // even if authorization fails.
            _channelId = binaryFrame.BinaryFrameHeader.ChannelId;

            var authInfo = new AuthInfo()
            {
                UserName = userName,
                Password = passHash
            };

            var user = _authorizator.TryGetAuthenticatedUser(authInfo);

            return user != null;
        }
    }
}

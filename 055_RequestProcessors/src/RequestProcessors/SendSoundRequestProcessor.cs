/*
 * Handles authenticated "sendsound" requests, which push a client's audio to a channel. The
 * request passes only if the user's group may transmit sound and the channel validates, and it
 * must name a valid clientid. The whole request body is then read into one byte array and passed
 * to a ClientSession. That session comes from a single static SoundCodecPool, keyed by the client
 * id and the channel configuration. Every failed check sends an error message and stops
 * processing.
 */
using System;
using System.IO;
using Gardalor.ClientServer;
using Gardalor.Config;
using ServerCore;

namespace RequestProcessors {
    [RawRequestProcessorRegInfo(RequestName = "sendsound", RequestProcessorType = typeof(SendSoundRequestProcessor), NeedAuth = true)]
    internal class SendSoundRequestProcessor : ChannelProcessorBase {
        /// <summary>
        /// Shared by all instances. The first constructor creates it with that call's
        /// SoundFifoSize, and later instances reuse it whatever service they receive.
        /// </summary>
        private static SoundCodecPool soundCodecPool;

        public SendSoundRequestProcessor(RequestContext2 _request, IAuthorizator authorizator, FrameDecodingService _decodingService, IChannelsConfigReader _channelsConfigReader)
            : base(_request, authorizator, _channelsConfigReader) {
            if (soundCodecPool == null) {
                soundCodecPool = new SoundCodecPool(_decodingService.SoundFifoSize);
            }
        }

        protected override void AfterConstruct() {
        }

        public override void ProcessRequest() {
            ActivityLog.Debug("SendSound");
            if (!CheckCanSendSound()) {
                return;
            }

            // GetGuid has already sent the error message when it returns Guid.Empty, so this only
            // stops.
            Guid clientId = GetGuid("clientid");
            if (clientId == Guid.Empty)
                return;
            ClientSession soundSession = soundCodecPool.GetOrCreateEntry(clientId, ChannelConfig);
            byte[] buffer;
            #region read sound buffer
            // The full body is buffered in memory before sending, one array per request regardless
            // of its size.
            using (MemoryStream ms = new MemoryStream()) {
                Request.InputStream.CopyTo(ms);
                buffer = ms.ToArray();
            }
            #endregion
            soundSession.SendFrame(buffer);
        }

        /// <summary>
        /// The rights check comes first, so a user without CanTransmitSound is refused before the
        /// channel is looked at.
        /// </summary>
        bool CheckCanSendSound() {
            if (!GetCurrentUser().Group.CanTransmitSound) {
                SendErrorMessage("No rights to transmit sound");
                return false;
            }
            return ValidateChannel();
        }

        /// <summary>
        /// A missing or empty parameter is answered with "parameter … not defined". A value that
        /// does not parse, or that parses to Guid.Empty, is answered with "parameter … incorrect".
        /// In both cases the method returns Guid.Empty as its failure marker.
        /// </summary>
        Guid GetGuid(string prmName) {
            string str = string.Empty;
            if (Parameters.ContainsKey(prmName)) {
                str = Parameters[prmName];
            }

            Guid prmGuid;

            if (String.IsNullOrEmpty(str)) {
                string prmError = string.Format("parameter {0} not defined", prmName);
                SendErrorMessage(prmError);
                return Guid.Empty;
            }
            if (!Guid.TryParse(str, out prmGuid) || prmGuid == Guid.Empty) {
                string prmError = string.Format("parameter {0} incorrect", prmName);
                SendErrorMessage(prmError);
                return Guid.Empty;
            }
            return prmGuid;
        }
    }
}

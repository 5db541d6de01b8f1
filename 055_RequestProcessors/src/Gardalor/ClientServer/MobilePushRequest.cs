using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class MobilePushRequest : ServerRequest
    {
        public MobilePushRequest()
        {
        }

        /// <summary>Push messages for the server of that id, at those addresses, signed in as given.</summary>
        public MobilePushRequest(ServerUrls serverUrls, Guid serverId, AuthInfo authInfo, Gardalor.MobilePush.MobilePushRunnableMessage[] messages)
            : base(serverUrls, authInfo)
        {
            ServerId = serverId;
            MessagesToSend.AddRange(messages);
        }

        public Guid ServerId { get; set; }

        public List<Gardalor.MobilePush.MobilePushRunnableMessage> MessagesToSend { get; set; } = new List<Gardalor.MobilePush.MobilePushRunnableMessage>();
    }
}

using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using Gardalor;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>An event raised by a user: who, from which host and client program.</summary>
    [Serializable]
    public class UserInitiator : EventInitiator
    {
        public UserInitiator(Guid userId, string host, string clientProgram, int clientPort, string userName, string clientTypeName)
            : this(userId, host, clientProgram, clientPort, userName)
        {
            ClientTypeName = clientTypeName;
        }

        public UserInitiator(Guid userId, string host, string clientProgram, int clientPort, string userName)
            : base(EventInitiatorTypes.User, userId)
        {
            Host = host;
            ClientProgram = clientProgram;
            ClientPort = clientPort;
            UserName = userName;
        }

        public string Host { get; }
        public string ClientProgram { get; }
        public int ClientPort { get; }
        public string UserName { get; }
        public string ClientTypeName { get; }

        public override TextCollection GetDescription(IToStringConverter converter)
        {
            return new TextCollection(string.IsNullOrEmpty(Host) ? UserName : UserName + " (" + Host + ")");
        }
    }

}

namespace ServerCore
{
    public static class EventInitiatorFactory
    {
        public static Gardalor.RealTimeFrameProviding.EventInitiator Create(Gardalor.SystemInitiatorTypes type) =>
            new Gardalor.RealTimeFrameProviding.SystemInitiator(type);

        public static Gardalor.RealTimeFrameProviding.EventInitiator CreateSystemInitiator(Gardalor.SystemInitiatorTypes type) => Create(type);
        public static Gardalor.RealTimeFrameProviding.EventInitiator MYCgUZDTBf(Gardalor.SystemInitiatorTypes type) => Create(type);
    }
}

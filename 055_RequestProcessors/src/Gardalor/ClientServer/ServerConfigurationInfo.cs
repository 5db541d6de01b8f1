using System;

namespace Gardalor.ClientServer
{
    /// <summary>Which config the server runs: its id, revision and time stamp.</summary>
    [Serializable]
    public class ServerConfigurationInfo
    {
        public ServerConfigurationInfo(Guid id, Guid revId, DateTime timeStamp)
        {
            Id = id;
            RevId = revId;
            TimeStamp = timeStamp;
        }

        public Guid Id { get; }
        public Guid RevId { get; }
        public DateTime TimeStamp { get; }
    }
}

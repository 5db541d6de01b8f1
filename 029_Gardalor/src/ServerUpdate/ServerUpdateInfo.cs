using System;

namespace Gardalor.ServerUpdate
{
    /// <summary>The server's update state as the update requests report it.</summary>
    [Serializable]
    public class ServerUpdateInfo
    {
        public Guid ServerId { get; set; }
        public string ServerName { get; set; }
        public string ServerVersion { get; set; }
        public ServerType ServerType { get; set; }
        public ServerUpdateStates ServerUpdateState { get; set; }
        public string DownloadedUpdateVersion { get; set; }
        public string RevertVersion { get; set; }
        public bool IsRevertPossible { get; set; }
        public ServerUpdateErrors Error { get; set; }
    }
}

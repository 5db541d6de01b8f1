using System;

namespace ServerCore
{
    /// <summary>A command to the recorder itself: restart, shut down, or install a licence (Bytes).</summary>
    [Serializable]
    public class NvrCommandsRequest : ServerRequest
    {
        public enum CommandType
        {
            GracefullyRestart,
            GracefullyShutdown,
            ForcedRestart,
            InstallLicence
        }

        public CommandType CommandType1 { get; set; }

        /// <summary>The licence file for InstallLicence.</summary>
        public byte[] Bytes { get; set; }
    }
}

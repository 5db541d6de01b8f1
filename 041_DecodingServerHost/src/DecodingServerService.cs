using AppServices;

namespace DecodingServerHost
{
    /// <summary>
    /// The decoding server's description for the host.
    /// </summary>
    class DecodingServerService : ServiceProcessDescription
    {
        public DecodingServerService() : base("DecodingServer")
        {
            SetDisplayName("Decoding server");
            SetDescription("Decodes video frames for the programs on this computer over shared memory.");
        }
    }
}

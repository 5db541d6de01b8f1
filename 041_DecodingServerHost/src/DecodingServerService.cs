using AppServices;

namespace DecodingServerHost
{
    /// <summary>
    /// The decoding server's description for the host.
    /// </summary>
    class DecodingServerService : DavBqKr8qoD8Dlr7j6x
    {
        public DecodingServerService() : base("DecodingServer")
        {
            cPIrwSZimQ("Decoding server");
            ufLb35mt45("Decodes video frames for the programs on this computer over shared memory.");
        }
    }
}

namespace ServerCore
{
    /// <summary>
    /// Whether a connection came through the secured (COPS) transport: a secure connection does when the
    /// server requires it (set by the host from its settings).
    /// </summary>
    public class NetworkChecker
    {
        public bool SecureTransportRequired { get; set; }

        public bool IsCopsTransport(bool isSecureConnection) => isSecureConnection && SecureTransportRequired;
    }
}

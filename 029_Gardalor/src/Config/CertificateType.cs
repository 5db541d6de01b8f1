namespace Gardalor.Config
{
    /// <summary>Where the server's SSL certificate comes from.</summary>
    public enum CertificateType
    {
        None,
        SelfSigned,
        Imported
    }
}

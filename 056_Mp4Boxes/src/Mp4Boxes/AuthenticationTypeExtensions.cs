/*
 * Reports whether an authentication type is DigestNoneQop, DigestAuthQop or DigestAuthIntQop, the
 * three digest variants this check knows.
 */
namespace Mp4Boxes
{
    using Basic.Protocols.RtspRtp.Rtsp;

    public static class AuthenticationTypeExtensions
    {
        public static bool IsDigestAuthentication(this AuthenticationType a) 
            => a == AuthenticationType.DigestNoneQop || a == AuthenticationType.DigestAuthQop || a == AuthenticationType.DigestAuthIntQop;
    }
}

namespace Gardalor.MobilePush
{
    /// <summary>Whom a mobile push message goes to.</summary>
    public enum MobilePushSendType
    {
        MobilePushSend,
        UsersOnly,
        UsersThenServers
    }
}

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

namespace ServerCore
{
    /// <summary>What a watchdog request asks of the server's watchdog.</summary>
    public enum WatchdogRequestAction
    {
        GetStatus,
        GetExecPath,
        RestartPort
    }
}

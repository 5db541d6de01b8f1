/*
 * Exposes two shared loggers, fetched from AppLog by the category names CloudIntegration and
 * PeerToPeer.
 */
using Contracts;
using CloudMergeUtilities;
namespace PeerConnectionManagement
{
    internal static class FeatureFlags
    {
        public static readonly IErrorLogger CloudIntegration = AppLog.GetLogger("CloudIntegration");
        public static readonly IErrorLogger PeerToPeer = AppLog.GetLogger("PeerToPeer");
    }
}

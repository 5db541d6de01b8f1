// Stand-in for the native Bonjour (dnssd) library, which can't be had on this platform: the callback
// type the camera kit's Bonjour finder declares. No browsing happens, so the finder finds nothing.
using System;

namespace Mp4Boxes
{
    public static class BonjourNative
    {
        /// <summary>The shape of a DNS-SD browse reply.</summary>
        public delegate void BrowseCallback(IntPtr sdRef, uint flags, uint interfaceIndex, int errorCode, string serviceName, string regType, string replyDomain, IntPtr context);
    }
}

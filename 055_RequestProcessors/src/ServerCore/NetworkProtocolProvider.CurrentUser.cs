using System;
using Gardalor.Config;

namespace ServerCore
{
    internal static partial class NetworkProtocolProvider
    {
        [ThreadStatic]
        private static User currentUser;

        /// <summary>The signed-in caller of the request this thread serves (each request runs on its own thread); null when none.</summary>
        public static User GetCurrentUser() => currentUser;

        internal static void SetCurrentUser(User user) => currentUser = user;

        /// <summary>The protocol this server reaches the config's servers in: plain (no certificate is set up here).</summary>
        public static Gardalor.Network.NetworkProtocol GetProtocol() => Gardalor.Network.NetworkProtocol.Tcp;
    }
}

/*
 * Wraps ServerInfoFiller so that callers get a freshly created ServerInfoEx; one entry point
 * stamps the requesting client's IP before filling, the other leaves it unset.
 */
using System;
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    public class ServerInfoProvider: IServerInfoProvider
    {
        private readonly ServerInfoFiller serverInfoFiller;

        public ServerInfoProvider(ServerInfoFiller serverInfoFiller)
        {
            if (serverInfoFiller == null)
            {
                throw new ArgumentNullException("serverInfoFiller");
            }
            this.serverInfoFiller = serverInfoFiller;
        }

        public ServerInfoEx CreateServerInfoEx(string clientIp)
        {
            // ClientIp is set before filling because FillServerInfo never writes it.
            ServerInfoEx serverInfo = new ServerInfoEx { ClientIp = clientIp };

            serverInfoFiller.FillServerInfo(serverInfo);

            return serverInfo;
        }

        public ServerInfo GetServerInfo()
        {
            // Returns the full ServerInfoEx under its ServerInfo base type, with ClientIp left
            // unset.
            ServerInfoEx serverInfo = new ServerInfoEx();
            serverInfoFiller.FillServerInfo(serverInfo);
            return serverInfo;
        }
    }
}

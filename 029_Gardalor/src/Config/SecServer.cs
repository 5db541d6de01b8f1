using System;
using Gardalor.ConfigProviding;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;
using Gardalor.Network;

namespace Gardalor.Config
{
	/// <summary>
	/// One server of the system: where it is reached, its licence, its role in reservation and replication.
	/// </summary>
	[Serializable]
	public class SecServer
	{
        // <gen>
        public ReplicationSheduler ReplicationSheduler { get; set; }
        // </gen>
		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Ip
		{
			get { return ServerNetworkInfo.Ip; }
			set { ServerNetworkInfo.Ip = value; }
		}

		public int Port
		{
			get { return ServerNetworkInfo.Port; }
			set { ServerNetworkInfo.Port = value; }
		}

		public ServerNetworkInfo ServerNetworkInfo { get; set; } = new ServerNetworkInfo();
		public int SslPort
		{
			get { return ServerNetworkInfo.SslPort; }
			set { ServerNetworkInfo.SslPort = value; }
		}
		public LicParams LicParams { get; set; }
		public PlatformInformation PlatformInformation { get; set; }
		public string TimeZoneId { get; set; }
		public bool IsReplicationServer { get; set; }
		public bool VideoAnalyticsServer { get; set; }
		public bool UseFastReservation { get; set; }
		public bool UseConstantReservation { get; set; }

		public bool IsVideoAnalyticsServer()
		{
			return VideoAnalyticsServer;
		}

		/// <summary>http://ip:port of the server on its local address.</summary>
		public string GetServerUrl()
		{
			return "http://" + ServerNetworkInfo.Ip + ":" + ServerNetworkInfo.Port;
		}

		public ServerUrls GetServerUrls(NetworkProtocol protocol = NetworkProtocol.Tcp)
		{
			return SecServerExtensions.GetServerUrls(this, protocol);
		}

		public ServerLocation GetServerLocation()
		{
			var info = ServerNetworkInfo;
			return new ServerLocation
			{
				HttpUrl = "http://" + info.Ip + ":" + info.Port,
				HttpExternalUrl = string.IsNullOrEmpty(info.ExternalIp) ? null : "http://" + info.ExternalIp + ":" + (info.ExternalPort != 0 ? info.ExternalPort : info.Port),
				HttpsExternalUrl = string.IsNullOrEmpty(info.ExternalIp) || (info.ExternalSslPort == 0 && info.SslPort == 0) ? null : "https://" + info.ExternalIp + ":" + (info.ExternalSslPort != 0 ? info.ExternalSslPort : info.SslPort)
			};
		}
	}

	public static class SecServerExtensions
	{
		public static ServerLocation GetServerLocation(SecServer server)
		{
			return server.GetServerLocation();
		}
		/// <summary>
		/// The local and external URLs of the server for the protocol (https uses the SSL ports).
		/// </summary>
		public static ServerUrls GetServerUrls(SecServer server, NetworkProtocol protocol)
		{
			var info = server.ServerNetworkInfo;
			var secure = protocol == NetworkProtocol.Https;
			var scheme = secure ? "https://" : "http://";
			var port = secure ? info.SslPort : info.Port;
			var externalPort = secure ? (info.ExternalSslPort != 0 ? info.ExternalSslPort : info.SslPort) : (info.ExternalPort != 0 ? info.ExternalPort : info.Port);
			var external = string.IsNullOrEmpty(info.ExternalIp) ? null : scheme + info.ExternalIp + ":" + externalPort;
			return new ServerUrls(scheme + info.Ip + ":" + port, external);
		}
	}
}

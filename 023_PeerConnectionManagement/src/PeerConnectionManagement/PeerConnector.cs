/*
 * Finds a client's public UDP endpoint through STUN and then connects to a peer by UDP hole
 * punching. PunchNatAsync starts a NetManager and hands its socket to an IConnectionAcceptor,
 * which in StunEndPointResolver asks StunServerProvider for a STUN server and probes it from that
 * same socket, so the learned public port belongs to the socket later used for peer traffic. The
 * resulting endpoints build a LitePeerConnection. It is returned at once, while ConnectPeerAsync
 * opens the peer link in the background after an optional delay.
 */
namespace PeerConnectionManagement
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;
	using Gardalor.Action_;
	using Gardalor.CloudIntegration;
	using Gardalor.CloudIntegration.DataTransferObjects;
	using LiteNetLib;
	using LiteNetLib.Layers;
	using LumiSoft.Net.STUN.Client;
	using CloudMergeUtilities;
	using Contracts;
	using TaskLauncher = Gardalor.Util.TaskUtility.TaskLauncher;

	// <summary>
	// Реализует установку соединение между клиентами с помощью UDP Hole Punching
	// </summary>
	class PeerConnector : IPeerConnector, IBackgroundWorker
	{
		private readonly IConnectionAcceptor connectionAcceptor;

		private readonly IBufferPool bufferPool;

		public PeerConnector(IConnectionAcceptor acceptor)
		{
			connectionAcceptor = acceptor;
			// The pool is created once per connector and shared by the codecs of every connection
			// it builds.
			bufferPool = NetworkConfigs.CreateBufferPool(16777216L, 524288);
		}

		public async Task<IPeer> PunchNatAsync(IPEndPoint clientInternalEndPoint, IPEndPoint clientExternalEndPoint, EncryptionInfo encryptionInfo, ServerConnectionDelayInfo delayInfo)
		{
			EventBasedNetListener listener = new EventBasedNetListener();

			XorEncryptLayer encryptLayer = new XorEncryptLayer(encryptionInfo.Key);
			NetManager netManager = new NetManager(listener, encryptLayer);
			netManager.Start();

			FeatureFlags.PeerToPeer.Info($"Start punch NAT for client {clientExternalEndPoint} {clientInternalEndPoint}");

			// The STUN probe must run on netManager.Socket after Start, because the NAT mapping it
			// discovers is only valid for that socket's local port.
			NetworkSettings networkSettings = await connectionAcceptor.AcceptAsync(netManager.Socket);

			// UseProxy is set only when a STUN query succeeded, so false here means no public
			// endpoint was found.
			if (!networkSettings.UseProxy)
			{
				throw new PunchFailedException("Failed punch nat for " +
				                               $"clientInternalEndPoint={clientInternalEndPoint}," +
				                               $"clientExternalEndPoint={clientExternalEndPoint}");
			}

			FeatureFlags.PeerToPeer.Info($"NAT for client {clientExternalEndPoint} {clientInternalEndPoint} punched." +
			                        $"Result: {networkSettings.ProxyEndPoint} {networkSettings.FallbackEndPoint}");

			ChannelPool channelPool = new ChannelPool(2000);

			KeyedMessageCodec messageCodec = new KeyedMessageCodec(bufferPool, encryptionInfo.EncryptionSalt);

			LitePeerConnection peerConnection = new LitePeerConnection(netManager,
				listener, channelPool, messageCodec,
				networkSettings.FallbackEndPoint,
				networkSettings.ProxyEndPoint);

			// The local function lets the fire-and-forget launcher run ConnectPeerAsync, so the
			// caller gets the connection before the peer handshake has begun.
			async Task ConnectPeer()
			{
				await ConnectPeerAsync(peerConnection, clientInternalEndPoint, clientExternalEndPoint, delayInfo);
			}

			TaskLauncher.LaunchTask(ConnectPeer, "Exception during task execution");
			return peerConnection;
		}

		private async Task ConnectPeerAsync
			(IPeer peer, IPEndPoint clientInternalEndPoint,
				IPEndPoint clientExternalEndPoint, ServerConnectionDelayInfo delayInfo)
		{
			FeatureFlags.PeerToPeer.Info($"Start connect peer for client {clientExternalEndPoint} {clientInternalEndPoint}");

			// When a delay is requested, ConnectToPeer waits for DelayServerConnectionMs, for
			// example 500 ms.
			if (delayInfo.IsNeedDelayServerConnection)
			{
				int delayMs = delayInfo.DelayServerConnectionMs;
				await Task.Delay(delayMs);
			}

			peer.ConnectToPeer(clientInternalEndPoint, clientExternalEndPoint);

			FeatureFlags.PeerToPeer.Info($"Connection started for peer {clientExternalEndPoint} {clientInternalEndPoint}");
		}
	}

	class StunEndPointResolver : IConnectionAcceptor, IBackgroundWorker
	{
		private readonly IStunServerProvider stunServerProvider;

		public StunEndPointResolver(IStunServerProvider provider)
		{
			stunServerProvider = provider;
		}

		/// <summary>
		/// Returns the first successful result of four parallel STUN queries, or
		/// NetworkSettings.Default if the server lookup fails or every query gives up.
		/// </summary>
		public async Task<NetworkSettings> AcceptAsync(Socket socket)
		{
			CancellationTokenSource cancellationSource = new CancellationTokenSource();
			CancellationToken cancellationToken = cancellationSource.Token;

			CloudResponse<StunServerInformation> response = await stunServerProvider.GetStunServerAsync();

			// Any non-OK status skips probing entirely.
			if (response.Status != HttpStatusCode.OK)
			{
				return NetworkSettings.Default;
			}

			StunServerInformation stunServerInfo = response.Data;

			string host = stunServerInfo.Host;
			int port = stunServerInfo.Port;

			List<Task<NetworkSettings>> queryTasks =
				new List<Task<NetworkSettings>>();

			for (int i = 0; i < 4; i++)
			{
				Task<NetworkSettings> queryTask =
					TaskLauncher.RunLongRunningTaskAsync<NetworkSettings>
							(() => QueryStun(socket, host, port,
								cancellationToken));
				queryTasks.Add(queryTask);
			}

			// Tasks are awaited in completion order. The first result with UseProxy cancels the
			// token, so the other loops stop at their next attempt check.
			while (queryTasks.Count > 0)
			{
				Task<NetworkSettings> completedTask = await Task.WhenAny(queryTasks);

				queryTasks.Remove(completedTask);

				NetworkSettings result = await completedTask;
				if (result.UseProxy)
				{
					cancellationSource.Cancel();
					cancellationSource.Dispose();
					return result;
				}
			}

			cancellationSource.Dispose();
			return NetworkSettings.Default;
		}

		/// <summary>
		/// Each worker makes at most 10 attempts and stops early on cancellation. UdpBlocked
		/// results and exceptions both lead to another try.
		/// </summary>
		private NetworkSettings QueryStun(Socket socket, string host,
			int port, CancellationToken cancellationToken)
		{
			int attempt = 0;
			for (; !cancellationToken.IsCancellationRequested && attempt < 10; attempt++)
			{
				try
				{
					STUN_Result stunResult = STUN_Client.Query(host, port, socket);

					if (stunResult.NetType == STUN_NetType.UdpBlocked)
					{
						continue;
					}

					NetworkSettings settings = new NetworkSettings();
					settings.UseProxy = true;
					settings.ProxyEndPoint = stunResult.PublicEndPoint;
					settings.FallbackEndPoint = GetLocalEndPoint(socket);
					return settings;
				}
				catch (Exception )
				{
					// Any exception, try start stun queue again
					continue;
				}
				finally
				{
					// This runs after every attempt, including the successful return. Ten failed
					// attempts therefore cost at least 10 × 300 ms = 3 s of sleeping per worker.
					Thread.Sleep(300);
				}
			}

			return NetworkSettings.Default;
		}

		/// <summary>
		/// Combines the machine's local IPv4 address with the socket's bound port. LocalEndPoint
		/// may report an unspecified address, so the port is the only part taken from it.
		/// </summary>
		private static IPEndPoint GetLocalEndPoint(Socket socket)
		{
			string localIp = NetUtils.GetLocalIp
				(LocalAddrType.IPv4);
			IPEndPoint localEndPoint = (IPEndPoint) socket.LocalEndPoint;
			IPEndPoint endPoint =
				NetUtils.MakeEndPoint(localIp, localEndPoint.Port);
			return endPoint;
		}
	}

	public class StunServerProvider
		: IStunServerProvider, IBackgroundWorker
	{
		private readonly ICloudApiClient cloudApiClient;

		private readonly ApiEndpointProvider apiEndpointProvider;

		public StunServerProvider(ICloudApiClient apiClient, ApiEndpointProvider endpointProvider)
		{
			cloudApiClient = apiClient;
			apiEndpointProvider = endpointProvider;
		}

		public async Task<CloudResponse<StunServerInformation>> GetStunServerAsync()
		{
			// Builds the request URL from the configured cloud base URL. The request cannot be
			// cancelled, and the caller checks the response status.
			string url = apiEndpointProvider.CloudUrl + "/api/v1/stun-server";

			CloudResponse<StunServerInformation> response =
				await cloudApiClient.SendRequest<StunServerInformation>(url,
					HttpRequestMethod.Get, CancellationToken.None, null);

			return response;
		}
	}
}

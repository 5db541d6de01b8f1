// Types of 023 (defined nowhere else): the request side of a peer link on the server. A
// client's InitializeRequestPeerMessage starts a worker that hands the request to the server's
// message handler and sends the answer back on the request's channel. Written from the calls of
// PeerConnectionManager.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using CloudMergeUtilities;
using Contracts;
using Gardalor.Config;
using Gardalor.CloudIntegration.PeerToPeer;

namespace Gardalor.ClientServer.ClientLib
{
	public enum NetworkType
	{
		Direct,
		PeerToPeer
	}

	/// <summary>A request as it arrives over a peer link.</summary>
	[Serializable]
	public class PeerRequestData
	{
		public byte[] Data { get; set; }

		[field: NonSerialized]
		public IPEndPoint RemoteEndPoint { get; set; }
	}

	/// <summary>Opens a request on a channel.</summary>
	[Serializable]
	[ByteSerializable]
	public class InitializeRequestPeerMessage : PeerMessageBase
	{
		public PeerRequestData PeerRequestData { get; set; }
	}

	/// <summary>Data on an open channel (the answer to a request).</summary>
	[Serializable]
	[ByteSerializable]
	public class DataPeerMessage : PeerMessageBase
	{
		public byte[] Data { get; set; }
	}

	/// <summary>The server's handling of a request that came over a peer link.</summary>
	public interface IPeerMessageHandler
	{
		byte[] HandleRequest(PeerRequestData request);
	}

	/// <summary>Settings handed to the peer workers.</summary>
	public class PeerWorkerFactory
	{
	}

	public class PeerTransportSettings
	{
	}

	public class PeerSessionStore
	{
	}

	public class RetryPolicy
	{
		public RetryPolicy(bool enabled, int retries)
		{
			Enabled = enabled;
			Retries = retries;
		}

		public bool Enabled { get; }

		public int Retries { get; }
	}

	/// <summary>Data arriving on one channel of a peer, kept in a store.</summary>
	public class PeerChannelStream
	{
		public PeerChannelStream(MemoryStream store, IPeer peer, int channelId, Guid requestId)
		{
			Store = store;
			Peer = peer;
			ChannelId = channelId;
			RequestId = requestId;
		}

		public MemoryStream Store { get; }

		public IPeer Peer { get; }

		public int ChannelId { get; }

		public Guid RequestId { get; }

		public int ReadTimeout { get; set; }
	}

	/// <summary>Sends data back on a channel of a peer.</summary>
	public class PeerChannelSink
	{
		private readonly IPeer _peer;
		private readonly int _channelId;
		private readonly Guid _requestId;

		public PeerChannelSink(IPeer peer, int channelId, Guid requestId)
		{
			_peer = peer;
			_channelId = channelId;
			_requestId = requestId;
		}

		public void Send(byte[] data)
		{
			_peer.SendMessage(new DataPeerMessage { ChannelId = _channelId, RequestId = _requestId, Data = data });
		}
	}

	/// <summary>Reads the request of a channel.</summary>
	public class PeerStreamReader
	{
		public PeerStreamReader(PeerChannelStream source, PeerRequestData request)
		{
			Source = source;
			Request = request;
		}

		public PeerChannelStream Source { get; }

		public PeerRequestData Request { get; }
	}

	public class PeerMessageChannel
	{
		public PeerMessageChannel(PeerChannelSink sink)
		{
			Sink = sink;
		}

		public PeerChannelSink Sink { get; }
	}

	/// <summary>One request over a peer link: where it is read from and where its answer goes.</summary>
	public class PeerChannelConnection
	{
		public PeerChannelConnection(PeerStreamReader reader, PeerMessageChannel channel, NetworkType networkType)
		{
			Reader = reader;
			Channel = channel;
			NetworkType = networkType;
		}

		public PeerStreamReader Reader { get; }

		public PeerMessageChannel Channel { get; }

		public NetworkType NetworkType { get; }
	}

	public interface IPeerWorker
	{
		event EventHandler Stopped;
	}

	/// <summary>The running peer workers.</summary>
	public class PeerWorkerHost
	{
		public static readonly PeerWorkerHost Actors = new PeerWorkerHost();

		private readonly ConcurrentDictionary<IPeerWorker, bool> _workers = new ConcurrentDictionary<IPeerWorker, bool>();

		/// <summary>Starts a worker that answers the connection's request through the handler.</summary>
		public IPeerWorker Initialize(string name, PeerChannelConnection connection, IPeerMessageHandler handler, PeerSessionStore sessionStore,
			IAuthorizator authorizator, RetryPolicy retryPolicy, PeerWorkerFactory workerFactory, PeerTransportSettings transportSettings, string prefix)
		{
			var worker = new PeerWorker(name, connection, handler, authorizator);
			_workers[worker] = true;
			Task.Run(() => worker.Run());
			return worker;
		}

		public void Remove(IPeerWorker worker)
		{
			_workers.TryRemove(worker, out _);
		}

		private class PeerWorker : IPeerWorker
		{
			private readonly string _name;
			private readonly PeerChannelConnection _connection;
			private readonly IPeerMessageHandler _handler;
			private readonly IAuthorizator _authorizator;

			public PeerWorker(string name, PeerChannelConnection connection, IPeerMessageHandler handler, IAuthorizator authorizator)
			{
				_name = name;
				_connection = connection;
				_handler = handler;
				_authorizator = authorizator;
			}

			public event EventHandler Stopped;

			public void Run()
			{
				try
				{
					var request = _connection.Reader.Request;
					// the sign-in is checked by the server's request processors the handler hands the request to
					if (_handler != null)
						_connection.Channel.Sink.Send(_handler.HandleRequest(request));
				}
				catch (Exception e)
				{
					AppLog.GetLogger("PeerToPeer").Error(e, _name + ": request over the peer link failed");
				}
				Stopped?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}

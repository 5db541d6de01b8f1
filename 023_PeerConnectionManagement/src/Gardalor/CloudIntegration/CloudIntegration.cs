// Types of 023 (defined nowhere else): the cloud data classes and the peer contracts,
// written from the members this part reads and calls.
using System;
using System.Collections.Generic;
using System.Net;
using Contracts;
using Gardalor.CloudIntegration.PeerToPeer;

namespace Gardalor.CloudIntegration
{
	/// <summary>Status of a cloud request (408 when it could not be sent).</summary>
	public class CloudResponse
	{
		public CloudResponse(HttpStatusCode status)
		{
			Status = status;
		}

		public HttpStatusCode Status { get; }
	}

	public class CloudResponse<T> : CloudResponse
	{
		public CloudResponse(HttpStatusCode status, T data, string text) : base(status)
		{
			Data = data;
			Text = text;
		}

		public T Data { get; }

		public string Text { get; }
	}

	public class CloudRequestException : Gardalor.GardalorException
	{
		public CloudRequestException(string message) : base(message)
		{
		}
	}
}

namespace Gardalor.CloudIntegration.DataTransferObjects
{
	[Serializable]
	public class SystemServerInformation
	{
		public string Name { get; set; }

		public Guid ServerGuid { get; set; }

		public bool IsMainServer { get; set; }
	}

	[Serializable]
	public class SystemInformation
	{
		public int SystemId { get; set; }

		public List<SystemServerInformation> ServersInformation { get; set; } = new List<SystemServerInformation>();
	}

	[Serializable]
	public class SignalServerInformation
	{
		public string ServerUrl { get; set; }
	}

	[Serializable]
	public class StunServerInformation
	{
		public string Host { get; set; }

		public int Port { get; set; }
	}

	[Serializable]
	public class CloudSystemInfo
	{
		public string Name { get; set; }

		public string ServerUrl { get; set; }

		public Guid ConnectionServerId { get; set; }
	}

	[Serializable]
	public class SystemServerConnectionInformation
	{
		public SystemServerInformation SystemServerInformation { get; set; }
	}

	[Serializable]
	public class CloudUserConnectionInformation
	{
		public string ServerLogin { get; set; }

		public string PasswordHash { get; set; }

		/// <summary>The main server's address as the cloud gives it.</summary>
		public string ServerUrl { get; set; }

		public List<CloudSystemInfo> SystemsInformation { get; set; } = new List<CloudSystemInfo>();

		public SystemServerConnectionInformation MainServerConnectionInformation { get; set; }
	}

	/// <summary>An end point as sent in the cloud's JSON.</summary>
	[Serializable]
	public class AddressInfo
	{
		public AddressInfo()
		{
		}

		public AddressInfo(IPEndPoint endPoint)
		{
			Ip = endPoint.Address.ToString();
			Port = endPoint.Port;
		}

		public string Ip { get; set; }

		public int Port { get; set; }

		public IPEndPoint GetEndPoint()
		{
			return new IPEndPoint(IPAddress.Parse(Ip), Port);
		}
	}

	[Serializable]
	public class EncryptionInfo
	{
		/// <summary>Key of the XOR layer.</summary>
		public string Key { get; set; }

		/// <summary>Base64 prefix of every message.</summary>
		public string EncryptionSalt { get; set; }
	}

	[Serializable]
	public class ServerConnectionDelayInfo
	{
		public bool IsNeedDelayServerConnection { get; set; }

		public int DelayServerConnectionMs { get; set; }
	}

	[Serializable]
	public class PeerClientConnectionInfo
	{
		public AddressInfo ClientExternalAddress { get; set; }

		public AddressInfo ClientInternalAddress { get; set; }

		public ServerConnectionDelayInfo ServerConnectionDelayInfo { get; set; }
	}

	[Serializable]
	public class PeerClientConnectionInfoForServer
	{
		public PeerClientConnectionInfo ClientConnectionInfo { get; set; }

		public EncryptionInfo EncryptionInfo { get; set; }
	}

	[Serializable]
	public class PeerServerConnectionInfo
	{
		public AddressInfo ServerExternalAddress { get; set; }

		public AddressInfo ServerInternalAddress { get; set; }
	}

	[Serializable]
	public class PeerServerConnectionInfoForClient
	{
		public PeerServerConnectionInfo ServerConnectionInfo { get; set; }

		public EncryptionInfo EncryptionInfo { get; set; }
	}
}

namespace Gardalor.CloudIntegration.PeerToPeer
{
	[Serializable]
	[ByteSerializable]
	public enum PeerCloseStatusCode
	{
		Normal,
		PeerError,
		PeersDisabled,
		Failed
	}

	/// <summary>A message sent over a peer link on one of its channels.</summary>
	[Serializable]
	[ByteSerializable]
	public class PeerMessageBase
	{
		public int ChannelId { get; set; }

		public Guid RequestId { get; set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(PeerMessageBase message)
		{
			Message = message;
		}

		public PeerMessageBase Message { get; }
	}

	public class DeliveryConfirmedEventArgs : EventArgs
	{
		public DeliveryConfirmedEventArgs(PeerMessageBase message)
		{
			Message = message;
		}

		public PeerMessageBase Message { get; }
	}

	public class PeerClosedEventArgs : EventArgs
	{
		public PeerClosedEventArgs(PeerCloseStatusCode code)
		{
			Code = code;
		}

		public PeerCloseStatusCode Code { get; }

		public PeerCloseStatusCode GetClosureInitiator()
		{
			return Code;
		}
	}
}

namespace CloudMergeUtilities
{
	using Gardalor.CloudIntegration.PeerToPeer;

	/// <summary>Channel ids of a peer link.</summary>
	public interface IChannelPool
	{
		int Rent();

		void Return(int index);
	}

	/// <summary>One peer link.</summary>
	public interface IPeer
	{
		void SubscribeMessageReceived(EventHandler<MessageReceivedEventArgs> handler);
		void UnsubscribeMessageReceived(EventHandler<MessageReceivedEventArgs> handler);
		void SubscribeDeliveryConfirmed(EventHandler<DeliveryConfirmedEventArgs> handler);
		void UnsubscribeDeliveryConfirmed(EventHandler<DeliveryConfirmedEventArgs> handler);
		void SubscribePeerClosed(EventHandler<PeerClosedEventArgs> handler);
		void UnsubscribePeerClosed(EventHandler<PeerClosedEventArgs> handler);
		void SubscribePeerConnected(EventHandler handler);
		void UnsubscribePeerConnected(EventHandler handler);
		IChannelPool GetChannelPool();
		IPEndPoint GetLocalEndPoint();
		IPEndPoint GetRemoteEndPoint();
		IPEndPoint GetCurrentRemoteEndPoint();
		void ConnectToPeer(IPEndPoint internalEndPoint, IPEndPoint externalEndPoint);
		void Disconnect(PeerCloseStatusCode peerCloseStatusCode);
		void SendMessage(PeerMessageBase peerMessageBase);
	}

	public class PeerConnectionException : Gardalor.GardalorException
	{
		public PeerConnectionException(string message) : base(message)
		{
		}

		public PeerConnectionException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	public class PunchFailedException : PeerConnectionException
	{
		public PunchFailedException(string message) : base(message)
		{
		}
	}

	public class ServerConnectionInfoFailedException : PeerConnectionException
	{
		public ServerConnectionInfoFailedException(string message) : base(message)
		{
		}
	}

	public class ChannelBusyException : PeerConnectionException
	{
		public ChannelBusyException(string message) : base(message)
		{
		}
	}
}

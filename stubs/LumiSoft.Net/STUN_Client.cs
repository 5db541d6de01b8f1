// Stand-in for the STUN client of LumiSoft.Net (not served by the package registry): a plain
// RFC 5389 binding request over the caller's UDP socket, with the members 023 calls.
using System;
using System.Net;
using System.Net.Sockets;

namespace LumiSoft.Net.STUN.Client
{
	public enum STUN_NetType
	{
		UdpBlocked,
		OpenInternet,
		FullCone,
		Symmetric
	}

	public class STUN_Result
	{
		public STUN_Result(STUN_NetType netType, IPEndPoint publicEndPoint)
		{
			NetType = netType;
			PublicEndPoint = publicEndPoint;
		}

		public STUN_NetType NetType { get; }

		public IPEndPoint PublicEndPoint { get; }
	}

	public static class STUN_Client
	{
		private const int MagicCookie = 0x2112A442;

		/// <summary>
		/// Sends a binding request from the socket to the STUN server and reads the mapped address
		/// of the answer; no answer within 2 s (or only other packets) means UDP is blocked.
		/// </summary>
		public static STUN_Result Query(string host, int port, Socket socket)
		{
			var addresses = Dns.GetHostAddresses(host);
			var server = new IPEndPoint(Array.Find(addresses, a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0], port);
			var transactionId = new byte[12];
			new Random().NextBytes(transactionId);
			var request = new byte[20];
			request[1] = 0x01; // Binding request
			WriteInt(request, 4, MagicCookie);
			Buffer.BlockCopy(transactionId, 0, request, 8, 12);
			socket.SendTo(request, server);

			var deadline = DateTime.UtcNow.AddSeconds(2);
			var buffer = new byte[2048];
			while (DateTime.UtcNow < deadline)
			{
				if (!socket.Poll(100000, SelectMode.SelectRead))
					continue;
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int length;
				try
				{
					length = socket.ReceiveFrom(buffer, ref from);
				}
				catch (SocketException)
				{
					continue;
				}
				var mapped = ParseResponse(buffer, length, transactionId);
				if (mapped != null)
					return new STUN_Result(STUN_NetType.OpenInternet, mapped);
			}
			return new STUN_Result(STUN_NetType.UdpBlocked, null);
		}

		private static IPEndPoint ParseResponse(byte[] data, int length, byte[] transactionId)
		{
			if (length < 20 || data[0] != 0x01 || data[1] != 0x01 || ReadInt(data, 4) != MagicCookie)
				return null;
			for (var i = 0; i < 12; i++)
				if (data[8 + i] != transactionId[i])
					return null;
			var offset = 20;
			while (offset + 4 <= length)
			{
				var type = (data[offset] << 8) | data[offset + 1];
				var size = (data[offset + 2] << 8) | data[offset + 3];
				var value = offset + 4;
				if (value + size > length)
					break;
				if ((type == 0x0020 || type == 0x0001) && size >= 8 && data[value + 1] == 0x01)
				{
					var mappedPort = (data[value + 2] << 8) | data[value + 3];
					var ip = new byte[4];
					Buffer.BlockCopy(data, value + 4, ip, 0, 4);
					if (type == 0x0020)
					{
						mappedPort ^= MagicCookie >> 16;
						for (var i = 0; i < 4; i++)
							ip[i] ^= (byte)(MagicCookie >> (24 - 8 * i));
					}
					return new IPEndPoint(new IPAddress(ip), mappedPort);
				}
				offset = value + ((size + 3) & ~3);
			}
			return null;
		}

		private static void WriteInt(byte[] data, int offset, int value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}

		private static int ReadInt(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}

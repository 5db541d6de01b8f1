// Extension members of 023: the socket and the packet layer of a LiteNetLib NetManager as this part
// reads and sets them (LiteNetLib 2.x keeps both in fields of its base class).
using System.Net.Sockets;
using System.Reflection;
using LiteNetLib;
using LiteNetLib.Layers;

namespace PeerConnectionManagement
{
	internal static class NetManagerExtensions
	{
		private static readonly FieldInfo SocketField = typeof(LiteNetManager).GetField("_udpSocketv4", BindingFlags.Instance | BindingFlags.NonPublic);
		private static readonly FieldInfo LayerField = typeof(LiteNetManager).GetField("_extraPacketLayer", BindingFlags.Instance | BindingFlags.NonPublic);

		extension(NetManager manager)
		{
			/// <summary>The IPv4 UDP socket the manager was started on.</summary>
			public Socket Socket => (Socket)SocketField.GetValue(manager);

			/// <summary>The layer every packet passes (set once the key is known; it adds no bytes).</summary>
			public PacketLayerBase ExtraPacketLayer
			{
				get => (PacketLayerBase)LayerField.GetValue(manager);
				set => LayerField.SetValue(manager, value);
			}
		}
	}
}

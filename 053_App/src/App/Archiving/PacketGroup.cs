/*
 * Holds the packets for one sequence id and counts arrivals against the count taken from the first
 * packet's chunk number. Each stored packet is a referenced copy of the input, and Dispose
 * releases every stored copy.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using DeviceTypes;

namespace App.Archiving
{
	public class PacketGroup : System.IDisposable
	{
		private readonly List<DataPacket> packets;
		public int key;
		public int expectedCount;
		public int receivedCount;

		public bool IsComplete()
		{
			// Completion depends on the count alone; the chunk numbers of appended packets are not
			// checked.
			return receivedCount == expectedCount;
		}
		public int GetTotalSize()
		{
			return packets.Sum((DataPacket x) => x.GetSize());
		}
		public DataPacket[] CopyPackets()
		{
			DataPacket[] array = new DataPacket[packets.Count];
			for (int i = 0; i < packets.Count; i++)
			{
				array[i] = (DataPacket)((IReferencedData)packets[i]).CreateReferencedCopy();
			}
			return array;
		}
		public PacketGroup(int seqUnicalId, int maxChunkNo, DataPacket json)
		{
			key = seqUnicalId;
			expectedCount = maxChunkNo;
			receivedCount = 1;
			packets = new List<DataPacket>
			{
				(DataPacket)((IReferencedData)json).CreateReferencedCopy()
			};
		}
		public void TryAppend(int seqUnicalId, DataPacket json)
		{
			// With expectedCount 3, the third accepted packet completes the group and later
			// packets, or packets with another id, are ignored.
			if (receivedCount < expectedCount && seqUnicalId == key)
			{
				packets.Add((DataPacket)((IReferencedData)json).CreateReferencedCopy());
				receivedCount++;
			}
		}

		public void Dispose()
		{
			packets.ForEach(delegate (DataPacket x) { (x as System.IDisposable).Dispose(); });
			packets.Clear();
		}
	}
}

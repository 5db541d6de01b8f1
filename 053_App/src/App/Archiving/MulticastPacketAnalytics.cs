/*
 * Reassembles multicast packets into groups keyed by sequence id and hands out the first complete
 * group, while counting complete and incomplete groups for a log line about once a minute.
 * AddPacket parses each header and either appends to the matching group or enqueues a new one,
 * evicting the oldest when full. TakeCompletePacketGroup discards every older group ahead of the
 * first complete one. All of this runs under one lock over the shared queue and counters.
 */
using System.Collections.Generic;
using DeviceTypes;
using System.Diagnostics;
using AppServices;
using System.Linq;

namespace App.Archiving
{
	public class MulticastPacketAnalytics : AnalyticsBase
	{
		private readonly Logger logger;
		private readonly Queue<PacketGroup> packetGroups;
		private int badPacketCount;
		private int totalPacketCount;
		private float totalSize;
		private readonly object syncRoot=new object();
		private readonly int maxGroupCount = 1;
		private readonly Stopwatch statsStopwatch = new Stopwatch();

		public MulticastPacketAnalytics(int capatity = 25)
		{
			lock (syncRoot)
			{
				logger = ErrorLogger.GetLogger("MulticastAnalytics");
				if (capatity < 1)
				{
					throw new System.ArgumentException("capatity must be equal or greater than 1.", "capacity");
				}
				packetGroups = new Queue<PacketGroup>(capatity);
				maxGroupCount = capatity;
				ResetStatistics();
			}
		}
		public void AddPacket(DataPacket json)
		{
			lock (syncRoot)
			{
				PacketHeaderParser.ParseHeader(json, out var sequenceId, out var chunkNo, out var _, out var _, out var _);
				// SingleOrDefault would throw on two groups with one key, but a packet whose key
				// is already queued is always appended and returns, so keys stay unique.
				PacketGroup group = packetGroups.SingleOrDefault((x) => x.key == sequenceId);
				if (group != null)
				{
					group.TryAppend(sequenceId, json);
					return;
				}
				group = new PacketGroup(sequenceId, chunkNo, json);
				// With capacity 25 and 25 groups queued, a new sequence id disposes the oldest
				// group, complete or not, without recording it in the statistics.
				if (packetGroups.Count >= maxGroupCount)
				{
					packetGroups.Dequeue().Dispose();
				}
				packetGroups.Enqueue(group);
			}
		}
		public PacketGroup TakeCompletePacketGroup()
		{
			lock (syncRoot)
			{
				int num = -1;
				for (int i = 0; i < packetGroups.Count; i++)
				{
					if (packetGroups.ElementAt(i)
						.IsComplete())
					{
						num = i;
						break;
					}
				}
				if (num < 0)
				{
					return null;
				}
				// Older groups are counted, as bad when still incomplete, and disposed; the
				// returned group is not disposed here, so the caller owns it.
				for (int j = 0; j < num; j++)
				{
					using (PacketGroup skipped = packetGroups.Dequeue())
					{
						RecordStatistics(skipped);
					}
				}
				PacketGroup group = packetGroups.Dequeue();
				RecordStatistics(group);
				LogStatisticsIfDue();
				return group;
			}
		}
		private void RecordStatistics(PacketGroup group)
		{
			if (ErrorLogger.IsLoggingDisabled())
			{
				return;
			}
			if (!group.IsComplete())
			{
				badPacketCount++;
			}
			totalPacketCount++;
			totalSize += group.GetTotalSize();
		}
		private void ResetStatistics()
		{
			if (ErrorLogger.IsLoggingDisabled())
			{
				return;
			}
			statsStopwatch.Restart();
			badPacketCount = 0;
			totalPacketCount = 0;
			totalSize = 0f;
		}
		private void LogStatisticsIfDue()
		{
			if (ErrorLogger.IsLoggingDisabled())
			{
				return;
			}
			// Example: 1500 groups with 30 bad in the window logs Complete 98.0% and Fps
			// (1500-30)/60 = 24.5.
			if (statsStopwatch.Elapsed.TotalSeconds > 60.0)
			{
				string text = string.Empty;
				if (totalPacketCount > 0)
				{
					text += $"Bad packets count: {badPacketCount}, Avg. size(b): {totalSize / (float)totalPacketCount}, Complete: {(1.0 - (float)badPacketCount / (float)totalPacketCount) * 100.0:0.0}%, ";
				}
				text += $"Total packets count: {totalPacketCount}, Fps: {(totalPacketCount - badPacketCount) / 60f:0.0}";
				logger.Info(text);
				ResetStatistics();
			}
		}
		public Logger LoggerInstance => logger;

		public string GetFormattedLogStr(string str)
		{
			return $"[{System.DateTime.Now}] {str}";
		}
	}
}

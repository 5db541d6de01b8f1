/*
 * Holds plain value types for a time-stamped offset and its storable record form, a
 * server/timestamp pair, and a thread-safe map from listener ids to archive keys.
 * TimedPositionRecord converts between TimedPosition and a pair of longs, including whole arrays.
 * ListenerRegistry guards its dictionary with one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace ArchiveStorage
{
	struct TimedPosition
	{
		public readonly long Offset;
		
		/// <summary>
		/// Stored as DateTime.ToBinary, so the DateTimeKind survives the round trip through Time.
		/// </summary>
		private readonly long timeBinary;

		public DateTime Time => DateTime.FromBinary(timeBinary);
		
		public TimedPosition(DateTime time, long offset)
		{
			timeBinary = time.ToBinary();
			Offset = offset;
		}
		
		public int Size
		{
			// Two 8-byte longs: the offset and the binary time.
			get { return 16; }
		}

		public bool IsEqualTo(object other)
		{
			if (!(other is TimedPosition))
				return false;

			var position = (TimedPosition)other;

			return Time.Equals(position.Time) && Offset == position.Offset;
		}
	}
	class ServerStamp
	{
		public readonly DateTime Timestamp;
		
		public readonly ArchiveKey Server;

		public ServerStamp(ArchiveKey server, DateTime timestamp)
		{
			Server = server;
			Timestamp = timestamp;
		}
	}
	
	struct TimedPositionRecord
	{
		/// <summary>
		/// Holds the DateTime.ToBinary encoding produced by FromTimed, not DateTime.Ticks.
		/// </summary>
		public long Ticks;
		
		public long Offset;

		public TimedPositionRecord(long ticks, long offset)
		{
			Ticks = ticks;
			Offset = offset;
		}
		
		public static TimedPositionRecord FromTimed(TimedPosition position)
		{
			return new TimedPositionRecord(position.Time.ToBinary(), position.Offset);
		}

		public static TimedPosition ToTimed(TimedPositionRecord record)
		{
			return new TimedPosition(DateTime.FromBinary(record.Ticks), record.Offset);
		}

		public static TimedPosition[] ToTimedArray(TimedPositionRecord[] records)
		{
			var result = new TimedPosition[records.Length];
			
			for (int i = 0; i < records.Length; i++)
			{
				result[i] = ToTimed(records[i]);
			}

			return result;
		}

		public static TimedPositionRecord[] FromTimedArray(TimedPosition[] positions)
		{
			var result = new TimedPositionRecord[positions.Length];

			for (int i = 0; i < positions.Length; i++)
			{
				result[i] = FromTimed(positions[i]);
			}

			return result;
		}
	}

	/// <summary>
	/// An unknown listener id gets an empty list on every call, including removal and lookup.
	/// Adding the same key twice stores it twice, and removal drops one occurrence.
	/// </summary>
	class ListenerRegistry : IListenerRegistry
	{
		public void AddPermission(Guid listenerId, ArchiveCommon.ArchiveKey key)
		{
			lock (sync)
			{
				if (!permissions.TryGetValue(listenerId, out var keys))
				{
					keys = new List<ArchiveCommon.ArchiveKey>();

					permissions.Add(listenerId, keys);
				}

				keys.Add(key);
			}
		}

		public void RemovePermission(Guid listenerId, ArchiveCommon.ArchiveKey key)
		{
			lock (sync)
			{
				if (!permissions.TryGetValue(listenerId, out var keys))
				{
					keys = new List<ArchiveCommon.ArchiveKey>();

					permissions.Add(listenerId, keys);
				}

				keys.Remove(key);
			}
		}

		public ReadOnlyCollection<ArchiveCommon.ArchiveKey> GetPermissions(Guid listenerId)
		{
			lock (sync)
			{
				if (!permissions.TryGetValue(listenerId, out var keys))
				{
					keys = new List<ArchiveCommon.ArchiveKey>();

					permissions.Add(listenerId, keys);
				}

				// Returns a copy, so later changes to the registry do not show through the
				// returned collection.
				return new ReadOnlyCollection<ArchiveCommon.ArchiveKey>(keys.ToList());
			}
		}

		private readonly object sync = new object();

		private readonly Dictionary<Guid, List<ArchiveCommon.ArchiveKey>> permissions =
			new Dictionary<Guid, List<ArchiveCommon.ArchiveKey>>();
	}
}

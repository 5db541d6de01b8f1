/*
 * Helpers for archive time ranges. FragmentBuilder turns fragments into open/close points, sorts
 * them and sweeps them into non-overlapping fragments. It then joins fragments whose gap is within
 * a threshold in seconds. It also joins intervals that touch on the same calendar day. Small
 * helpers clamp dates, map key indexes to fragment types and format media keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
	static class DateTimeBounds
	{
		/// <summary>
		/// Результат не меньше initialDate
		/// </summary>
		public static DateTime Max(DateTime initial, DateTime initialDate)
		{
			return initial > initialDate ? initial : initialDate;
		}

		public static DateTime Min(DateTime initial, DateTime lastDate)
		{
			return initial < lastDate ? initial : lastDate;
		}
	}

	internal class ArchiveEventPoint : IComparable<ArchiveEventPoint>
	{
        public readonly DateTime Time;
        public readonly EventType Kind; // Действие
        public ArchiveEventPoint(DateTime time, EventType kind)
		{
			Time = time;
			Kind = kind;
		}

        public int CompareTo(ArchiveEventPoint other)
		{
			int comp = Time.CompareTo(other.Time);
			if (comp != 0) { return comp; }
			// Points at equal times are ordered by the enum order of Kind. That order decides
			// whether a fragment ending exactly when another begins is joined during the sweep.
			return Kind.CompareTo(other.Kind);
		}
	}

	class FragmentBuilder
	{
        public static List<RecordFragment> MergeFragments(List<RecordFragment> fragments, double eventRecordCombineTimeInterval)
		{
			// Every output fragment gets the first input's type; an empty input gives an empty
			// list.
			var types = fragments.Any() ? fragments.First().FragmentType : FragmentTypes.Empty;
			var periods = CreateRawFragments(SplitPeriodsOnOpenCloseEvents(fragments), types);
			return CombineCloseFragments(periods, types, eventRecordCombineTimeInterval);
		}

		/// <summary>
		/// Склеивает интервалы, если конец предыдущего и начало следующего приходятся на один день
		/// </summary>
        public static List<ArchiveDateTimeInterval> MergeIntervals(List<ArchiveDateTimeInterval> intervals)
		{
            var sorted = new List<ArchiveDateTimeInterval>(intervals);
			sorted.Sort();
            var merged = new List<ArchiveDateTimeInterval>();
			foreach (var interval in sorted)
			{
				// Joins when the previous end and the next start fall on the same calendar day,
				// even hours apart. For example, day 1 10:00 to day 2 08:00 and day 2 20:00 to day
				// 3 01:00 become day 1 10:00 to day 3 01:00. The joined interval takes the later
				// interval's ChannelId.
				if (merged.Count > 0 && merged.Last().EndArchiveDateTime.Date == interval.StartArchiveDateTime.Date)
				{
                    var joined = new ArchiveDateTimeInterval(merged.Last().StartArchiveDateTime, Later(merged.Last().EndArchiveDateTime, interval.EndArchiveDateTime), interval.ChannelId);
					merged.RemoveAt(merged.Count - 1);
					merged.Add(joined);
				}
				else { merged.Add(interval); }
			}
			return merged;
		}

		private static T Later<T>(T first, T second)
		{
			return Comparer<T>.Default.Compare(first, second) >= 0 ? first : second;
		}

		#region Capture between open and close
        static List<ArchiveEventPoint> SplitPeriodsOnOpenCloseEvents(List<RecordFragment> fragments)
		{
            List<ArchiveEventPoint> splits = new List<ArchiveEventPoint>();

			foreach (var fragment in fragments)
			{
                DateTime tmpTime1 = fragment.FromTimeUtc;
                DateTime tmpTime2 = fragment.ToTimeUtc;

				// A reversed fragment is swapped so its Open point always comes before or at its
				// Close point.
				if (tmpTime1 > tmpTime2) 
				{ 
					DateTime tmpDateTime = tmpTime1; 
					tmpTime1 = tmpTime2;
					tmpTime2 = tmpDateTime;
				}

				splits.Add(new ArchiveEventPoint(tmpTime1, EventType.Open));
				splits.Add(new ArchiveEventPoint(tmpTime2, EventType.Close));
			}
			splits.Sort();
			return splits;
		}

        static List<RecordFragment> CreateRawFragments(List<ArchiveEventPoint> points, FragmentTypes type)
		{
            var fragments = new List<RecordFragment>();
			int countOpened = 0;
            RecordFragment tmpFragment = new RecordFragment(DateTime.MinValue, DateTime.MinValue, type);
			bool startFragment = false;
			foreach (ArchiveEventPoint p in points)
			{
				// Open fragments are counted. At a count of zero the previous fragment is finished
				// and a new one starts; otherwise the current end moves to this point. For
				// example, [1,5], [3,8] and [10,12] give points O1 O3 C5 C8 O10 C12, which produce
				// [1,8] and [10,12].
				if (countOpened == 0)
				{
					if (startFragment == true) { fragments.Add(tmpFragment); }
					tmpFragment = new RecordFragment(p.Time, p.Time, type);
					startFragment = true;
				}
				if (countOpened > 0) { tmpFragment = new RecordFragment(tmpFragment.FromTimeUtc, p.Time, type); }
				if (p.Kind == EventType.Open) { countOpened++; } else { countOpened--; }
			}
			if (startFragment == true) { fragments.Add(tmpFragment); }
			return fragments;
		}
		#endregion

		#region Combine fragments with small space
        static List<RecordFragment> CombineCloseFragments(List<RecordFragment> fragments, FragmentTypes type, double eventRecordCombineTimeInterval)
		{
            var combined = new List<RecordFragment>();
			foreach (var f in fragments)
			{
                RecordFragment newFragment = f;
				if (combined.Count > 0)
				{
                    var lastFragment = combined.Last();
                    // Math.Abs makes gaps and overlaps of up to the threshold both join. With a
                    // 5-second threshold, [10,12] and [15,20] become [10,20], and chains keep
                    // joining.
                    if (Math.Abs((lastFragment.ToTimeUtc - newFragment.FromTimeUtc).TotalSeconds) <= eventRecordCombineTimeInterval) 
					{ 
						combined.RemoveAt(combined.Count - 1);
                        newFragment = new RecordFragment(lastFragment.FromTimeUtc, newFragment.ToTimeUtc, type);
					}
				}
				combined.Add(newFragment);
			}
			return combined;
		}
		#endregion
	}
	
	static class FragmentTypeConverter
    {
        internal static FragmentTypes ToFragmentType(ArchiveKey key)
        {
            switch (key.Index)
            {
                case 0: return FragmentTypes.Empty;
                case 1: return FragmentTypes.Motion;
                case 2: return FragmentTypes.AlarmEvent;
                // Any index other than 1 or 2 maps to Empty.
                default: return FragmentTypes.Empty;
            }
        }
    }

    class MediaKey
    {
        public readonly MediaTypes MediaType;
        public readonly int Variant;

        /// <summary>
        /// A variant of 0 or less is left out: MediaType 2 with Variant 3 gives "2.3", and with
        /// Variant 0 gives "2".
        /// </summary>
        public string FormatKey { get { return Variant > 0 ? string.Format("{0}.{1}", (int)MediaType, Variant) : string.Format("{0}", (int)MediaType); } }

        public MediaKey(MediaTypes mediaType, int variant)
        {
            MediaType = mediaType;
            Variant = variant;
        }
    }
}

/*
 * Static helpers for cross-camera searches: matching result links back to candidate frame parts,
 * preparing indexator pattern indexes and their threshold, moving a channel's start past a link,
 * filtering links by pattern matches, and turning database SQLSTATE codes into text. The helpers
 * share no state and work only on their arguments, several of them changing those arguments in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Gardalor.Analysis;
using Gardalor.Analysis.CrossCameraTracking;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;

using McIndex = InteractiveSearch.Common.McIndex;
using IndexatorSearchParams = Gardalor.Archiving.InteractiveSearch.InteractiveSearchIndexatorParams;

namespace CrossCameraGrouping
{
	internal static class LinkMatchingHelpers
	{
		/// <summary>
		/// For each link, adds the first same-source candidate that either contains the link's rect
		/// center within 0.2 s or names the link's id as its GroupId; a candidate matched by
		/// several links appears several times.
		/// </summary>
		public static List<FramePartLink> FindLinkedFrameParts(List<FramePartLink> candidates, List<FramePartLink> links)
		{
			List<FramePartLink> result = new List<FramePartLink>();
			for (int i =0;i < links.Count;i ++)
			{
				FramePartLink link = links[i];
				for (int j =0;j < candidates.Count;j ++)
				{
					FramePartLink candidate = candidates[j];
					Point center = new Point(link.position.X + link.position.Width / 2.0, link.position.Y + link.position.Height / 2.0);
					bool sameSource = link.srcid == candidate.srcid;
					bool closeInTime = Math.Abs((link.timestmp - candidate.timestmp).TotalSeconds) < 0.2;
					bool containsCenter = candidate.position.Contains(center);
					bool overlaps = closeInTime && containsCenter;
					bool sameGroup = candidate.GroupId != Guid.Empty && candidate.GroupId == link.id;
					bool matches = overlaps || sameGroup;
					if (sameSource && matches)
					{
						result.Add(candidate);
						break;
					}
				}
			}
			return result;
		}

		public static void PrepareSearchIndexes(IndexatorSearchParams searchParams, Timing.IClassificationFactory classificationFactory)
		{
			// Already deserialized indexes mean preparation has run, so nothing is touched again,
			// the threshold included.
			if (searchParams.DeserializedPatternIndexes != null)
				return;
			if (searchParams.SearchCondition == SearchPatternCondition.AverageIndex)
				searchParams.ConstructAverageIndexes(classificationFactory);
			else
				searchParams.ConstructPatternIndexes();
			// A threshold within 0.01 of zero counts as unset: a single pattern supplies its own
			// similarity threshold, while zero or several patterns set it to exactly 0.
			if (!(Math.Abs(searchParams.Threshold) < 0.01))
				return;
			if (searchParams.ObjectPatterns.Count == 1)
				searchParams.Threshold = ((McIndex)((IndexatorPattern)Enumerable.Single(searchParams.ObjectPatterns)).GetDeserializedIndex()).ObjectIndex.SimilarThreshold;
			else
				searchParams.Threshold = 0;
		}

		public static bool HasIndexatorParams(InteractiveSearchParams searchParams)
		{
			return searchParams.IndexatorParams != null;
		}

		public static void SetChannelStart(FramePartLink link, List<InteractiveSearchChannelParams> channels)
		{
			// One tick is 100 ns, so the channel resumes just after the link's timestamp, keeps
			// its end time and records the link as its start object; only the first matching
			// channel changes.
			TimeSpan step = new TimeSpan(1);
			for (int i =0;i < channels.Count;i ++)
			{
				if (channels[i].Channel != link.srcid)
					continue;
				channels[i] = new InteractiveSearchChannelParams { Channel = link.srcid, FromTime = link.timestmp + step, ToTime = channels[i].ToTime, StartObject = link.id };
				return;
			}
		}

		public static List<FramePartLink> FilterByPatternMatch(List<FramePartLink> links, IndexatorSearchParams searchParams)
		{
			// Without deserialized indexes, or when none of them is a drawn person or vehicle
			// index, the same list instance is returned unfiltered.
			if (searchParams.DeserializedPatternIndexes == null || !Enumerable.Any(searchParams.DeserializedPatternIndexes, patternIndex =>
			{
				McIndex mcIndex = (McIndex)patternIndex;
				return mcIndex.ObjectIndex is InteractiveSearch.Common.Indexes.PersonIndex personIndex && personIndex.IsDrawn || mcIndex.ObjectIndex is InteractiveSearch.Common.Indexes.VehicleIndex vehicleIndex && vehicleIndex.IsDrawn;
			}))
				return links;
			List<FramePartLink> result = new List<FramePartLink>(links.Count);
			foreach (FramePartLink link in links)
			{
				MotionObjectIndex motionObjectIndex = Timing.MotionObjectIndexer.WUj0NMvqJe().eZwH2ugZyo(link.index);
				float distance;
				if (motionObjectIndex != null && MatchesEnoughPatterns(motionObjectIndex, searchParams, out distance))
				{
					// Kept links have ColorDistance overwritten in place, and RefineGroups later
					// uses that value to pick each track's best link.
					link.ColorDistance = distance;
					result.Add(link);
				}
			}
			return result;
		}

		public static bool MatchesEnoughPatterns(MotionObjectIndex motionObjectIndex, IndexatorSearchParams searchParams, out float distance)
		{
			int countToAccept = searchParams.GetSimilarCountToAcceptForIndexator();
			return motionObjectIndex.CountPatternMatches(searchParams, out distance) >= countToAccept;
		}

		/// <summary>
		/// Maps three SQLSTATE codes to messages; any other value, including null, yields "Other
		/// error".
		/// </summary>
		public static string DescribeDatabaseError(string sqlState)
		{
			switch (sqlState)
			{
			case "28000":
				return "Invalid authorization specification";
			case "28P01":
				return "Invalid username or password";
			case "42501":
				return "Insufficient privilege";
			default:
				return "Other error";
			}
		}
	}
}

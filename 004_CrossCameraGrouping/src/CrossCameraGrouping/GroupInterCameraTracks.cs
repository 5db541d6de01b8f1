/*
 * Turns a flat list of frame-part links into tracks, then trims each track to a few representative
 * links. TryGroupObjects splits links by source, then by time pauses, then chains per-timestamp
 * frames into tracks by their points. RefineGroups takes that output by reference and keeps the
 * closest-colored link plus time-spaced extras. FrameLinkGroups holds the order-preserving
 * grouping helpers both steps rely on, a weighted overlap suppression, and a setter that pushes
 * one value per group onto its members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;

namespace CrossCameraGrouping
{
	internal class LinkGrouper
	{
		/// <summary>
		/// Each pass replaces groups with a flattened list, so the result is a flat list of tracks
		/// rather than a per-source nesting; any exception is logged and reported as false with
		/// groups set to null.
		/// </summary>
		public bool TryGroupObjects(List<FramePartLink> links, out List<List<FramePartLink>> groups)
		{
			try
			{
				groups = FrameLinkGroups.GroupBySource(links);
				// Only a null links list reaches this point; it is reported as success with groups
				// left null, so callers must check groups as well as the return value.
				if (groups == null)
					return true;
				List<List<FramePartLink>> sourceGroups = groups;
				groups = new List<List<FramePartLink>>();
				for (int i = 0, count = sourceGroups.Count; i < count; i++)
				{
					List<DateTime> times = extractTimes(sourceGroups[i]);
					List<List<FramePartLink>> timeGroups = GroupingUtilities.GroupingExtensions.SplitByTime<FramePartLink>(sourceGroups[i], times, Timing.SearchTimeTolerance.PassSplitPause);
					for (int j = 0, groupCount = timeGroups.Count; j < groupCount; j++)
						groups.Add(timeGroups[j]);
				}
				List<List<FramePartLink>> trackGroups = groups;
				groups = new List<List<FramePartLink>>();
				for (int count = trackGroups.Count, i = 0; i < count; i++)
				{
					// Links sharing an exact timestamp form one frame; points and times are
					// extracted per frame so the i-th point list and the i-th time line up with
					// the i-th frame passed to ChainIntoTracks.
					List<List<FramePartLink>> framesByTime = FrameLinkGroups.GroupByTime(trackGroups[i]);
					List<List<Point>> points = extractPointsFromLinks(framesByTime);
					List<DateTime> frameTimes = extractTimesFromLinks(framesByTime);
					List<List<FramePartLink>> pointGroups = GroupingUtilities.GroupingExtensions.ChainIntoTracks<FramePartLink>(framesByTime, points, frameTimes, Timing.SearchTimeTolerance.MaxTrackGap);
					for (int j = 0, groupCount = pointGroups.Count; j < groupCount; j++)
						groups.Add(pointGroups[j]);
				}
			}
			catch (Exception ex)
			{
				groups = null;
				InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(ex, "Error grouping objects.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Per track, keeps the link with the lowest ColorDistance (the first one on ties) and,
		/// when the track spans more than RepresentativeSpacing, its first and last links plus
		/// inner links at least that far from the last kept inner time and from first, last and
		/// best. Example with a 2 s spacing, times 0,1,3,5,8 and best at 5: 0 and 8 are added, 1 is
		/// skipped as too near 0, and 3 is added (2 s from 0 and from 5), giving 0,3,5,8.
		/// </summary>
		public bool RefineGroups(ref List<List<FramePartLink>> groups)
		{
			if (groups == null || groups.Count == 0)
				return false;
			List<List<FramePartLink>> refinedGroups = new List<List<FramePartLink>>();
			int count = groups.Count;
			int selectedCount = 0;
			for (int i = 0; i < count; i++)
			{
				// Null or empty tracks are dropped from the result rather than kept as empty
				// entries.
				if (groups[i] == null || groups[i].Count <= 0)
					continue;
				double minDistance = Enumerable.Min(groups[i], link => link.ColorDistance);
				List<FramePartLink> selected = new List<FramePartLink>();
				List<FramePartLink> group = groups[i];
				FramePartLink best = Enumerable.First(group, link => link.ColorDistance.Equals(minDistance));
				selected.Add(best);
				selectedCount++;
				if (group.Count > 1)
				{
					int lastIndex = group.Count - 1;
					FramePartLink first = group[0];
					FramePartLink last = group[lastIndex];
					if (last.timestmp - first.timestmp > Timing.SearchTimeTolerance.RepresentativeSpacing)
					{
						// Duration makes the test symmetric; when best is itself the first or last
						// link its distance is zero, so it is not added twice as long as the
						// spacing is positive.
						if ((first.timestmp - best.timestmp).Duration() >= Timing.SearchTimeTolerance.RepresentativeSpacing)
						{
							selected.Add(first);
							selectedCount++;
						}
						if ((last.timestmp - best.timestmp).Duration() >= Timing.SearchTimeTolerance.RepresentativeSpacing)
						{
							selected.Add(last);
							selectedCount++;
						}
						// Starts from the first link's time even when first was not added, so
						// inner links near the start stay excluded.
						DateTime lastSelectedTime = first.timestmp;
						for (int k = 1; k < lastIndex; k++)
						{
							if (group[k] == best)
								continue;
							DateTime time = group[k].timestmp;
							if ((time - lastSelectedTime).Duration() < Timing.SearchTimeTolerance.RepresentativeSpacing || (time - first.timestmp).Duration() < Timing.SearchTimeTolerance.RepresentativeSpacing || (time - last.timestmp).Duration() < Timing.SearchTimeTolerance.RepresentativeSpacing || (time - best.timestmp).Duration() < Timing.SearchTimeTolerance.RepresentativeSpacing)
								continue;
							selected.Add(group[k]);
							selectedCount++;
							lastSelectedTime = time;
						}
					}
				}
				selected.Sort((left, right) => left.timestmp.CompareTo(right.timestmp));
				refinedGroups.Add(selected);
			}
			// groups is replaced only when some link was selected; otherwise it keeps its original
			// contents and false is returned.
			bool result = selectedCount > 0;
			if (selectedCount > 0)
				groups = refinedGroups;
			return result;
		}

		/// <summary>
		/// Counts every pair of positions within one group that carry the same link id, so three
		/// copies of one id count as 3; each pair is logged with its group and positions. Groups
		/// are not compared with each other.
		/// </summary>
		public static int CountDuplicateObjects(List<List<FramePartLink>> groups)
		{
			if (groups == null)
				return 0;
			int duplicates = 0;
			for (int groupCount = groups.Count, groupIndex = 0; groupIndex < groupCount; groupIndex++)
			{
				if (groups[groupIndex] == null)
					continue;
				int linkCount = groups[groupIndex].Count;
				for (int first = 0; first < linkCount - 1; first++)
				{
					FramePartLink link = groups[groupIndex][first];
					for (int second = first + 1; second < linkCount; second++)
					{
						if (groups[groupIndex][second].id != link.id)
							continue;
						duplicates++;
						InteractiveSearchLogging.GetLogger()?.Ycx57EqdO0J(string.Format("Group {0} Contains the same objects {1} and {2}.", groupIndex, first, second));
					}
				}
			}
			return duplicates;
		}

		private static List<DateTime> extractTimes(List<FramePartLink> links)
		{
			return links.Select(link => link.timestmp).ToList();
		}

		private static List<List<Point>> extractPointsFromLinks(IReadOnlyList<List<FramePartLink>> groups)
		{
			if (groups == null)
				return null;
			List<List<Point>> result = new List<List<Point>>();
			for (int count = groups.Count, i = 0; i < count; i++)
			{
				// GetCenterPoint yields the midpoint of the rectangle's top edge, and that point
				// is what the chaining step receives.
				List<Point> points = groups[i].Select(link => FrameLinkGroups.GetCenterPoint(link.position)).ToList();
				result.Add(points);
			}
			return result;
		}

		private static List<DateTime> extractTimesFromLinks(List<List<FramePartLink>> groups)
		{
			// Uses the first link's time; GroupByKey never produces an empty group, and all links
			// of a frame share that timestamp.
			return groups.Select(group => group[0].timestmp).ToList();
		}
	}

	public static class FrameLinkGroups
	{
		public static Point GetCenterPoint(Rect rect)
		{
			// Adds half the top-edge vector to the top-left corner, so a rect at (10,20) of width
			// 40 gives (30,20); the height is not used.
			return rect.TopLeft + 0.5 * (rect.TopRight - rect.TopLeft);
		}

		/// <summary>
		/// Groups appear in the order their keys first occur, and items keep their input order
		/// within a group. Keys are found with List.IndexOf, so equality is the key type's default
		/// and the cost grows with the number of distinct keys. Null input gives null.
		/// </summary>
		private static List<List<ArrayItemType>> GroupByKey<ArrayItemType, IndexType>(List<ArrayItemType> items, ObjectConverter<ArrayItemType, IndexType> keySelector)
		{
			if (items == null)
				return null;
			List<List<ArrayItemType>> result = new List<List<ArrayItemType>>();
			List<IndexType> keys = new List<IndexType>();
			for (int count = items.Count, i = 0; i < count; i++)
			{
				IndexType key = keySelector(items[i]);
				int keyIndex = keys.IndexOf(key);
				if (keyIndex >= 0)
				{
					result[keyIndex].Add(items[i]);
				}
				else
				{
					List<ArrayItemType> group = new List<ArrayItemType>();
					group.Add(items[i]);
					result.Add(group);
					keys.Add(key);
				}
			}
			return result;
		}

		public static List<List<FramePartLink>> GroupBySource(List<FramePartLink> links)
		{
			return GroupByKey<FramePartLink, Guid>(links, link => link.srcid);
		}

		public static List<List<FramePartLink>> GroupByTime(List<FramePartLink> links)
		{
			return GroupByKey<FramePartLink, DateTime>(links, link => link.timestmp);
		}

		private static void ApplyToGroup<TItem, TValue>(List<TItem> items, TValue value, ValueSetter<TItem, TValue> setter)
		{
			if (items == null || items.Count == 0)
				return;
			for (int count = items.Count, i = 0; i < count; i++)
				setter(items[i], value);
		}

		/// <summary>
		/// Both null is a no-op, while exactly one null or a count mismatch throws
		/// ArgumentException; otherwise values[i] is set on every item of groups[i], skipping null
		/// or empty groups.
		/// </summary>
		public static void ApplyToGroups<TItem, TValue>(List<List<TItem>> groups, List<TValue> values, ValueSetter<TItem, TValue> setter)
		{
			if (groups == null && values == null)
				return;
			if (groups == null || values == null)
				throw new ArgumentException("Groups do not correspond to the properties");
			int count = groups.Count;
			if (count != values.Count)
				throw new ArgumentException("The number of groups do not correspond to the number of properties");
			for (int i = 0; i < count; i++)
				ApplyToGroup<TItem, TValue>(groups[i], values[i], setter);
		}

		/// <summary>
		/// Greedy suppression: each link scores its own weight plus, for every other link, the
		/// overlap area times that link's weight over the larger of the two areas. Links are then
		/// taken from the highest score down, and each taken link removes every lower-scored link
		/// whose overlap reaches overlapThreshold times the smaller area.
		/// </summary>
		public static List<FramePartLink> SelectNonOverlapping(List<FramePartLink> primaryLinks, List<FramePartLink> secondaryLinks, double overlapThreshold)
		{
			List<FramePartLink> allLinks = new List<FramePartLink>(primaryLinks);
			allLinks.AddRange(secondaryLinks);
			int count = allLinks.Count;

			List<FramePartLink> result = new List<FramePartLink>();
			double[] weights = new double[count];
			double[] scores = new double[count];
			Rect[] rects = new Rect[count];
			for (int i = 0; i < count; ++i)
			{
				// Primary links weigh 1.0 and secondary links 0.1, so overlapping a primary link
				// raises a score ten times as much as overlapping a secondary one.
				if (i < primaryLinks.Count)
					weights[i] = 1.0;
				else
					weights[i] = 0.1;
				FramePartLink link = allLinks[i];
				rects[i] = link.position;
			}
			double[,] overlaps = new double[count, count];
			for (int j = 0; j < count; ++j)
			{
				scores[j] = weights[j];
				Rect current = rects[j];
				for (int k = j - 1; k >= 0; k--)
				{
					Rect other = rects[k];
					double overlap = GetArea(Rect.Intersect(current, other));
					// Only pairs below the diagonal are computed and then mirrored; a rect's
					// overlap with itself stays 0 and does not count toward its score.
					overlaps[k, j] = overlaps[j, k] = overlap;
					double maxArea = Math.Max(GetArea(current), GetArea(other));
					// Example: two primary rects of area 100 and 50 sharing 25 each score 1 +
					// 25/100 = 1.25.
					scores[j] += overlap * weights[k] / maxArea;
					scores[k] += overlap * weights[j] / maxArea;
				}
			}
			int[] order = GetSortedIndices(scores);
			// order is ascending by score, so walking it backwards visits the highest score first;
			// -1 marks a suppressed entry.
			for (int i = count - 1; i >= 0; i--)
			{
				int selectedIndex = order[i];
				if (selectedIndex >= 0)
				{
					result.Add(allLinks[selectedIndex]);
					for (int j = i - 1; j >= 0; j--)
					{
						int otherIndex = order[j];
						if (otherIndex >= 0)
						{
							double minArea = Math.Min(GetArea(rects[otherIndex]), GetArea(rects[selectedIndex]));
							// With the example above and a threshold of 0.5, the limit is 50 × 0.5
							// = 25, so the overlap of 25 suppresses the lower-ranked rect.
							if (overlaps[selectedIndex, otherIndex] >= minArea * overlapThreshold)
								order[j] = -1;
						}
					}
				}
			}
			return result;
		}

		private static double GetArea(Rect rect)
		{
			double area = 0.0;
			// Rect.Intersect returns Rect.Empty for disjoint rects, whose width and height are not
			// finite, so empty rects are mapped to zero area here.
			if (!rect.IsEmpty)
				area = rect.Width * rect.Height;
			return area;
		}

		private static int[] GetSortedIndices(double[] values)
		{
			int[] indices = new int[values.Length];
			for (int i = 0; i < indices.Length; ++i)
				indices[i] = i;
			// Array.Sort with a key array sorts values in place and reorders indices to match, so
			// the caller's score array ends up sorted as well.
			Array.Sort(values, indices);
			return indices;
		}
	}
}

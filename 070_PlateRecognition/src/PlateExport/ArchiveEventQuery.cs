/*
 * Builds archive event filters and pages archive special events through them. BuildQueryBatches
 * turns a list of values into filters of at most 20 equality comparisons on column 1 each, which
 * is the shape FetchAllArchiveEvents takes. FetchAllArchiveEvents queries every filter in rounds
 * of up to 1000 events, moving each filter's start time forward on its own until a whole round
 * returns nothing.
 */
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Markers;
using System;
using System.Linq;
using System.Collections.Generic;

namespace PlateExport
{
	public static class ArchiveEventQuery
	{
		/// <summary>
		/// Returns all events from every filter between from and to, in round order and, within a
		/// round, in filter order, so the result is not sorted by time overall.
		/// </summary>
		public static List<IArchiveEvent> FetchAllArchiveEvents(ArchiveQueryClient client, Gardalor.SelectedItemsStrict<Guid> channels, Guid sourceId, List<RawQueryOptions> queryOptions, DateTime from, DateTime to)
		{
			List<IArchiveEvent> events = new List<IArchiveEvent>();
			bool found;
			// Each filter starts at from, and starts stays indexed in step with queryOptions.
			DateTime[] starts = queryOptions.Select(o => from).ToArray();
			do
			{
				List<IArchiveEvent> batch = new List<IArchiveEvent>(1000 * queryOptions.Count);
				int index = 0;
				foreach (RawQueryOptions options in queryOptions)
				{
					var findSpecialEventsResult = client.FindSpecialEvents(new ArchiveEventRequest(channels, sourceId, Gardalor.SelectedItems<EventCategories>.CreateAll(), starts[index], to, true, 0, 1000, null, options, true, null));
					if (findSpecialEventsResult?.Events != null)
					{
						batch.AddRange(findSpecialEventsResult.Events);
						// The next page of this filter starts 1 ms after its last event, so that event is
						// not fetched again. Events sharing its timestamp that did not fit in the page
						// are skipped.
						if (findSpecialEventsResult.Events.Length > 0)
						{
							starts[index] = findSpecialEventsResult.Events.Last().RawEvent.EventTime + TimeSpan.FromMilliseconds(1.0);
						}
					}
					index++;
				}
				// The loop ends only when every filter comes back empty in the same round, so a
				// filter with no events left is still queried each round until the others run out.
				found = batch.Count > 0;
				if (found)
				{
					events.AddRange(batch);
				}
			}
			while (found);
			return events;
		}

		/// <summary>
		/// Appends one filter per 20 values to result without clearing it, so earlier entries in
		/// result are kept.
		/// </summary>
		public static void BuildQueryBatches(List<string> values, List<RawQueryOptions> result)
		{
			List<int> columns = new List<int>();
			List<ArchiveDbDataComparisonTypes> comparisons = new List<ArchiveDbDataComparisonTypes>();
			for (int i = 0; i < values.Count; i++)
			{
				columns.Add(1);
				comparisons.Add(ArchiveDbDataComparisonTypes.Equal);
			}
			// An empty values list gets the single value "-1" added to the caller's list, so
			// exactly one filter is still produced.
			if (!values.Any())
			{
				columns.Add(1);
				comparisons.Add(ArchiveDbDataComparisonTypes.Equal);
				values.Add("-1");
			}
			// Ceiling division by 20: for 45 values, (45 + 19) / 20 = 3 filters holding 20, 20 and
			// 5 comparisons.
			int roundedUp = values.Count + 20 - 1;
			
			int batchCount = roundedUp / 20;
			for (int j = 0; j < batchCount; j++)
			{
				RawQueryOptions rawQueryOptions = new RawQueryOptions();
				List<int> batchColumns = new List<int>();
				List<ArchiveDbDataComparisonTypes> batchComparisons = new List<ArchiveDbDataComparisonTypes>();
				List<object> batchValues = new List<object>();
				for (int k = j * 20; k < (j + 1) * 20; k++)
				{
					if (k < values.Count)
					{
						batchColumns.Add(columns[k]);
						batchComparisons.Add(comparisons[k]);
						batchValues.Add(values[k]);
					}
				}
				rawQueryOptions.AddComparison(batchColumns, batchComparisons, batchValues);
				result.Add(rawQueryOptions);
			}
		}
	}
}

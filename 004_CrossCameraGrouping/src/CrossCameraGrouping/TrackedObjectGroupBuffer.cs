/*
 * Buffers the cross-camera result items that carry links until the search is over. It then groups
 * their links and passes them downstream as a single batch. AddTrackedObject collects items and
 * records the end of the search. EnqueueNext runs the grouping pipeline once: sort by time, build
 * groups with LinkGrouper, number the members, refine each group to its representative, and stamp
 * GroupId. It then enqueues the surviving items followed by a termination item. Every path through
 * EnqueueNext ends with that termination item and returns -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Archiving;
using Timing;

namespace CrossCameraGrouping
{
	/// <summary>
	/// Группирует объекты, полученные от разных камер, и выбирает представителя каждой группы
	/// </summary>
	internal class TrackedObjectGroupBuffer : BufferHelper<FrameQueueItem>, IDisposable
	{
		private const int NeedCountOfForepartForPreproccessing = 10;

		private List<FrameQueueItem> forepart;       	// данные, которые будут сгруппированы, пришли в этом запросе
		public bool SearchFinished { get; private set; }		// последний кадр в запросе уже прошел

		public TrackedObjectGroupBuffer() : base(Guid.Empty, NeedCountOfForepartForPreproccessing, 8192)
		{
			forepart = new List<FrameQueueItem>();
		}

		public void AddTrackedObject(FrameQueueItem data)
		{
			// Once set, the finished flag is never cleared.
			if (data.SearchStatus.SearchFinished)
			{
				SearchFinished = true;
			}

			// Items without a link are not buffered; only their finish status is used.
			if (data.Link != null)
			{
				forepart.Add(data);
			}
		}

		protected override int EnqueueNext()
		{
			try
			{
				if (Terminated)
				{
					enqueueTerminated();
					return -1;
				}

				// When grouping fails or finds nothing, only the termination item is sent
				// downstream.
				if (GroupPendingObjects() && forepart != null)
				{
					int count = forepart.Count;
					for (int i = 0; i < count; i++)
					{
						dataQueue.Enqueue(forepart[i]);
					}
				}

				enqueueTerminated(); // всегда последний, смысл - передать в следующую очередь признак окончания поиска
				return -1;
			}
			catch (Exception exc)
			{
				// The termination item is still sent on error, so the downstream queue learns that
				// the search has ended.
				enqueueTerminated();
				InteractiveSearchLogging.GetLogger()?.LogException(exc, "Error with a grouping of intercamer tracking objects");
				return -1;
			}
		}

		private void enqueueTerminated()
		{
			dataQueue.Enqueue(new FrameQueueItem(null, DateTime.UtcNow, true));
		}


		protected virtual bool GroupPendingObjects()
		{
			if (forepart == null || forepart.Count == 0)
			{
				return false;
			}

			List<FramePartLink> input = forepart.Select(x => x.Link).ToList();
			// Links are sorted by time before grouping, so LinkGrouper sees them in chronological
			// order.
			input.Sort((FramePartLink x, FramePartLink y) => { return x.time.CompareTo(y.time); });

			// Построить группы
			LinkGrouper pgf = new LinkGrouper();
			List<List<FramePartLink>> groups;
			if (!pgf.TryGroupObjects(input, out groups))
			{
				return false;
			}

			// Duplicates are counted before refinement. A warning is logged here, and the later
			// warning is suppressed so that the same problem is not logged twice.
			bool needFindCountError = (LinkGrouper.CountDuplicateObjects(groups) > 0);
			if (needFindCountError)
			{
				InteractiveSearchLogging.GetLogger()?.LogWarning("Error grouping objects");
			}
			// Members are numbered before RefineGroups. The numbers and counts therefore describe
			// the groups as first built.
			nameOfGroupToFrameParts(groups); // пронумеровать

			// Выбрать представителя
			if (!pgf.RefineGroups(ref groups))
			{
				return false;
			}

			if (!needFindCountError && LinkGrouper.CountDuplicateObjects(groups) > 0)
			{
				InteractiveSearchLogging.GetLogger()?.LogWarning("Error in choosing representative objects");
			}
			replaceAllIdByRepresenterId(groups);

			forepart = extractValidFramePart(groups);
			return true;
		}

		/// <summary>
		/// Пронумеровать элементы групп
		/// </summary>
		private static void nameOfGroupToFrameParts(IReadOnlyList<List<FramePartLink>> groups)
		{
			int count = groups.Count;
			for (int i = 0; i < count; i++)
			{
				if (groups[i] != null)
				{
					// For example, a group of three links gets count 3 and numbers 1, 2 and 3 in
					// list order.
					int groupCount = groups[i].Count;
					for (int j = 0; j < groupCount; j++)
					{
						groups[i][j].GroupMemberCount = groupCount;
						groups[i][j].GroupMemberNumber = j + 1; // нумерация с 1ой 
					}
				}
			}
		}

		/// <summary>
		/// Каждому элементу группы присвоить Id первого элемента (представителя группы)
		/// </summary>
		private static void replaceAllIdByRepresenterId(List<List<FramePartLink>> groups)
		{
			int groupsCount = groups.Count;
			List<Guid> ids = new List<Guid>(groupsCount);
			for (int i = 0; i < groupsCount; i++)
			{
				List<FramePartLink> group = groups[i];
				// Empty groups add no id. The id list is built from the first link of each
				// non-empty group and is then applied to the groups.
				if (group.Count > 0)
				{
					ids.Add(group[0].id);
				}
			}

			FrameLinkGroups.ApplyToGroups(groups, ids, (x, y) => { x.GroupId = y; });
		}

		/// <summary>
		/// The result is ordered by group, and within each group by the order in forepart. An item
		/// whose link is in no group is dropped, and an item whose link is in two groups appears
		/// twice.
		/// </summary>
		private List<FrameQueueItem> extractValidFramePart(List<List<FramePartLink>> groups)
		{
			if (groups == null)
			{
				return null;
			}

			// When forepart is null the result is null. GroupPendingObjects assigns that result
			// back to forepart.
			if (forepart == null)
			{
				return null;
			}

			List<FrameQueueItem> result = new List<FrameQueueItem>();

			int count = groups.Count;
			for (int i = 0; i < count; i++)
			{
				List<FramePartLink> group = groups[i];
				if (group == null || group.Count <= 0)
				{
					continue;
				}
				
				// Matching relies on List.Contains, that is, on how FramePartLink implements
				// equality.
				Func<FrameQueueItem, bool> isInGroupFrame = x => group.Contains(x.Link);
				// Из всей форпарт вытягиваем только те которые принадлежат этой группе
				List<FrameQueueItem> interGroupParts = forepart.Where(isInGroupFrame).ToList();
				result.AddRange(interGroupParts);
			}

			return result;
		}

		public void Dispose()
		{
			// Disposing releases only the output queue of the base class; the buffered items are
			// left in place.
			dataQueue.Dispose();
		}
	}
}

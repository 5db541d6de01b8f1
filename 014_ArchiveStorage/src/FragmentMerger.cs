/*
 * Appends a time fragment to a list, merging it with the last entry when the gap between them is
 * under maxTimeInterval seconds.
 */
namespace ArchiveStorage
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using ArchiveStorage;

	using Gardalor.NewArchive;

	//////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////

	internal class FragmentMerger
	{
		public static void AddFragment(List<RecordFragment> fragments,
			RecordFragment fragment, double maxTimeInterval)
		{
			var nFragment = new RecordFragment(
				fragment.FromTimeUtc,
				fragment.ToTimeUtc,
				fragment.FragmentType);

			// Объединение двух промежутков в один

			if (fragments.Count > 0)
			{
				var last = fragments.Last();

				// The gap is taken as an absolute value, so overlaps merge too. Last 10:00–10:05
				// and new 10:05:02–10:10 with a 5-second limit give 2 < 5, which merges into
				// 10:00–10:10. The merged fragment keeps the new fragment's type.
				if (Math.Abs((last.ToTimeUtc -
							 fragment.FromTimeUtc)
					.TotalSeconds) <
					maxTimeInterval)
				{
					fragments.RemoveAt(fragments.Count - 1);

					nFragment = new RecordFragment(
						last.FromTimeUtc,
						nFragment.ToTimeUtc,
						nFragment.FragmentType);
				}
			}

			fragments.Add(nFragment);
		}
	}
	}

/*
 * Turns the motion objects found in one frame into frame-part links and then keeps only those
 * links whose vertical extent, scaled by the frame's scale, is accepted by PositionCutter.
 * BuildFrameLinks is the entry point: it wraps the building and filtering, and it returns null
 * instead of throwing when either step fails. The settings given to the constructor are shared by
 * every call and feed a new FramePartUniter on each filtering pass. When those settings are null,
 * the links come back unfiltered.
 */
using System;
using System.Collections.Generic;
using Gardalor.Analysis;
using Gardalor.Archiving;
using ArchiveAccess;
using GroupingUtilities;

namespace CrossCameraGrouping
{
	public class FramePartProcessor
	{
		private readonly BasePerspectiveInitialiseSettings BasePerspectiveInitialiseSettings;

		public FramePartProcessor(BasePerspectiveInitialiseSettings basePerspectiveInitialiseSettings)
		{
			BasePerspectiveInitialiseSettings = basePerspectiveInitialiseSettings;
		}

		public List<FramePartLink> BuildFrameLinks(Guid reqId, BasePerspectiveFrame image, IReadOnlyList<IMotionObjectDescription> motionObjects)
		{
			List<FramePartLink> result = null;
			try
			{
				result = repeatedPenetrationFrame(reqId, image, motionObjects);
			}
			catch (Exception exc)
			{
				// After logging, the method returns the null it started with, so callers must
				// handle null as well as an empty list.
				InteractiveSearchLogging.GetLogger()?.LogError("Error repeatedly reinpenetion frame" + exc);
			}
			return result;
		}

		private List<FramePartLink> repeatedPenetrationFrame(Guid reqId, BasePerspectiveFrame image, IReadOnlyList<IMotionObjectDescription> motionObjects)
		{
			List<FramePartLink> result = new List<FramePartLink>();
			// Links are appended to the fresh list for the frame's own time, so each call starts
			// from an empty result.
			FramePartLinkBuilder.AddFramePartLinks(reqId, image.GetTime(), result, motionObjects);

			cutPositions(ref result, image);

			return result;
		}

		/// <summary>
		/// The list is passed by ref so that the filtered list can replace the caller's reference;
		/// the original list object itself is not altered.
		/// </summary>
		private void cutPositions(ref List<FramePartLink> links, BasePerspectiveFrame image)
		{
			// если ничего не найдено то и резать ничего не надо
			if (links == null || links.Count == 0 || image == null)
			{
				return;
			}

			// если что-то не инициализировано то тоже выйти
			if (BasePerspectiveInitialiseSettings == null)
			{
				return;
			}

			List<FramePartLink> tmp = new List<FramePartLink>();

			FramePartUniter frameUniter = new FramePartUniter(BasePerspectiveInitialiseSettings);
			foreach (FramePartLink l in links)
			{
				// Position values are scaled into the frame's scale and then rounded. For example,
				// Top 12.5 with scale 2 gives y = 25. Math.Round rounds halves to even, so 12.5
				// becomes 12.
				int y = (int)Math.Round(l.PositionF.Top * image.GetScale());
				int h = (int)Math.Round(l.PositionF.Height * image.GetScale());

				// The ratios 0.9 and 1.8 are fixed arguments, and the same scale is passed again
				// alongside the already scaled y and h.
				if (PositionCutter.CutPositionY(y, h, 0.9,
					image.GetScale(), frameUniter, 1.8))
				{
					// если после резки фрагмент остался то оставляем его
					tmp.Add(l);
				}
			}

			links = tmp;
		}
	}
}

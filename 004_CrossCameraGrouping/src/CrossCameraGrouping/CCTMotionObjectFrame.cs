/*
 * Wraps a FramePartWithReqId so the timing layer can use it. FramePartMotionObject answers
 * Timing.IFrame queries straight from the wrapped part's link, and ExtractFramePart recovers the
 * part from an IFrame again. MotionObjectInfo computes its index, color distance and group label
 * once, in its constructor, from the same kind of part.
 */
using System;
using System.Windows;

using Gardalor;
using Gardalor.Analysis;
using Gardalor.Archiving;

namespace CrossCameraGrouping
{
	internal class FramePartMotionObject : Timing.IFrame
	{
		private readonly FramePartWithReqId framePart;

		public Guid LinkId => framePart.Link.id;

		public Guid GetSourceId()
		{
			return framePart.Link.srcid;
		}

		public DateTime GetTimestamp()
		{
			return framePart.Link.timestmp;
		}

		public Timing.MotionObjectFrame GetMotionObjectFrame()
		{
			return framePart.MotionObjectFrame;
		}

		public Rect GetPosition()
		{
			return framePart.Link.position;
		}

		public FramePartLink GetLink()
		{
			return framePart.Link;
		}

		public FramePartWithReqId GetFramePart()
		{
			return framePart;
		}

		internal FramePartMotionObject(FramePartWithReqId framePart)
		{
			this.framePart = framePart;
		}

		/// <summary>
		/// Only FramePartMotionObject instances are accepted; any other IFrame implementation
		/// raises GardalorException rather than returning null.
		/// </summary>
		internal static FramePartWithReqId ExtractFramePart(Timing.IFrame frame)
		{
			if (!(frame is FramePartMotionObject motionObject))
				throw new GardalorException("invalid type of motion object for cross camera tracking function");
			return motionObject.GetFramePart();
		}
	}

	internal class MotionObjectInfo : Timing.IFrameSource
	{
		private readonly MotionObjectIndex motionObjectIndex;
		private readonly double distance;
		private readonly string groupLabel;

		public MotionObjectIndex GetMotionObjectIndex()
		{
			return motionObjectIndex;
		}

		public double GetDistance()
		{
			return distance;
		}

		public string GetGroupLabel()
		{
			return groupLabel;
		}

		internal MotionObjectInfo(FramePartWithReqId framePart)
		{
			motionObjectIndex = Timing.MotionObjectIndexer.WUj0NMvqJe().eZwH2ugZyo(framePart.Link.index);
			distance = framePart.Link.ColorDistance;
			// Ungrouped links get an empty label; otherwise member 2 of 3 yields "2/3: " plus the
			// group id, a line break, then the link's own id.
			if (framePart.Link.GroupId == Guid.Empty)
				groupLabel = string.Empty;
			else
				groupLabel = string.Concat(framePart.Link.GroupMemberNumber, "/", framePart.Link.GroupMemberCount, ": ", framePart.Link.GroupId, Environment.NewLine, framePart.Link.id);
		}
	}
}

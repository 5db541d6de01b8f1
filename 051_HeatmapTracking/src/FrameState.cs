/*
 * Holds a counting gate's two end points, a frame size, direction and mirroring flags and a
 * sensitivity level, each with a getter and setter. Setting either point or the frame size
 * recomputes a cached limit from the gate length measured against the smaller frame side. Two
 * equality methods compare every setting except that limit.
 */
using System;
using System.Linq;
using System.Windows;
using PeopleCounting.Server.OpticalFlow.Logic;

namespace HeatmapTracking
{
	/// <summary>
	/// Container for display/analysis settings for optical flow counter.
	/// Allows initializing counter without access to settings interface (UI)
	/// </summary>
	public class FrameState : IEquatable<FrameState>
	{
		/// <summary>
		/// ComputeLimit reads this and secondPoint together with frameSize.
		/// </summary>
		protected Point firstPoint;
		protected Point secondPoint;
		/// <summary>
		/// Stored as given; GetFrameSize returns an inflated copy instead.
		/// </summary>
		protected Size  frameSize;
		protected bool  isForward;
		protected bool  isMirrored;
		protected Gardalor.Analysis.TrackerNS.OpticalFlowSensitivity sensitivity;
		/// <summary>
		/// The constructor and the setters of both points and of frameSize keep this in step; the
		/// other setters leave it untouched.
		/// </summary>
		protected int cachedLimit;
		public Point GetFirstPoint()
		{
			return firstPoint;
		}

		public void SetFirstPoint(Point p)
		{
			firstPoint = p;
			cachedLimit = ComputeLimit(100);
		}

		public Point GetSecondPoint()
		{
			return secondPoint;
		}

		public void SetSecondPoint(Point p)
		{
			secondPoint = p;
			cachedLimit = ComputeLimit(100);
		}

		public Size GetFrameSize()
		{
			// Returns the inflated size rather than the stored one, so a size that is set and read
			// back differs: 100 by 100 comes back as about 115.02 by 115.03.
			return SensitivityMapper.InflateSize(frameSize);
		}

		public void SetFrameSize(Size p)
		{
			frameSize = p;
			cachedLimit = ComputeLimit(100);
		}

		public bool GetForward()
		{
			return isForward;
		}

		public void SetForward(bool p)
		{
			isForward = p;
		}

		public bool GetMirrored()
		{
			return isMirrored;
		}

		public void SetMirrored(bool p)
		{
			isMirrored = p;
		}

		public Gardalor.Analysis.TrackerNS.OpticalFlowSensitivity GetSensitivity()
		{
			return sensitivity;
		}

		public void SetSensitivity(Gardalor.Analysis.TrackerNS.OpticalFlowSensitivity p)
		{
			sensitivity = p;
		}

		public int GetCachedLimit()
		{
			return cachedLimit;
		}

		int ComputeLimit(int p)
		{
			var gateMin = GeometryHelpers.MeasureSize(frameSize, MeasureType.Min);
			var gateLen = GeometryHelpers.Distance(firstPoint, secondPoint);
			// Gate length in units of the smaller frame side, times 8, truncated toward zero.
			int val = (int)(8 * gateLen / gateMin); // belt height is 8 pixels by default
			// Clamps the value into [p/3, p], where p/3 uses integer division, so p=100 gives a
			// range of 33 to 100. A 200 by 100 frame with a gate 50 long gives a val of 4, and the
			// result is 33.
			return Math.Max(p / 3, Math.Min(p, val));
		}
		public FrameState(Point rodLeftPos, Point rodRightPos, Size rodSize, bool direction, bool lineCrossingType, Gardalor.Analysis.TrackerNS.OpticalFlowSensitivity OpticalFlowSensitivity)
		{
			firstPoint = rodLeftPos;
			secondPoint = rodRightPos;
			frameSize = rodSize;
			isForward = direction;
			isMirrored = lineCrossingType;
			// Must come after the two points and frameSize are assigned, because ComputeLimit
			// reads them; it does not use sensitivity, so that assignment can follow.
			cachedLimit = ComputeLimit(100);
			sensitivity = OpticalFlowSensitivity;
		}

		/// <summary>
		/// An explicit interface implementation, reachable only through an
		/// IEquatable&lt;FrameState&gt; reference; object.Equals is not overridden. Frame sizes are
		/// compared after inflation, and the cached limit is not compared.
		/// </summary>
		bool IEquatable<FrameState>.Equals(FrameState p)
		{
			if (p == null)
				return false;
			if (GetFirstPoint() != p.GetFirstPoint())
				return false;
			if (GetSecondPoint() != p.GetSecondPoint())
				return false;
			if (GetForward() != p.GetForward())
				return false;
			if (GetFrameSize() != p.GetFrameSize())
				return false;
			if (GetMirrored() != p.GetMirrored())
				return false;
			if (GetSensitivity() != p.GetSensitivity())
				return false;
			return true;
		}

		/// <summary>
		/// A public check that runs the same comparisons, in the same order, as the interface
		/// method.
		/// </summary>
		public bool IsEqualTo(FrameState p)
		{
			if (p == null)
				return false;
			if (GetFirstPoint() != p.GetFirstPoint())
				return false;
			if (GetSecondPoint() != p.GetSecondPoint())
				return false;
			if (GetForward() != p.GetForward())
				return false;
			if (GetFrameSize() != p.GetFrameSize())
				return false;
			if (GetMirrored() != p.GetMirrored())
				return false;
			if (GetSensitivity() != p.GetSensitivity())
				return false;
			return true;
		}
	}
}

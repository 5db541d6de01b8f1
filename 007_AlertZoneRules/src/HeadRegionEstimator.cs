/*
 * Estimates a head box in frame pixels from body keypoints. It averages the keypoints to a centre
 * inside the person rectangle and takes half the largest of five keypoint distances as a scale. It
 * then extends the box around the centre by multiples of that scale, clamped to the frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace AlertZoneRules
{
	internal sealed class HeadRegionEstimator
	{

		private readonly float _betweenEyesShare;

		public HeadRegionEstimator()
		{
			_betweenEyesShare = 0.3f;
		}

		private double

			CalcDist(Keypoint point1, Keypoint point2, int widthScale,
			int heightScale)
		{
			// Positions are normalized to the person rectangle, so each axis is scaled by its
			// pixel size before the Euclidean distance is taken.
			return Math.Sqrt(widthScale * widthScale * (point1.Position().X - point2.Position().X) *
			                 (point1.Position().X - point2.Position().X) +
			                 heightScale * heightScale * (point1.Position().Y - point2.Position().Y) *
			                 (point1.Position().Y - point2.Position().Y));
		}

		public HeadCandidate EstimateHeadRegion(HeadInfo body, Rectangle personRect, VideoFrame frame)
		{
			float xAvg = body.Points().Sum(av => av.Position().X) / body.Points().Length;
			float yAvg = body.Points().Sum(ax => ax.Position().Y) / body.Points().Length;

			int width = personRect.Width;
			int height = personRect.Height;

			int xPose = (int) (xAvg * width) + personRect.X;
			int yPose = (int) (yAvg * height) + personRect.Y;

			double headDist = CalcDist(body.Nose(), body.Neck(), width, height);
			double neckShoulderDistLeft = 0.5 * CalcDist(body.Nose(), body.RightEar(), width, height);
			double neckShoulderDistRight = 0.5 * CalcDist(body.Neck(), body.LeftEar(), width, height);
			double neckHipDistLeft = CalcDist(body.Neck(), body.LeftHip(), width, height);
			double neckHipDistRight = CalcDist(body.Neck(), body.RightHip(), width, height);
			var distances = new List<double>() {headDist, neckShoulderDistLeft, neckShoulderDistRight, neckHipDistLeft, neckHipDistRight};
			double distance = 0.5 * distances.Max();

			// Example: a centre of (250, 300) and a largest distance of 40 give a scale of 20, so
			// the box spans x 226 to 274 and y 272 to 324, reaching further upward.
			int leftDist = (int) (xPose - 1.2 * distance);
			int rightDist = (int) (xPose + 1.2 * distance);
			int upDist = (int) (yPose - 1.4 * distance);
			int downDist = (int) (yPose + 1.2 * distance);

			// Only the outer edges are clamped, to keep the box inside the frame.
			leftDist = Math.Max(0, leftDist);
			upDist = Math.Max(0, upDist);
			rightDist = Math.Min(frame.Width(), rightDist);
			downDist = Math.Min(frame.Height(), downDist);

			var headRect = new Rectangle(leftDist, upDist, rightDist - leftDist, downDist - upDist);
			return new HeadCandidate(FrameCropper.Crop(frame, headRect), headRect);
		}
	}
}

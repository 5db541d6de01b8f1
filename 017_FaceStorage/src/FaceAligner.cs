/*
 * Scores how well a face fits a shape model. Landmarks are turned into a face region, which is
 * scaled to the image's pixel size and passed with the image buffer to a FaceTracker. That tracker
 * is initialized once per instance with default options and freed by Dispose.
 */
namespace FaceStorage
{
	using System;
	using FaceTracking;

	public sealed class FaceAligner: System.IDisposable
	{
		readonly FaceTracker _tracker;

		public FaceAligner()
		{
			_tracker = new FaceTracker();
			_tracker.Initialize(default(TrackerOptions));
		}

		public void Dispose()
		{
			_tracker.Dispose();
		}

		public float Score(ArchiveQueries.FaceTemplate image, Diagnostics2.FaceLandmarks landmarks)
		{
			var region = GetFaceRegion(landmarks);

			// The region is multiplied by the image dimensions, so landmarks are expected as
			// fractions of the image; e.g. center X 0.5 on a 640-wide image gives 320, with the
			// short cast truncating.
			var center = new ShortPoint
			{
				X = (short)(region.Item1.X * image.GetWidth()),
				Y = (short)(region.Item1.Y * image.GetHeight())
			};

			var size = new ShortSize
			{
				Width = (short)(region.Item2.Width * image.GetWidth()), Height = (short)(region.Item2.Height * image.GetHeight())
			};

			using (var context = new ImageContext(image.GetPointer(), image.GetWidth(), image.GetHeight(),
				image.GetStride(), 0))
			{
				using (var predictor = new ShapePredictor(context, center, size))
				{
					var result = (ShapeResult)_tracker.Process(predictor);
					var score = result.GetScore();
					return score;
				}
			}
		}

		/// <summary>
		/// Builds a box spanning from the higher eye to the lower mouth corner, in the landmarks'
		/// own units.
		/// </summary>
		static System.Tuple<FloatPoint, FloatSize> GetFaceRegion(
			Diagnostics2.FaceLandmarks landmarks)
		{
			var eyeDistance = Math.Abs(landmarks.RightEye.X - landmarks.LeftEye.X);
			var mouthWidth = Math.Abs(landmarks.LeftMouthEdge.X - landmarks.RightMouthEdge.X);
			var averageWidth = (eyeDistance + mouthWidth) / 2d;

			var top = Math.Min(landmarks.RightEye.Y, landmarks.LeftEye.Y);
			var bottom = Math.Max(landmarks.LeftMouthEdge.Y, landmarks.RightMouthEdge.Y);
			var eyeCenterX = (landmarks.LeftEye.X + landmarks.RightEye.X) / 2d;
			// The horizontal center averages the mouth midpoint with the eye midpoint; e.g. eyes
			// centered at 0.4 and mouth at 0.5 give 0.45.
			var centerX = ((landmarks.LeftMouthEdge.X + landmarks.RightMouthEdge.X) / 2d + eyeCenterX) / 2d;

			var centerY = (bottom + top) / 2d;

			// Width derives from the horizontal spread and height from the vertical span, e.g.
			// widths 0.2 and 0.16 give width 0.198; span 0.1 gives height 0.13.
			var width = averageWidth * 11d / 10d;
			var height = (bottom - top) * 13d / 10d;

			var center = new FloatPoint
			{
				X = (float)centerX,
				Y = (float)centerY
			};

			var size = new FloatSize
			{
				Height = (float)height,
				Width = (float)width
			};

			return new System.Tuple<FloatPoint, FloatSize>(center, size);
		}
	}
}

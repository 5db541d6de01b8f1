/*
 * Wraps one detected face with its id and score, precomputes its center, and keeps a separate
 * tracking id that starts as a fresh Guid and can be replaced later.
 */
namespace FaceStorage
{
	using System;
	using System.Windows;

	public class DetectedFace
	{
		public readonly FaceRecognition.Common.ProcessedIndex Face;
		public readonly Guid Id;
		public readonly Point Center;
		public readonly double Score;

		Guid _trackingId;

		public DetectedFace(Guid id, FaceRecognition.Common.ProcessedIndex face, double score)
		{
			Id = id;
			Face = face;
			Score = score;
			SetTrackingId(Guid.NewGuid());
			// The center is the midpoint of the face rectangle; e.g. Left 10 and Width 20 give X
			// 20.
			var centerX = face.FaceRect.Left + (face.FaceRect.Width / 2d);
			var centerY = face.FaceRect.Top + (face.FaceRect.Height / 2d);

			Center = new Point(centerX, centerY);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Guid GetTrackingId()
		{
			return _trackingId;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetTrackingId(Guid trackingId)
		{
			_trackingId = trackingId;
		}
	}
}

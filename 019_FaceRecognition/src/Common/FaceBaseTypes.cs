/*
 * Serializable value holders for face results: a compressed face index with a version byte, a
 * face's rectangle with landmarks and index bytes, and debug trajectory data. Every field is
 * readonly, so it is set once in a constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using FaceRecognition.Common.Internal;

namespace FaceRecognition.Common
{
    [Serializable]
    [MustHavePointer]
    public struct FaceCompressedIndex
    {
        public readonly byte[] Bytes;

        /// <summary>
        /// This field is marked optional. Data serialized without it deserializes with 0 here, not
        /// the constructor default of 1.
        /// </summary>
        [OptionalField]
        readonly byte _version;

        public FaceCompressedIndex(byte[] bytes, byte version = 1)
        {
            Bytes = bytes;
            _version = version;
        }

        /// <summary>
        /// True for any non-null array, including an empty one.
        /// </summary>
        public bool IsRecognizableFace => Bytes != null;

        public IndexVersion Version => (IndexVersion) _version;
    }

    [Serializable]
    [MustHavePointer]
    public sealed class FaceData
    {
        private readonly Rect _faceRect;
        private readonly FaceLandmarksData _landmarks;
		private readonly byte[] _index;

		public FaceData(Rect faceRect, FaceLandmarksData landmarks, byte[] index)
		{
			_faceRect = faceRect;
			_landmarks = landmarks;
		    _index = index;
		}

		public Rect FaceRect => _faceRect;
		public FaceLandmarksData Landmarks => _landmarks;
		public byte[] Index => _index;

		public static FaceData GetEmptyFaceData()
		{
			// Returns Rect.Empty with null landmarks and a null index; callers can detect it
			// through FaceRect.IsEmpty.
			return new FaceData(Rect.Empty, null, null);
		}
	}

	[Serializable]
	[MustHavePointer]
	public class FaceDebugData
	{
		private readonly List<Point> _trajectory;
		private readonly List<string> _trajectoryStatus;
		private readonly Guid _id;

		/// <summary>
		/// The lists are kept by reference, so later changes the caller makes to them show through
		/// the properties.
		/// </summary>
		public FaceDebugData(List<Point> trajectory, List<string> trajectoryStatus, Guid id)
		{
			_trajectory = trajectory;
			_trajectoryStatus = trajectoryStatus;

			_id = id;
		}

		public List<Point> Trajectory => _trajectory;

		public List<string> TrajectoryStatus => _trajectoryStatus;

		public Guid Id => _id;
	}
}

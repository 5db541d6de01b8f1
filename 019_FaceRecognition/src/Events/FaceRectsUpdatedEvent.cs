/*
 * Event carrying a list of face rectangles. The list is kept by reference, so later changes the
 * caller makes to it show through FaceRects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;

namespace FaceRecognition.Events
{
	[Serializable]
	[MustHavePointer]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("8B6BFBD0-8ACC-4F16-8F48-4236C161FCC6")]
	public class FaceRectsUpdatedEvent : RawEvent
	{
		private readonly List<Rect> _faceRects;

		public FaceRectsUpdatedEvent(List<Rect> faceRects)
		{
			_faceRects = faceRects;
		}

		public List<Rect> FaceRects => _faceRects;
	}
}

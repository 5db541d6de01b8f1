using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// One face found in a frame: its edges as fractions (0..1) of the frame, the face's id and the
	/// id of the object it belongs to (Guid.Empty when none), with an optional picture.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("658F77B0-48D6-5949-83C1-2AA56D4DD995")]
	[SerializationMarker]
	public class FaceDetectedEvent : RawEvent
	{
		[EventFieldSaveableOrScenariesUsable(0, false)]
		public Guid Id;

		[OptionalField]
		public Guid ObjectId;

		[EventFieldIsUsedInHttpApi("Left"), EventFieldSaveableOrScenariesUsable(1, false)]
		public double L;

		[EventFieldIsUsedInHttpApi("Top"), EventFieldSaveableOrScenariesUsable(2, false)]
		public double T;

		[EventFieldIsUsedInHttpApi("Right"), EventFieldSaveableOrScenariesUsable(3, false)]
		public double R;

		[EventFieldIsUsedInHttpApi("Bottom"), EventFieldSaveableOrScenariesUsable(4, false)]
		public double B;

		[OptionalField]
		public byte[] Data;

		public FaceDetectedEvent(DateTime time, byte[] data, Guid id, Guid objectId, double l, double t, double r, double b)
		{
			EventTime = time;
			Data = data;
			Id = id;
			ObjectId = objectId;
			L = l;
			T = t;
			R = r;
			B = b;
		}
	}
}

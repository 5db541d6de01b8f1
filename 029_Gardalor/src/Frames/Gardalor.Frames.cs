/*
 * Abstract base for raw frames: TimeStamp is serialized, while the buffer reference is marked
 * [NonSerialized] and left out.
 */
using System;

namespace Gardalor.Frames
{
	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public abstract class RawFrame
	{
		public Gardalor.Common.IPixelBuffer UndecodedRefData
		{
			get
			{
				return this._refData;
			}
			set
			{
				this._refData = value;
			}
		}

		protected RawFrame()
		{
		}

		public DateTime TimeStamp;

		[NonSerialized]
		private Gardalor.Common.IPixelBuffer _refData;
	}
}

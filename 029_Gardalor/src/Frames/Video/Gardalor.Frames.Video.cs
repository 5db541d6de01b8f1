using System;

namespace Gardalor.Frames.Video
{
	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawH264BFrame : RawH264Frame
	{
		public RawH264BFrame()
		{
		}

		public RawH264BFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	/// <summary>
	/// The constructor is protected, so only the I, P and B subclasses can be created.
	/// </summary>
	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public abstract class RawH264Frame : RawVideoFrame
	{
		protected RawH264Frame()
		{
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawH264IFrame : RawH264Frame
	{
		public RawH264IFrame()
		{
		}

		/// <summary>
		/// Leaves SpecInitData null, so code that reads it must allow for that.
		/// </summary>
		public RawH264IFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}

		/// <summary>
		/// Keeps the array reference without copying it, so later changes to the caller's array
		/// show through SpecInitData.
		/// </summary>
		public RawH264IFrame(Gardalor.Common.IPixelBuffer refBytes, byte[] specInitData)
		{
			base.UndecodedRefData = refBytes;
			this.SpecInitData = specInitData;
		}

		public byte[] SpecInitData;
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawH264PFrame : RawH264Frame
	{
		public RawH264PFrame()
		{
		}

		public RawH264PFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawHevcBFrame : RawHevcFrame
	{
		public RawHevcBFrame()
		{
		}

		public RawHevcBFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public abstract class RawHevcFrame : RawVideoFrame
	{
		protected RawHevcFrame()
		{
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawHevcIFrame : RawHevcFrame
	{
		public RawHevcIFrame()
		{
		}

		/// <summary>
		/// Unlike RawH264IFrame, this type has no buffer-only overload, so SpecInitData is passed
		/// whenever this constructor is used, though null is still accepted.
		/// </summary>
		public RawHevcIFrame(Gardalor.Common.IPixelBuffer refBytes, byte[] specInitData)
		{
			base.UndecodedRefData = refBytes;
			this.SpecInitData = specInitData;
		}

		public byte[] SpecInitData;
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawHevcPFrame : RawHevcFrame
	{
		public RawHevcPFrame()
		{
		}

		public RawHevcPFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawMJPEGFrame : RawVideoFrame
	{
		/// <summary>
		/// Nothing else in this class reads the flag; it stays false on RawMJPEGFrame instances
		/// unless it is set.
		/// </summary>
		public bool IsNMjpegFrame
		{
			get
			{
				return this._isNMjpegFrame;
			}
			set
			{
				this._isNMjpegFrame = value;
			}
		}

		public RawMJPEGFrame()
		{
		}

		public RawMJPEGFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}

		private bool _isNMjpegFrame;
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public abstract class RawMPEG4Frame : RawVideoFrame
	{
		protected RawMPEG4Frame()
		{
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawMPEG4IFrame : RawMPEG4Frame
	{
		public RawMPEG4IFrame()
		{
		}

		public RawMPEG4IFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}

		/// <summary>
		/// The array is kept by reference, and the one-argument overload leaves SpecInitData null.
		/// </summary>
		public RawMPEG4IFrame(Gardalor.Common.IPixelBuffer refBytes, byte[] specInitData)
		{
			base.UndecodedRefData = refBytes;
			this.SpecInitData = specInitData;
		}

		public byte[] SpecInitData;
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawMPEG4PFrame : RawMPEG4Frame
	{
		public RawMPEG4PFrame()
		{
		}

		public RawMPEG4PFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public abstract class RawMxPegFrame : RawVideoFrame
	{
		protected RawMxPegFrame()
		{
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawMxPegIFrame : RawMxPegFrame
	{
		public RawMxPegIFrame()
		{
		}

		public RawMxPegIFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawMxPegPFrame : RawMxPegFrame
	{
		public RawMxPegPFrame()
		{
		}

		public RawMxPegPFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawNMJPEGFrame : RawMJPEGFrame
	{
		/// <summary>
		/// The base RawMJPEGFrame constructor runs first and leaves the flag false, so this
		/// assignment is what makes IsNMjpegFrame true, including for the parameterless path.
		/// </summary>
		public RawNMJPEGFrame()
		{
			base.IsNMjpegFrame = true;
		}

		public RawNMJPEGFrame(Gardalor.Common.IPixelBuffer undecodedRefData)
		{
			base.IsNMjpegFrame = true;
			base.UndecodedRefData = undecodedRefData;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public abstract class RawVideoFrame : RawFrame
	{
		protected RawVideoFrame()
		{
		}
	}
}

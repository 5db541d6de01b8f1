/*
 * A snapshot of frame metadata plus a flag array. The copy constructor copies Metadata through
 * FrameData.Copy and allocates a new Flags array, so changing the copy's flags leaves the
 * original's unchanged.
 */
using System;

namespace Gardalor.Common
{
	public class StateSnapshot
	{
		public StateSnapshot() 
		{
		}

		public StateSnapshot(StateSnapshot other) 
		{
			this.Metadata = FrameData.Copy(other.Metadata);
			this.Flags = new bool[other.Flags.Length];
			Array.Copy(other.Flags, this.Flags, other.Flags.Length);
		}

		public FrameData Metadata;

		public bool[] Flags;
	}
}

using System;
using Gardalor.Frames.Sound;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>Sound sent to the channel's camera (a client speaking through the camera's speaker).</summary>
	public partial class RealTimeCameraChannel
	{
		/// <summary>
		/// Hands an encoded sound frame to the channel's camera service; a channel whose camera service
		/// has no sound output refuses it.
		/// </summary>
		public void SendSound(RawSoundFrame frame)
		{
			if (frame == null)
				throw new ArgumentNullException(nameof(frame));
			ICameraSoundOutput output;
			lock (_sync)
				output = _cameraService as ICameraSoundOutput;
			if (output == null)
				throw new NotSupportedException($"Channel {Name ?? ChannelId.ToString()} has no sound output");
			output.SendSound(frame);
		}
	}
}

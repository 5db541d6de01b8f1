using System;
using Gardalor.Frames;

namespace Gardalor.IpDevices
{
	/// <summary>
	/// A channel's camera as its driver serves it: the streams it opens on request, the frames they
	/// bring, and the driver's PTZ and I/O. The server's device-type registry makes one per channel.
	/// </summary>
	public interface ICameraService : IDisposable
	{
		/// <summary>The driver's PTZ control of the camera, or null when the channel has no PTZ.</summary>
		object CreatePTZController();

		/// <summary>The driver's inputs, outputs and camera alarms, or null when I/O processing is off.</summary>
		object CreateAnalyticEventsService();

		/// <summary>Opens the stream on the camera; opening an open stream does nothing.</summary>
		void StartStream(ChannelStreamTypes streamType);

		void StopStream(ChannelStreamTypes streamType);

		/// <summary>A frame of an open stream, on the driver's thread.</summary>
		event Action<ChannelStreamTypes, RawFrame> FrameReceived;
	}
}

/*
 * A frame source reports recording, readiness and availability, and gives the current frame.
 */
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving;

public interface IFrameSource
{
	bool IsRecording();

	void Reset();

	string GetName();

	RawFrameWrapper GetCurrentFrame();

	bool IsReady();

	bool IsAvailable();
}

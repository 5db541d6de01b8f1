/*
 * Receives core events in addition to the real-time system event channel.
 */
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving;

public interface IRealTimeEventsSink : IRealTimeSystemEventsChannel
{
	void OnCoreEvent(CoreEvent coreEvent);
}

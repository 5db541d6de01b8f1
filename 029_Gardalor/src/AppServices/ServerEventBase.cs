using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
	/// <summary>
	/// Raises server events: a ready event, or a system event built from a raw event and the
	/// system part that raised it.
	/// </summary>
	public interface ServerEventBase
	{
		void RaiseEvent(CoreEvent coreEvent);

		void RaiseEvent(RawEvent rawEvent, SystemInitiatorTypes initiatorType, EventCategories category = default);
	}
}

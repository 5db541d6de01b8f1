/*
 * An abstract RawEvent base with no members, shared by the status events; unlike them, it has no
 * DistributeEventOnArchiveServer attribute.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace InteractiveSearch.Common.Events.StatusEvents
{
    [Guid("8A903320-8528-438B-A2F7-6A29DD36065E")]
    [Serializable]
    [ArchiveAccess.Configurable]
	public abstract class StatusEvent : RawEvent
	{
	}
}

/*
 * A StatusEvent with no members of its own; only its type and fixed Guid set it apart.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace InteractiveSearch.Common.Events.StatusEvents
{
    [Guid("78DE71F3-4865-4213-8596-0D6BD2940721")]
    [Serializable]
	[DistributeEventOnArchiveServer(true, false)]
	[ArchiveAccess.Configurable]
	public class GpuNotWorkingEvent : StatusEvent
	{
		
	}
}

/*
 * A sealed StatusEvent with no members, marked like its siblings with
 * DistributeEventOnArchiveServer(true, false) and a fixed Guid.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace InteractiveSearch.Common.Events.StatusEvents
{
    [Guid("96482849-D106-465D-B033-04BA3518BE69")]
    [Serializable]
	[DistributeEventOnArchiveServer(true,false)]
	[ArchiveAccess.Configurable]
	public sealed class NnEngineNotInitializedEvent : StatusEvent
	{
	}
}

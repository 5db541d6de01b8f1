/*
 * A sealed StatusEvent with no members; its type and fixed Guid alone identify it.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

namespace InteractiveSearch.Common.Events.StatusEvents
{
    [Guid("1F0AC34D-CE04-4F75-AC1F-0ED6DB011EF8")]
    [Serializable]
	[DistributeEventOnArchiveServer(true, false)]
	[ArchiveAccess.Configurable]
	public sealed class ModuleNotInstalledEvent : StatusEvent
	{
	}
}

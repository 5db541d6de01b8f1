/*
 * Carries the disk and archive summary that the hddstatus handler builds from server info and
 * serializes as its whole response, with the error flags nested.
 */
using System;
using Gardalor.Archiving;
using Newtonsoft.Json;

namespace Gardalor.ClientServer {
	[Serializable]
	[Logging.ClientData]
	public sealed class HddServerInfo {
		public string ServerState { get; set; }
		public long ArchiveSizeMb { get; set; }
		public double ArchiveWriteSpeedMBps { get; set; }
		public double ArchiveDepthDays { get; set; }
		public bool IsArchiveOverload { get; set; }
		public ArchiveErrors ArchiveErrors { get; set; }
	}
}

/*
 * Holds the archive error flags that the hddstatus handler fills; BadSmartStatus stays null when
 * the SMART check gives no answer.
 */
using System;
using Gardalor.Archiving;
using Newtonsoft.Json;

namespace Gardalor.ClientServer {
	[Serializable]
	[Logging.ClientData]
	public sealed class ArchiveErrors {
		public bool? ErrorDb { get; set; }
		public bool? ErrorFrameSaving { get; set; }
		public bool? ErrorAllDrives { get; set; }
		public bool? ErrorFramesShrinked { get; set; }
		public bool? BadSmartStatus { get; set; }
	}
}

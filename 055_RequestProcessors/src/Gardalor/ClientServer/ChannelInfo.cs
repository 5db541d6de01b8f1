/*
 * Holds a channel's id and name for the XML list returned by the config request.
 */
using System;
using Gardalor.Archiving;

namespace Gardalor.ClientServer {
	[Serializable]
	[Logging.ClientData]
	[Obsolete("Устарело от 11.07.2012. Для совместимости", false)]
	public class ChannelInfo {
		public Guid Id;
		public string Name;
	}
}

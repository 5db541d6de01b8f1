/*
 * Serializable event carrying a notification from a plugin: the plugin's Guid, a message and an
 * IsResolved flag. All three are set in the constructor and are read-only afterwards.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Common;

namespace Gardalor.Events
{
	[Serializable]
	[SerializationMarker]
	public class PluginNotificationEvent : RawEvent
	{
		private readonly Guid _pluginId;
		private readonly string _message;
		private readonly bool _isResolved;

		public PluginNotificationEvent(Guid pluginId, string message, bool isResolved)
		{
			_pluginId = pluginId;
			_message = message;
			_isResolved = isResolved;
		}

		public Guid PluginId
		{
			get { return _pluginId; }
		}

		public string Message
		{
			get { return _message; }
		}

		public bool IsResolved
		{
			get { return _isResolved; }
		}
	}
}

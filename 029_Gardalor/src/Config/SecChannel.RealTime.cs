using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Config
{
	/// <summary>
	/// The channel settings the server's real-time core (040) reads when it adds a channel: its push
	/// device type, PTZ tours, archive-stream switching, sound detector, event processors and the main stream.
	/// </summary>
	public partial class SecChannel
	{
		/// <summary>Which push service sends the channel's video (None: the server reads the camera).</summary>
		public PushTypes PushDeviceTypes { get; set; }

		public List<PtzTour> PTZTours { get; set; } = new List<PtzTour>();

		/// <summary>The archive stream may be switched between main and alternative without re-adding the channel.</summary>
		public bool AllowChangeArchiveStream { get; set; }

		public bool SoundDetectorEnable { get; set; }

		/// <summary>The event processors (plug-ins, rule engine) attached to the channel.</summary>
		public List<Guid> AttachedEventProcessors { get; set; } = new List<Guid>();

		/// <summary>The parameters of the main stream (null when the channel has none).</summary>
		[XmlIgnore]
		public SubStreamParameters MainStreamSettings =>
			StreamsSettings != null && StreamsSettings.TryGetValue(StreamTypes.Main, out var settings) ? settings.Parameters : null;
	}

	/// <summary>The push service of a channel whose video the device sends to the server.</summary>
	public enum PushTypes
	{
		None,
		Google
	}

	/// <summary>A PTZ tour of a channel: the positions its camera goes through.</summary>
	[Serializable]
	public class PtzTour
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public List<int> Positions { get; set; } = new List<int>();
	}
}

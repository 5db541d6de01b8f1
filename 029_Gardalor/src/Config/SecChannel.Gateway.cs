using System.Xml.Serialization;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Config
{
	/// <summary>The channel settings the gateway (036) reads to choose a stream.</summary>
	public partial class SecChannel
	{
		/// <summary>The parameters of the alternative stream (null when the channel has none).</summary>
		[XmlIgnore]
		public SubStreamParameters AlternativeStreamSettings =>
			StreamsSettings != null && StreamsSettings.TryGetValue(StreamTypes.Alternative, out var settings) ? settings.Parameters : null;
	}
}

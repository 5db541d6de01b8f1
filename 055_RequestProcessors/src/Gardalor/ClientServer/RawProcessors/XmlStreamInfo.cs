/*
 * Carries a stream's type, format and rotation as three attributes of a StreamInfo element;
 * XmlSerializer writes the enum values by their member names.
 */
namespace Gardalor.ClientServer.RawProcessors
{
	using System;
	using System.Xml.Serialization;
	using Gardalor;
    using Gardalor.Config;

	[Serializable]
	[XmlType(TypeName = "StreamInfo")]
	public class XmlStreamInfo
	{
		private StreamTypes streamType;
		private VideoStreamFormats streamFormat;
		private RotationModes rotationMode;

		[XmlAttribute("StreamType")]
		public StreamTypes StreamType
		{
			get { return this.streamType; }
			set { this.streamType = value; }
		}

		[XmlAttribute("StreamFormat")]
		public VideoStreamFormats StreamFormat
		{
			get { return this.streamFormat; }
			set { this.streamFormat = value; }
		}

		[XmlAttribute("RotationMode")]
		public RotationModes RotationMode
		{
			get { return this.rotationMode; }
			set { this.rotationMode = value; }
		}

		/// <summary>
		/// The parameterless constructor lets XmlSerializer create instances before it sets the
		/// properties.
		/// </summary>
		public XmlStreamInfo()
		{
		}

		/// <summary>
		/// Fills all three fields at once, for code that builds the object directly.
		/// </summary>
		public XmlStreamInfo(StreamTypes streamType, VideoStreamFormats streamFormat, RotationModes rotationMode)
		{
			this.streamType = streamType;
			this.streamFormat = streamFormat;
			this.rotationMode = rotationMode;
		}
	}
}

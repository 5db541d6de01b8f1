using System;
using System.IO;
using System.Xml.Serialization;

namespace Gardalor.ServerUpdate
{
	/// <summary>The description of an update package (its Update*.xml file): its version and the kind of server it is for.</summary>
	[Serializable]
	public class UpdatePackageMetadata
	{
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(UpdatePackageMetadata));

		public string Version { get; set; }

		public ServerType ServerType { get; set; }

		public static UpdatePackageMetadata CreateFromXmlString(string xml)
		{
			using (var reader = new StringReader(xml))
				return (UpdatePackageMetadata)Serializer.Deserialize(reader);
		}

		public string ToXmlString()
		{
			using (var writer = new StringWriter())
			{
				Serializer.Serialize(writer, this);
				return writer.ToString();
			}
		}
	}
}

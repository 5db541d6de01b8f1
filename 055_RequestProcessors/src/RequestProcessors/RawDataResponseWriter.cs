/*
 * Chooses and implements the text serializer for a response. Create checks, in order, a
 * responsetype argument equal to json, a JSONP request, an Accept header containing
 * application/xml, then one containing application/json. It falls back to XML, so XML wins when
 * Accept lists both types.
 */
namespace RequestProcessors
{
	using System.Collections.Generic;
    using System.Net;
	using System.Collections.Specialized;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;

	public abstract class ResponseFormatter
	{
		public abstract string Serialize(object data);

        public abstract string GetContentType();

		public static ResponseFormatter Create(Dictionary<string, string> args, NameValueCollection headers, bool useDefaultNamespace = false)
		{
			if (RequestHelpers.DictionaryValueEquals(args, "responsetype", "json"))
			{
				return new JsonFormatter();
			}
			if (RequestHelpers.IsJsonpRequest(args))
			{
				return new JsonpFormatter(args);
			}
			if (RequestHelpers.HeaderContains(headers, HttpRequestHeader.Accept, "application/xml"))
			{
				return new XmlFormatter(useDefaultNamespace);
			}
			if (RequestHelpers.HeaderContains(headers, HttpRequestHeader.Accept, "application/json"))
			{
				return new JsonFormatter();
			}
            return new XmlFormatter(useDefaultNamespace);
		}
	}

	internal class XmlFormatter : ResponseFormatter
	{
		private readonly bool useDefaultNamespace;

		/// <summary>
		/// UTF-8 without a byte order mark, used both to write the XML and to decode it back into a
		/// string.
		/// </summary>
		private static readonly Encoding encoding = new UTF8Encoding(false);

		public XmlFormatter(bool useDefaultNamespace)
		{
			this.useDefaultNamespace = useDefaultNamespace;
		}

		public override string GetContentType()
		{
			return "text/xml";
		}

        public override string Serialize(object data)
		{
            // A null payload gives an empty body rather than an XML document.
            if (data == null)
                return string.Empty;
			var xmlWriterSettings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = "  ",
				NewLineChars = "\r\n",
				Encoding = encoding
			};
			// With the flag set, a fixed namespace URI becomes the default namespace; otherwise an
			// empty namespace is passed.
			var XmlDefaultNs = useDefaultNamespace ? "http://www.vendor.example" : string.Empty;
			var type = data.GetType();
			var xmlSerializer = new XmlSerializer(type, XmlDefaultNs);
			using (var memoryStream = new MemoryStream())
			{
				using (var xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings))
				{
					xmlSerializer.Serialize(xmlWriter, data);
					// GetBuffer may return more bytes than were written, so only Length bytes are
					// decoded.
					var buffer = memoryStream.GetBuffer();
					return encoding.GetString(buffer, 0, (int)memoryStream.Length);
				}
			}
		}
	}
}

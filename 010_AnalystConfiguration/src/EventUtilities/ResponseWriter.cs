using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EventUtilities
{
    /// <summary>
    /// Writes a response object as XML (the default) or JSON, as the request asked.
    /// </summary>
    public class ResponseWriter
    {
        private readonly bool _json;
        private readonly Encoding _encoding;
        private readonly bool _indent;

        private ResponseWriter(bool json, Encoding encoding, bool indent)
        {
            _json = json;
            _encoding = encoding ?? Encoding.UTF8;
            _indent = indent;
        }

        /// <summary>"json" gives a JSON writer, anything else an XML writer.</summary>
        public static ResponseWriter Create(string format, Encoding encoding, bool indent)
        {
            return new ResponseWriter(string.Equals(format, "json", StringComparison.OrdinalIgnoreCase), encoding, indent);
        }

        /// <summary>The writer for the request's parameters: format=json asks for JSON.</summary>
        public static ResponseWriter ForParameters(Dictionary<string, string> parameters, Encoding encoding, bool indent)
        {
            string format = null;
            if (parameters != null)
                parameters.TryGetValue("format", out format);
            return Create(format, encoding, indent);
        }

        public bool IsJson => _json;

        public Encoding Encoding => _encoding;

        public string Serialize(object value)
        {
            if (_json)
                return JsonConvert.SerializeObject(value, _indent ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, new StringEnumConverter());
            if (value == null)
                return string.Empty;
            var serializer = new XmlSerializer(value.GetType());
            var settings = new XmlWriterSettings { Indent = _indent, Encoding = _encoding };
            using (var sw = new StringWriter())
            using (var xw = XmlWriter.Create(sw, settings))
            {
                serializer.Serialize(xw, value);
                xw.Flush();
                return sw.ToString();
            }
        }

        public byte[] SerializeToBytes(object value)
        {
            return _encoding.GetBytes(Serialize(value));
        }

        public string GetContentType()
        {
            return (_json ? "application/json" : "application/xml") + "; charset=" + _encoding.WebName;
        }

    }
}

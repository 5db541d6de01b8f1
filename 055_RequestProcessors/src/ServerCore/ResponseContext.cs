using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace ServerCore
{
    /// <summary>
    /// How an HTTP answer is written for the caller's accepted types: XML when the caller accepts
    /// XML and not JSON (or accepts neither and XML is the default), else JSON.
    /// </summary>
    public class ResponseContext
    {
        private readonly bool isXml;

        private ResponseContext(bool isXml)
        {
            this.isXml = isXml;
        }

        public static ResponseContext Create(RequestContext requestContext, string[] acceptTypes, bool isXmlDefault)
        {
            var types = acceptTypes ?? new string[0];
            bool json = types.Any(t => t != null && t.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0);
            bool xml = types.Any(t => t != null && t.IndexOf("xml", StringComparison.OrdinalIgnoreCase) >= 0);
            return new ResponseContext(xml && !json || !xml && !json && isXmlDefault);
        }

        /// <summary>As Create, but a format query parameter (xml or json) decides first.</summary>
        public static ResponseContext Create(System.Collections.Generic.Dictionary<string, string> parameters, string[] acceptTypes, bool isXmlDefault)
        {
            if (parameters != null && parameters.TryGetValue("format", out var format) && !string.IsNullOrEmpty(format))
                return new ResponseContext(string.Equals(format, "xml", StringComparison.OrdinalIgnoreCase));
            return Create((RequestContext)null, acceptTypes, isXmlDefault);
        }

        public string GetContentType() => isXml ? "application/xml; charset=utf-8" : "application/json; charset=utf-8";

        public string Serialize(object value)
        {
            if (!isXml)
                return JsonConvert.SerializeObject(value);
            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }
    }

    /// <summary>The base of the policy-file processors: serves the cross-domain policy (see CrossDomainRequestProcessor).</summary>
    public abstract class PolicyRequestProcessorBase : RequestProcessors.CrossDomainRequestProcessor
    {
    }
}

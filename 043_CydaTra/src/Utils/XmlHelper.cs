/*
 * Parses the XML text once when constructed and exposes the root element's literal xmlns attribute
 * as NameSpace.
 */
using System;
using System.Xml.Linq;

namespace CydaTra.Utils
{
	public class XmlHelper
	{
		private readonly XDocument _xDocument;
		private readonly string _nameSpace;

		public XmlHelper(string xmlText)
		{
			_xDocument = XDocument.Parse(xmlText);
			_nameSpace = ParseXmlNamespase();
		}

		public String NameSpace { get { return _nameSpace; } }

		private string ParseXmlNamespase()
		{
			// With no root or no xmlns attribute, NameSpace is an empty string.
			if (_xDocument.Root == null)
				return String.Empty;

			var namespaceAttribute = _xDocument.Root.Attribute("xmlns");

			return namespaceAttribute == null ? String.Empty : namespaceAttribute.Value;
		}
	}
}

/*
 * Wraps an XElement so that XML can be walked with dynamic member access. Reading a member returns
 * a wrapper for the first child element of that name, or null when there is none. Converting a
 * wrapper to a type parses the element's text, and the string indexer reads attributes. Instances
 * come from a file, from a string, or internally from a child element. The namespace flag is
 * handed to every child wrapper so that lookups stay consistent along a chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Gardalor.Common;

namespace Gardalor
{

    public class DynamicXmlParser : System.Dynamic.DynamicObject
    {
        private readonly XElement _element;
        private readonly bool _useNamespace;

        public XElement Element
        {
            get { return _element; }
        }

        /// <summary>
        /// Loading from a file leaves _useNamespace false, so member names are matched without a
        /// namespace.
        /// </summary>
        public DynamicXmlParser(string filename)
        {
            this._element = XElement.Load(filename);
        }

        private DynamicXmlParser(string stream, bool useNamespace)
        {
            _useNamespace = useNamespace;
            this._element = XElement.Parse(stream);
        }

        public static DynamicXmlParser CreateFromString(string str, bool useNamespace=false)
        {
            return new DynamicXmlParser(str, useNamespace);
        }

        private DynamicXmlParser(XElement el, bool useNamespace)
        {
            _useNamespace = useNamespace;
            _element = el;
        }

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            if (_element == null)
            {
                result = null;
                return false;
            }
            string elementName;
            if (_useNamespace && !string.IsNullOrEmpty(_element.Name.NamespaceName))
            {
                // The name is built in the {namespace}local form that XName parses. For example,
                // member Camera under an element in namespace urn:x looks up "{urn:x}Camera".
                elementName = string.Format("{{{0}}}{1}", _element.Name.NamespaceName, binder.Name);
            }
            else
            {
                elementName = binder.Name;
            }
            var el = _element.Element(elementName);
            // A missing child returns true with a null result, so a dynamic access to an absent
            // element yields null instead of raising a binder error.
            if (el == null)
            {
                result = null;
                return true;
            }
            result = new DynamicXmlParser(el, _useNamespace);
            return true;
        }

        /// <summary>
        /// Returns null when there is no element. Otherwise it returns one wrapper per direct child
        /// element, in document order.
        /// </summary>
        public List<object> Children
        {
            get
            {
                if (_element != null)
                {
                    var els = new List<XElement>(_element.Elements());
                    var result = new List<object>(els.Count);
                    result.AddRange(from el in els
                                    select new DynamicXmlParser(el, _useNamespace));
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Converts the element's text with Convert.ChangeType, so &lt;Port&gt;8080&lt;/Port&gt;
        /// cast to int gives 8080. If the conversion throws, the base DynamicObject implementation
        /// runs; it reports failure, and the runtime then raises its own binder error.
        /// </summary>
        public override bool TryConvert(System.Dynamic.ConvertBinder binder, out object result)
        {
            try
            {
                result = Convert.ChangeType(_element.Value, binder.ReturnType);
                return true;
            }
            catch
            {
                return base.TryConvert(binder, out result);
            }
        }

        public override string ToString()
        {
            return _element != null ? _element.Value : string.Empty;
        }

        /// <summary>
        /// A missing element or attribute yields an empty string, never null.
        /// </summary>
        public string this[string attr]
        {
            get 
            {
                if (_element == null)
                {
                    return string.Empty;
                }
                var attribute = _element.Attribute(attr);
                return attribute != null ? attribute.Value : string.Empty;
            }
        }

    }

}

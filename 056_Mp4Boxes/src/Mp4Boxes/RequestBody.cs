/*
 * Holds a request body as bytes together with a content type, which defaults to form-urlencoded.
 * The text constructors encode with UTF-8 unless an encoding is given, so the parameterless one
 * yields an empty array. The XElement constructor serializes the element and switches the type to
 * application/xml.
 */
using System.Collections.Concurrent;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class RequestBody
    {
        private string contentType = "application/x-www-form-urlencoded";
        
        public string ContentType
        {
            get
            {
                return contentType;
            }
            set
            {
                contentType = value;
            }
        }

        private byte[] content;
        
        public byte[] Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        public RequestBody() : this(string.Empty)
        {
        }
        
        /// <summary>
        /// The array is stored as given, not copied, so later changes by the caller show up in
        /// Content.
        /// </summary>
        public RequestBody(byte[] content)
        {
            Content = content;
        }

        public RequestBody(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        public RequestBody(string text, Encoding encoding) : this(encoding.GetBytes(text))
        {
        }

        public RequestBody(XElement element)
        {
            contentType = "application/xml";

            // The element is saved into memory, and ToArray copies out exactly the bytes written.
            var stream = new MemoryStream();
            element.Save(stream);

            Content = stream.ToArray();
        }
    }
}

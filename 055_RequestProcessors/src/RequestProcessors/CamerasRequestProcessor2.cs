/*
 * Serves the unauthenticated "cameras" request. It serializes the camera device collection as
 * indented UTF-8 XML directly into the response output stream, then closes the stream and
 * completes the response.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Gardalor.ClientServer;
using Gardalor.Config.XmlSerialization;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "cameras", NeedAuth = false, RequestProcessorType = typeof(CamerasRequestProcessor2))]
    class CamerasRequestProcessor2 : RequestProcessorBase
    {
        public CamerasRequestProcessor2()
        {
        }
 
        public override void ProcessRequest()
        {
            var xmlSerialize = new XmlSerializer(typeof(XmlCameras), "http://www.macroscop.com");
            var deviceCollection = XmlCamerasDevicesPreparer.GetCamerasDevices();
            // The output uses two-space indentation, CRLF line breaks and UTF-8 encoding.
            var xm = new XmlWriterSettings
                {Indent = true, IndentChars = "  ", NewLineChars = "\r\n", Encoding = System.Text.Encoding.UTF8};
            // The writer wraps the response stream itself, so the serialized XML is never held as
            // a whole string in memory.
            var xw = XmlWriter.Create(GetResponse().GetOutputStream(), xm);

            xmlSerialize.Serialize(xw, deviceCollection);

            // The output stream is closed first, and only then is the response marked complete.
            GetResponse().GetOutputStream().Close();
            GetResponse().Complete();
        }
    }
}

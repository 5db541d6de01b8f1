/*
 * Holds settings that XmlSerializer reads and writes as a MobileServerInfo element. Each scalar
 * setting is an XML attribute named like its property, and Resolutions is a nested Resolutions
 * element with one child per entry. Each property only stores and returns its backing field, with
 * no validation.
 */
namespace Gardalor.ClientServer.RawProcessors
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using Gardalor;

    [Serializable]
    [XmlType(TypeName = "MobileServerInfo")]
    public class XmlMobileServerInfo
    {
        /// <summary>
        /// Attributes missing from the XML leave their defaults: false, 0 or null.
        /// </summary>
        private bool isEnabled;
        private bool isProxyEnabled;
        private int port;
        private bool usePFrames;
        private int fpsLimit;
        /// <summary>
        /// Resolution values are kept as raw strings; nothing here parses or checks them.
        /// </summary>
        private string lowResolution;
        private string middleResolution;
        private string highResolution;
        /// <summary>
        /// Null until assigned or filled from XML; XmlSerializer leaves out the Resolutions element
        /// when the list is null.
        /// </summary>
        private List<GatewayResolution> resolutions;

        [XmlAttribute("IsEnabled")]
        public bool IsEnabled
        {
            get => this.isEnabled;
            set => this.isEnabled = value;
        }

        [XmlAttribute("IsProxyEnabled")]
        public bool IsProxyEnabled
        {
            get => this.isProxyEnabled;
            set => this.isProxyEnabled = value;
        }

        [XmlAttribute("Port")]
        public int Port
        {
            get => this.port;
            set => this.port = value;
        }

        [XmlAttribute("UsePFrames")]
        public bool UsePFrames
        {
            get => this.usePFrames;
            set => this.usePFrames = value;
        }

        [XmlAttribute("FpsLimit")]
        public int FpsLimit
        {
            get => this.fpsLimit;
            set => this.fpsLimit = value;
        }

        [XmlAttribute("LowResolution")]
        public string LowResolution
        {
            get => this.lowResolution;
            set => this.lowResolution = value;
        }

        [XmlAttribute("MiddleResolution")]
        public string MiddleResolution
        {
            get => this.middleResolution;
            set => this.middleResolution = value;
        }

        [XmlAttribute("HighResolution")]
        public string HighResolution
        {
            get => this.highResolution;
            set => this.highResolution = value;
        }

        [XmlArray("Resolutions")]
        public List<GatewayResolution> Resolutions
        {
            get => this.resolutions;
            set => this.resolutions = value;
        }
    }
}

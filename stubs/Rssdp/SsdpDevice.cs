// Stand-in for the Rssdp library (SSDP/UPnP device publishing), which NuGet does not serve here.
// It has only the members the video server (045_AppClient) calls. Announcements are sent with
// multicast TTL 0, so they stay on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Rssdp
{
    public class SsdpDeviceProperty
    {
        public string Name { get; set; }
        public string Namespace { get; set; }
        public string Value { get; set; }
    }

    public class CustomHttpHeader
    {
        public CustomHttpHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class SsdpService
    {
        public string Uuid { get; set; }
        public string ServiceType { get; set; }
        public string ServiceTypeNamespace { get; set; }
        public int ServiceVersion { get; set; }
        public Uri ControlUrl { get; set; }
        public Uri EventSubUrl { get; set; }
        public Uri ScpdUrl { get; set; }

        /// <summary>urn:namespace:service:type:version</summary>
        public string FullServiceType => "urn:" + ServiceTypeNamespace + ":service:" + ServiceType + ":" + ServiceVersion;
    }

    /// <summary>
    /// The root device of a publisher: its identity, description properties and services.
    /// </summary>
    public class SsdpRootDevice
    {
        private static readonly XNamespace DeviceNs = "urn:schemas-upnp-org:device-1-0";
        private readonly List<SsdpService> _services = new List<SsdpService>();

        public string ModelNumber { get; set; }
        public string ModelDescription { get; set; }
        public string ModelName { get; set; }
        public Uri ManufacturerUrl { get; set; }
        public string Manufacturer { get; set; }
        public string FriendlyName { get; set; }
        public TimeSpan CacheLifetime { get; set; }
        public string DeviceTypeNamespace { get; set; }
        public string Uuid { get; set; }
        public int DeviceVersion { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceType { get; set; }
        public Uri Location { get; set; }
        public IList<SsdpDeviceProperty> CustomProperties { get; } = new List<SsdpDeviceProperty>();
        public IList<CustomHttpHeader> CustomResponseHeaders { get; } = new List<CustomHttpHeader>();
        public IReadOnlyList<SsdpService> Services => _services;

        public string Udn => "uuid:" + Uuid;

        /// <summary>urn:namespace:device:type:version</summary>
        public string FullDeviceType => "urn:" + DeviceTypeNamespace + ":device:" + DeviceType + ":" + DeviceVersion;

        public void AddService(SsdpService service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            _services.Add(service);
        }

        /// <summary>
        /// The UPnP device description XML. The root element declares the device namespace under
        /// the prefix "root"; custom properties are elements in that namespace.
        /// </summary>
        public string ToDescriptionDocument()
        {
            var device = new XElement(DeviceNs + "device",
                new XElement(DeviceNs + "deviceType", FullDeviceType),
                new XElement(DeviceNs + "friendlyName", FriendlyName),
                new XElement(DeviceNs + "manufacturer", Manufacturer),
                new XElement(DeviceNs + "manufacturerURL", ManufacturerUrl),
                new XElement(DeviceNs + "modelDescription", ModelDescription),
                new XElement(DeviceNs + "modelName", ModelName),
                new XElement(DeviceNs + "modelNumber", ModelNumber),
                new XElement(DeviceNs + "serialNumber", SerialNumber),
                new XElement(DeviceNs + "UDN", Udn));
            foreach (var property in CustomProperties)
                device.Add(new XElement(XNamespace.Get(property.Namespace == "root" ? DeviceNs.NamespaceName : property.Namespace) + property.Name, property.Value));
            if (_services.Count > 0)
            {
                device.Add(new XElement(DeviceNs + "serviceList", _services.Select(s => new XElement(DeviceNs + "service",
                    new XElement(DeviceNs + "serviceType", s.FullServiceType),
                    new XElement(DeviceNs + "serviceId", "urn:" + s.ServiceTypeNamespace + ":serviceId:" + s.ServiceType),
                    new XElement(DeviceNs + "SCPDURL", s.ScpdUrl),
                    new XElement(DeviceNs + "controlURL", s.ControlUrl),
                    new XElement(DeviceNs + "eventSubURL", s.EventSubUrl)))));
            }
            var root = new XElement(DeviceNs + "root",
                new XAttribute(XNamespace.Xmlns + "root", DeviceNs.NamespaceName),
                new XElement(DeviceNs + "specVersion", new XElement(DeviceNs + "major", 1), new XElement(DeviceNs + "minor", 0)),
                device);
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + Environment.NewLine + root;
        }

        /// <summary>The notification/search targets the device answers to, each with its USN.</summary>
        internal IEnumerable<KeyValuePair<string, string>> Targets()
        {
            yield return new KeyValuePair<string, string>("upnp:rootdevice", Udn + "::upnp:rootdevice");
            yield return new KeyValuePair<string, string>(Udn, Udn);
            yield return new KeyValuePair<string, string>(FullDeviceType, Udn + "::" + FullDeviceType);
            foreach (var service in _services)
                yield return new KeyValuePair<string, string>(service.FullServiceType, Udn + "::" + service.FullServiceType);
        }
    }
}

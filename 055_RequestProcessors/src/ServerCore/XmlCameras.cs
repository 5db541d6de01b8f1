using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ServerCore
{
    /// <summary>The `cameras` answer: the camera models this server's drivers connect, each with its maker and device type.</summary>
    [XmlRoot("Cameras")]
    public class XmlCameras
    {
        [XmlElement("Camera")]
        public List<XmlCameraDevice> Devices { get; set; } = new List<XmlCameraDevice>();
    }

    public class XmlCameraDevice
    {
        [XmlAttribute("Id")]
        public Guid Id { get; set; }

        [XmlAttribute("Manufacturer")]
        public string Manufacturer { get; set; }

        [XmlAttribute("Model")]
        public string Model { get; set; }

        [XmlAttribute("DeviceTypeId")]
        public Guid DeviceTypeId { get; set; }
    }

    public static class XmlCamerasDevicesPreparer
    {
        /// <summary>The models of the device types in the catalogue, by maker then model name.</summary>
        public static XmlCameras GetCamerasDevices()
        {
            return new XmlCameras
            {
                Devices = AnalyticsQueryCatalog.GetInstance().Models
                    .SelectMany(type => type.Value.Values.Select(model => new XmlCameraDevice
                        { Id = model.Id, Manufacturer = model.Manufacturer, Model = model.Name, DeviceTypeId = type.Key }))
                    .OrderBy(d => d.Manufacturer, StringComparer.Ordinal).ThenBy(d => d.Model, StringComparer.Ordinal).ToList()
            };
        }
    }
}

// Stand-in for the Intel UPnP stack's control point (a library that can't be had): the members the
// camera kit's UPnP finder uses. It searches nothing itself; the finder's SSDP locators do the searching.
using System;

namespace IntelUpnp
{
    /// <summary>A device the control point found.</summary>
    public class UpnpDeviceDetectionArgs : EventArgs
    {
        public string FullDeviceType { get; set; }

        public string FriendlyName { get; set; }

        public string Manufacturer { get; set; }

        public string ModelName { get; set; }

        public string ModelNumber { get; set; }

        public string ModelDescription { get; set; }

        public string BaseUrl { get; set; }

        public Uri BaseUri { get; set; }
    }

    public delegate void DeviceAddedHandler(UpnpControlPoint sender, UpnpDeviceDetectionArgs device);

    /// <summary>A UPnP control point that reports added devices to its handler.</summary>
    public class UpnpControlPoint
    {
        public UpnpControlPoint(DeviceAddedHandler handler)
        {
            DeviceAddedHandler += handler;
        }

        public event DeviceAddedHandler DeviceAddedHandler;

        /// <summary>Reports a device to the handlers.</summary>
        public void AddDevice(UpnpDeviceDetectionArgs device)
        {
            DeviceAddedHandler?.Invoke(this, device);
        }
    }
}

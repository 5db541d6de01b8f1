/*
 * Discovers UPnP devices through three sources that all end in RaiseDeviceFound. They are an
 * IntelUpnp control point, a discoverer loaded by reflection on Windows, and one Rssdp
 * SsdpDeviceLocator for each local unicast address. Each source maps its own device fields onto
 * the shared FilterUPNPDevice, which rejects gateways, printers, lights, media players and similar
 * entries. Each source then builds a discovery response with manufacturer, model, IP address and a
 * few extra parameters. The SSDP locators search once on start and then keep listening for
 * notifications. StopDiscovery detaches the handlers and releases all three sources, and
 * exceptions in the handlers are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using Basic.Utils.Network;
using Rssdp;
using Rssdp.Infrastructure;

namespace Mp4Boxes
{
    /// <summary>
    /// Implements device discovery over UPNP
    /// </summary>
    public class UpnpFinder : DiscoverableDeviceBase
    {
        /// <summary>
        /// Name of the network driver
        /// </summary>
        public override string ServiceName => "UpnpFinder";

        /// <summary>
        /// List of SSDP clients (on every network interface)
        /// </summary>
        private readonly List<SsdpDeviceLocator> locators = new List<SsdpDeviceLocator>();

        /// <summary>
        /// Windows-specific device discoverer
        /// </summary>
        private IDeviceHost goodDiscoverer;

        /// <summary>
        /// UPNP control point
        /// </summary>
        private IntelUpnp.UpnpControlPoint controlPoint;

        /// <summary>
        /// Filtration regex for local printers
        /// </summary>
        private static readonly Regex reLaserJet = new Regex("laser\\s?jet", RegexOptions.IgnoreCase);

        /// <summary>
        /// Filter regex for Samsung cell phones
        /// </summary>
        private static readonly Regex reKiesSync = new Regex("Kies\\s*Sync\\s*Server", RegexOptions.IgnoreCase);

        /// <summary>
        /// Macroscop filtration regex
        /// </summary>
        private static readonly Regex reMacroscop = new Regex(@"MACROSCOPMGTS", RegexOptions.IgnoreCase);

        /// <summary>
        /// Starts the control point, the Windows-only discoverer and one SSDP locator per local
        /// unicast address. Locators are created only when some wireless or Ethernet adapter has
        /// an IPv4 unicast address.
        /// </summary>
        public override void StartDiscovery()
        {            
            // The handler is passed through the constructor; StopDiscovery later removes it from
            // DeviceAddedHandler.
            controlPoint                                = new IntelUpnp.UpnpControlPoint(HandlerforIntelDevice);
            // Despite the name, this becomes true when any wireless or Ethernet adapter has an
            // IPv4 unicast address; gateways are never checked.
            bool hasIpv4UnicastGateway                  = false;

            // Using the Windows-specific discoverer on Windows
            if (PlatformExtensions.IsWindows(Environment.OSVersion))
            {
                // Takes the first type in the loaded assembly that implements IDeviceHost. First
                // throws if there is none, and that exception leaves StartDiscovery before any
                // locator is created.
                Type concreteDiscovererType = LoadWindowsDependency()                        
                    .GetTypes()
                    .First(x => x.GetInterfaces().Any(y => y == typeof(IDeviceHost)));

                // Activator.CreateInstance(Type) needs a public parameterless constructor on that
                // type, or it throws.
                goodDiscoverer = (IDeviceHost)Activator.CreateInstance(concreteDiscovererType);
                // The callback is attached before Start, so results reported as soon as discovery
                // starts reach HandlerForMacrSDevice.
                goodDiscoverer.Callback += HandlerForMacrSDevice;
                goodDiscoverer.Start();
            }

            //determine if this computer is connected to a network.
            foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Other adapter types, such as loopback or tunnel adapters, do not count for this
                // check.
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || 
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    if (adapter.GetIPProperties().UnicastAddresses.Any(
                        addressInformation => addressInformation.Address.AddressFamily == AddressFamily.InterNetwork))
                    {
                        hasIpv4UnicastGateway = true;
                    }
                }
            }

            // A host without IPv4 on these adapters starts no SSDP locators at all. The Windows
            // discoverer and the control point stay running in that case.
            if (hasIpv4UnicastGateway == false)
            {
                return;
            }

            // binding device locators to every local network address
            foreach (IPAddress address in NetworkAdapterHelper.GetLocalUnicastAddresses())
            {
                // Each locator is bound to one local address, so searching and notification
                // listening happen per interface.
                SsdpDeviceLocator locator = new SsdpDeviceLocator(address.ToString());

                locator.DeviceAvailable += DeviceAvailableHandler;
                locator.DeviceUnavailable += DeviceUnavailableHandler;
                // Listening starts before the search, so notifications that arrive while the
                // blocking search runs are handled too.
                locator.StartListeningForNotifications();
                // Blocks this thread until the search and every description fetch for its results
                // have finished, which delays the next address.
                broadcastUpnpRequest(locator);

                // The locator is kept even if its search failed, because broadcastUpnpRequest logs
                // its own errors instead of throwing.
                locators.Add(locator);
            }
        }

        /// <summary>
        /// Unbinding the SSDP client from the network interfaces
        /// </summary>
        public override void StopDiscovery()
        {
            // The locators list is cleared after disposal, so a second StopDiscovery, or a
            // restart, never walks locators that were already disposed.
            foreach (var locator in locators)
            {
                // Listening stops first, then the handlers are removed and the locator is
                // disposed, so no event reaches a disposed finder.
                locator.StopListeningForNotifications();
                locator.DeviceAvailable -= DeviceAvailableHandler;
                locator.DeviceUnavailable -= DeviceUnavailableHandler;
                locator.Dispose();
            }
            locators.Clear();

            if (controlPoint != null)
            {
                // Only the handler is detached and the reference dropped; no stop or dispose call
                // is made on the control point here.
                controlPoint.DeviceAddedHandler -= HandlerforIntelDevice;
                controlPoint = null;
            }

            if (goodDiscoverer != null)
            {
                goodDiscoverer.Stop();
                // Setting Callback to null after Stop removes every subscriber, not only
                // HandlerForMacrSDevice.
                goodDiscoverer.Callback = null;
                goodDiscoverer = null;
            }
        }

        /// <summary>
        /// Sends a request for UPNP devices (M-SEARCH)
        /// </summary>
        /// <param name="locator">Client</param>
        private void broadcastUpnpRequest(SsdpDeviceLocator locator)
        {
            // Wait blocks until the continuation has copied the results. If the search faults,
            // task.Result throws inside the continuation, Wait rethrows it wrapped in an
            // AggregateException, and the catch logs it, so foundDevices is not read while null.
            try
            {
                IEnumerable<DiscoveredSsdpDevice> foundDevices = null;
                locator.SearchAsync()
                    .ContinueWith(task => foundDevices = task.Result)
                    .Wait();

                foreach (DiscoveredSsdpDevice device in foundDevices)
                {
                    // Devices are handled one at a time on this thread. If one throws, the rest of
                    // this list is skipped and the error is logged below.
                    ProcessDevice(device);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogError(e, "Error searching for UPNP devices");
            }
        }

        /// <summary>
        /// Handles notifications of new UPNP devices
        /// </summary>
        private void DeviceAvailableHandler(object sender, DeviceAvailableEventArgs e)
        {
            try
            {
                // Only devices that the locator reports as newly discovered go on, so repeated
                // announcements from a known device raise nothing.
                if (e.IsNewlyDiscovered == false)
                {
                    return;
                }

                this.ProcessDevice(e.DiscoveredDevice);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Excluding when processing the found UPNP device." +
                                 "Handleinteldevice handler");
            }
        }

        private void DeviceUnavailableHandler(
            object? sender,
            DeviceUnavailableEventArgs deviceUnavailableEventArgs)
        {
            // nothing to handle here
        }

        /// <summary>
        /// Control point device handler
        /// </summary>
        /// <param name="sender">Control point</param>
        /// <param name="IntelDevice">Found UPNP device</param>
        private void HandlerforIntelDevice(IntelUpnp.UpnpControlPoint sender, IntelUpnp.UpnpDeviceDetectionArgs IntelDevice)
        {
            try
            {
                //Filtering
                if (FilterUPNPDevice(
                    IntelDevice.FullDeviceType,
                    IntelDevice.ModelName,
                    IntelDevice.Manufacturer,
                    IntelDevice.ModelDescription,
                    IntelDevice.FriendlyName) == false)
                    return;

                // BaseUrl is preferred, and BaseUri is used only when BaseUrl is null;
                // ExtractIpAddress then takes the IP from whichever text is chosen.
                var address = IntelDevice.BaseUrl;
                if (address == null)
                    address = IntelDevice.BaseUri.ToString();

                ArchiveReadContext.IDiscoveryResponse TempDev = new ArchiveReadContext.IDiscoveryResponse()
                                         {
                                             Mfr = IntelDevice.Manufacturer,
                                             Model = IntelDevice.ModelName,
                                             NetAddress = AddressHelper.ExtractIpAddress(address),
                                         };
                TempDev.Параметры.Add("FriendlyName", IntelDevice.FriendlyName);
                TempDev.Параметры.Add("ModelDescription", IntelDevice.ModelDescription);
                TempDev.Параметры.Add("ModelNumber", IntelDevice.ModelNumber);

                RaiseDeviceFound(TempDev);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Excluding when processing the found UPNP device." +
                                 "Handleinteldevice handler");
            }
        }

        /// <summary>
        /// Handler HandleMacroscopDevice
        /// </summary>
        /// <param name="DeviceFound">Found UPNP device</param>
        private void HandlerForMacrSDevice(IDeviceInfo DeviceFound)
        {
            try
            {
                // The filter sees Tag as the device type, Serial as the model name, Model as the
                // manufacturer, and Address and DisplayName as the two name fields; the response
                // below uses the same mapping, so the filtered and reported values match.
                if (FilterUPNPDevice(
                    DeviceFound.Tag,
                    DeviceFound.Serial,
                    DeviceFound.Model,
                    DeviceFound.Address,
                    DeviceFound.DisplayName) == false)
                    return;

                // Login is the address source, and Password is used only when Login is null; the
                // Password text is also stored as BaseUrl below.
                var address = DeviceFound.Login;
                if (address == null) address = DeviceFound.Password;

                ArchiveReadContext.IDiscoveryResponse TempDev = new ArchiveReadContext.IDiscoveryResponse()
                                         {
                                             Mfr = DeviceFound.Model,
                                             Model = DeviceFound.Serial,
                                             NetAddress = AddressHelper.ExtractIpAddress(address),
                                         };
                TempDev.Параметры.Add("FriendlyName", DeviceFound.Address);
                TempDev.Параметры.Add("Description", DeviceFound.DisplayName);
                TempDev.Параметры.Add("ModelNumber", DeviceFound.Location);
                TempDev.Параметры.Add("BaseUrl", DeviceFound.Password);
                TempDev.Параметры.Add("SerialNumber", DeviceFound.Path);

                RaiseDeviceFound(TempDev);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Excluding when processing the found UPNP device." +
                                 "HandleMacroscopDevice handler");
            }
        }

        /// <summary>
        /// Processes the found SSDP UPNP device
        /// </summary>
        /// <param name="device">Device to process</param>
        private void ProcessDevice(DiscoveredSsdpDevice device)
        {
            // Runs synchronously: Wait blocks until the description document is fetched. A failed
            // fetch is swallowed in the continuation, details stays null, and the device is
            // dropped without a log entry.
            SsdpDevice? details = null;
            device.GetDeviceInfo()
                .ContinueWith(task =>
                              {
                                  try
                                  {
                                      details = task.Result;
                                  }
                                  catch
                                  {
                                      // ignored
                                  }
                              }
            ).Wait();

            if (details is null)
            {
                return;
            }

            // Here friendlyName and modelDescription are passed in the order FilterUPNPDevice
            // declares.
            if (FilterUPNPDevice(
                details.FullDeviceType,
                details.ModelName,
                details.Manufacturer,
                details.FriendlyName,
                details.ModelDescription) == false)
            {
                return;
            }

            string ip = device.DescriptionLocation.ToString().Replace("http://", "").Replace("https://", "");
            ip = AddressHelper.GetAddressPart(ip, AddressPart.IpAddress, null);

            ArchiveReadContext.IDiscoveryResponse tempDev = new ArchiveReadContext.IDiscoveryResponse()
                                     {
                                         Mfr = details.Manufacturer,
                                         Model = details.ModelName,
                                         NetAddress = ip,
                                     };
            tempDev.Параметры.Add("FriendlyName", details.FriendlyName);
            tempDev.Параметры.Add("ModelDescription", details.ModelDescription);
            tempDev.Параметры.Add("ModelNumber", details.ModelNumber);

            RaiseDeviceFound(tempDev);
        }

       /// <summary>
       /// Returns true to keep a device. The checks run in order and the first hit rejects. A null
       /// or empty field skips its checks, so a device with every field empty is kept, and any
       /// exception is logged and rejects the device.
       /// </summary>
       private bool FilterUPNPDevice(
            string fullDeviceType,
            string modelName,
            string manufacturer,
            string friendlyName,
            string modelDescription)
        {
            try
            {
                // The gateway and Wi-Fi Alliance types are matched by substring. The server,
                // printer and light types below need the exact string, and only the printer check
                // ignores case.
                if (string.IsNullOrEmpty(fullDeviceType) == false &&
                    fullDeviceType.Contains("urn:schemas-upnp-org:device:InternetGatewayDevice"))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(fullDeviceType) == false &&
                    fullDeviceType.Contains("urn:schemas-wifialliance-org:device:WFADevice:1"))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(fullDeviceType) == false &&
                    fullDeviceType == "urn:schemas-upnp-org:device:MacroscopServer:1")
                {
                    return false;
                }

                if (string.IsNullOrEmpty(fullDeviceType) == false &&
                    fullDeviceType.ToLower() == "urn:schemas-upnp-org:device:printer:1")
                {
                    return false; //Мусор
                }

                if (string.IsNullOrEmpty(fullDeviceType) == false &&
                    fullDeviceType == "urn:schemas-upnp-org:device:BinaryLight:1")
                {
                    return false; //Мусор
                }

                if (string.IsNullOrEmpty(fullDeviceType) == false &&
                    fullDeviceType == "urn:schemas-upnp-org:device:DimmableLight:1")
                {
                    return false; //Мусор
                }

                // && binds tighter than ||, so this is (manufacturer equals the fixed name) or
                // (model name contains the player name), and either one alone rejects.
                if (string.IsNullOrEmpty(manufacturer) == false &&
                    manufacturer.Equals("Microsoft Corporation") ||
                    string.IsNullOrEmpty(modelName) == false && modelName.Contains("Windows Media Player"))
                {
                    return false; //Игноируем медиаплеер
                }

                // Matches the two words with or without one whitespace character between them, in
                // any case.
                if (string.IsNullOrEmpty(modelName) == false && reLaserJet.IsMatch(modelName))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(modelName) == false && reKiesSync.IsMatch(modelName))
                {
                    return false;
                }

                // This is an exact, case-sensitive comparison; a null modelName simply does not
                // match.
                if (modelName == "Milestone Mobile Server")
                {
                    return false;
                }

                // The token is searched case-insensitively in the manufacturer, friendly name and
                // description, and a hit in any one of them rejects the device.
                bool manufacturerMatch = string.IsNullOrEmpty(manufacturer) == false &&
                                         reMacroscop.IsMatch(manufacturer);
                bool friendlyNameMatch = string.IsNullOrEmpty(friendlyName) == false &&
                                         reMacroscop.IsMatch(friendlyName);
                bool modelDescriptionMatch = string.IsNullOrEmpty(modelDescription) == false &&
                                             reMacroscop.IsMatch(modelDescription);

                if (manufacturerMatch || friendlyNameMatch || modelDescriptionMatch)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // A device whose filtering throws is rejected rather than passed through.
                LogHelper.LogError(ex, "Except when filtering UPNP devices. {630312CF-B3CD-4727-8929-04F273FD7343}");
                return false;
            }
        }

        /// <summary>
        /// Loads the Windows-specific assembly
        /// </summary>
        /// <returns></returns>
        private Assembly LoadWindowsDependency()
        {
            // A null directory becomes a FileLoadException, which propagates out of
            // StartDiscovery.
            string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (location == null)
            {
                throw new FileLoadException("Could not get the folder of the current executive assembly");
            }

            // LoadFile requires an absolute path, hence the join with the assembly's directory; a
            // missing file makes it throw.
            return Assembly.LoadFile(Path.Combine(location, "Basic.Windows.dll"));
        }
    }
}

/*
 * Turns Bonjour service-browse results into discovery responses. HandleBonjourDevice unescapes the
 * instance name, drops names that match a deny list, splits the name into manufacturer and model,
 * reads selected keys from the raw TXT data, and raises a device-found event. An error while
 * handling one result is logged inside the method and not thrown to the caller. OpenBonjourConnect
 * starts an external executable with the -server argument and keeps it in a ChildProcessTracker.
 * isValidIPAddress reports whether the host has an IPv4 address other than 127.0.0.1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Mp4Boxes
{
    /// <summary>
    /// Class implements Bonjour device search (Windows & Apple)
    /// </summary>
    public class BonjourFinder : DiscoverableDeviceBase
    {
        private IntPtr browserPtr = default(IntPtr);

        private bool flagUsedBrowser = default(bool);

        private BonjourNative.BrowseCallback mEvent = default(BonjourNative.BrowseCallback);

        private bool isAlive = default(bool);

        private string bonjourPath;
        
        /// <summary>
        /// Holds the tracker for the process started by OpenBonjourConnect; each call stores a new
        /// tracker here, replacing the previous one.
        /// </summary>
        private ChildProcessTracker BonjourProcess;

        /// <summary>
        /// Name of the finder
        /// </summary>
        public override string ServiceName => "BonjourFinder";

        private bool isValidIPAddress()
        {
            IPAddress[] hostAddresses = Dns.GetHostAddresses(Dns.GetHostName());
            foreach (var address in hostAddresses)
            {
                // The two enums are compared by name; both use the name InterNetwork, so this is
                // true exactly for IPv4 addresses.
                bool address_InterNetwork_Family = (address.AddressFamily.ToString() ==
                                                    ProtocolFamily.InterNetwork.ToString());
                bool address_localhost = (address.ToString() == "127.0.0.1");
                if (
                    address_InterNetwork_Family &&
                    address_localhost == false
                )
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Returns false to reject a name and true to keep it; obj must be a string, or the cast
        /// throws. The checks run in order and the first hit rejects.
        /// </summary>
        private bool FilterBonjourDevice(object obj)
        {
            string inputString = (string) obj;

            // Matching is done on a lowercased copy, so the plain Contains patterns below only
            // work when written in lowercase.
            inputString = inputString.ToLower();

            if (inputString.Contains("xerox"))
            {
                return false;
            }

            if (inputString.Contains("netgear"))
            {
                return false;
            }

            if (inputString.Contains("router"))
            {
                return false;
            }

            if (inputString.Contains("macroscop"))
            {
                return false;
            }

            if (inputString.Contains("ubuntu"))
            {
                return false;
            }

            // Фильтр: Исключая поиск виртуальных машин
            if (inputString.Contains("virtual"))
            {
                return false;
            }

            if (inputString.Contains("teamviewer"))
            {
                return false;
            }

            // The backslash here is the separator that HandleBonjourDevice produces in place of
            // \032, so the pattern matches two words that were separated by a space in the
            // advertised name.
            if (inputString.Contains("mac\\mini"))
            {
                return false;
            }

            // Except iOS devices
            if (inputString.Contains("_homekit"))
            {
                return false;
            }

            // Except Kiocera devices
            if (inputString.Contains("ecosys"))
            {
                return false;
            }

            // Except Avigilon devices
            if (inputString.Contains("avigilon") &&
                inputString.Contains("acc\\web"))
            {
                return false;
            }

            // Фильтр: sip:[username]@[external_ip_address]
            if (Regex.Match(inputString, @"sip:.*@(\w\d)+", RegexOptions.IgnoreCase).Success)
            {
                return false;
            }

            // This matches the two words with or without one whitespace character between them.
            if (Regex.Match(inputString, @"laser\s?jet", RegexOptions.IgnoreCase).Success)
            {
                return false;
            }

            if (Regex.Match(inputString, @"jenkins", RegexOptions.IgnoreCase).Success)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The caller passes the resolved address, the full instance name and the raw TXT data. A
        /// rejected name returns with nothing raised. Any exception, for example from a name with
        /// no dot, is logged together with all three arguments.
        /// </summary>
        private void HandleBonjourDevice(string CompIP, string FullCompName, string CompParams)
        {
            try
            {
                // \032 is the decimal escape for a space in a DNS-SD instance name. Replacing it
                // with a backslash creates the separator used by the filter and the parser, so
                // "Acme\032Cam1._http._tcp" becomes "Acme\Cam1._http._tcp".
                FullCompName = FullCompName.Replace("\\032", "\\");

                if (FilterBonjourDevice(FullCompName) == false)
                {
                    return;
                }

                string Company;
                string ModelName;
                ParseStringForModelAndCompany(FullCompName, out Company, out ModelName);
                
                ArchiveReadContext.IDiscoveryResponse TempDev = new ArchiveReadContext.IDiscoveryResponse()
                {
                    NetAddress = CompIP,
                    Mfr = Company,
                    Model = ModelName,
                    Параметры = ParseParameter(CompParams)
                };
                
                RaiseDeviceFound(TempDev);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorDetailed(ex,
                    $"Error while finding the Bonjour device.Arguments: {CompIP}, {FullCompName}, {CompParams}",
                    "{F717CC56-D120-4F3D-A93D-10E63E776A99}");
            }
        }
        
        /// <summary>
        /// Takes the text before the first dot and splits it at backslashes. "Acme\Cam1" gives
        /// Company "Acme" and ModelName "Cam1". With no backslash, both get the whole prefix, and
        /// parts after the second are dropped. A name with no dot makes IndexOf return -1, and
        /// Substring then throws.
        /// </summary>
        private void ParseStringForModelAndCompany(string FullModelName, out string Company, out string ModelName)
        {
            var splitted = FullModelName.Substring(0, FullModelName.IndexOf('.')).Split('\\');
            if (splitted.Length > 1)
            {
                Company = splitted[0];
                ModelName = splitted[1];
            }
            else
            {
                Company = splitted[0];
                ModelName = splitted[0];
            }
        }

        /// <summary>
        /// Parses length-prefixed TXT records: one length byte, then that many bytes of
        /// "key=value". Only the first matching key from the list is stored, and a repeated key
        /// keeps its first value.
        /// </summary>
        private Dictionary<string, string> ParseParameter(string param)
        {
            var Параметры = new Dictionary<string, string>();
            byte[] b = Encoding.UTF8.GetBytes(param);
            int offset = 0;

            var keys = new[] {"model", "modelname", "name", "manufact", "device", "brand", "Mac"};

            while (offset < param.Length)
            {
                int TextLenght = b[offset++];

                var tempstring = Encoding.UTF8.GetString(b, offset, TextLenght);

                offset += TextLenght;

                // Only entries with exactly one '=' are used, so an entry whose value itself
                // contains '=' is skipped.
                var temp = tempstring.Split('=');

                if (temp.Length == 2)
                {
                    var k = temp[0].ToLower();
                    // Both key and value are lowercased, so the stored values never keep their
                    // original case.
                    var v = temp[1].ToLower();

                    foreach (var key in keys)
                    {
                        // Keys are matched as case-insensitive substrings in list order.
                        // "modelname=X" is therefore stored under "model", because that key comes
                        // first and is contained in "modelname", and "manufacturer" is stored
                        // under "manufact".
                        if (k.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) == -1) continue;

                        if (!Параметры.ContainsKey(key)) Параметры.Add(key, v);
                        break;
                    }
                }
            }

            return Параметры;
        }

        /// <summary>
        /// Starts the executable at the given path with the argument -server, without a shell or
        /// window, then registers it with a new tracker; Start throws if the file cannot be
        /// launched.
        /// </summary>
        private void OpenBonjourConnect(string mdnsInfo)
        {
            ProcessStartInfo processInfo = new ProcessStartInfo(mdnsInfo, "-server")
            {
                RedirectStandardOutput = false,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            Process process = new Process { StartInfo = processInfo };

            process.Start();

            this.BonjourProcess = new ChildProcessTracker();
            BonjourProcess.AttachProcess(process);
        }
    }
}

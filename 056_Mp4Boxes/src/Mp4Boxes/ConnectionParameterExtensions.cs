using System;
using System.Linq;
using System.Text.RegularExpressions;
using Gardalor.RealTimeFrameProviding;
using System.Net;

using Basic.Utils.Network;

namespace Mp4Boxes
{
    /// <summary>
    /// Extension helpers that read connection settings such as host, port, channel, credentials and
    /// feature flags from ConnectionParameters.
    /// </summary>
    public static class ConnectionParameterExtensions
    {

        /// <summary>
        ///     IP address of the device taken from <see cref="ConnectionParameters.Address"/>.
        /// </summary>
        public static string GetHost(this ConnectionParameters parameters)
        {
            return AddressHelper.GetIpAddress(parameters.Address);
        }

        /// <summary>
        /// Извлечение порта из строки адреса
        /// </summary>
        public static int GetPort(this ConnectionParameters parameters, int defaultPort = 80)
        {
            // A secure connection moves the fallback to 443 and overrides any default passed by
            // the caller.
            if (parameters.IsSecure())
            {
                defaultPort = 443;
            }
            // An address with no explicit port yields null or empty here, so the default is used;
            // a non-numeric port makes int.Parse throw FormatException.
            var port = AddressHelper.GetAddressPart(parameters.Address, AddressPart.Port, null);
            return string.IsNullOrEmpty(port) ? defaultPort : int.Parse(port);
        }


        /// <summary>
        /// Returns false when the flag cannot be read, so devices that lack the member are treated
        /// as non-secure.
        /// </summary>
        public static bool IsSecure(this ConnectionParameters parameters)
        {
            try
            {
                // The flag is read through a separate method, so a MissingMethodException from a
                // missing member surfaces inside this try block and not in the caller.
                return parameters.ReadSecureConnectionFlag();
            }
            catch (MissingMethodException ex) // for compatibility with old devices
            {
                return false;
            }
        }



        /// <summary>
        ///     Login for connection to device by network
        /// </summary>
        public static NetworkCredential GetNetworkCredential(this ConnectionParameters parameters)
        {
            return new NetworkCredential(parameters.Login, parameters.Password);
        }

        /// <summary>
        /// Assumes FindPort returns a port for the descriptor's type; a null result throws here.
        /// </summary>
        public static int GetExternalNetworkPort(this ConnectionParameters parameters, ArchiveReadContext.PortDescriptor portDescriptor)
        {
            return parameters.ExternalNetworkPortStorage[portDescriptor.DefaultPort].PortValue;
        }

        #region ChannelNum related calculations

        /// <summary>
        /// <see cref="ConnectionParameters.ChannelNum"/> - is channel number of device starting from 1.
        /// This method return index of the channel starting from 0.
        /// This method calculates index of the channel for video devices.
        /// </summary>
        /// <returns>index of the channel starting from 0.</returns>
        public static int GetZeroBasedChannelNum(this ConnectionParameters parameters)
        {
            // Zero and negative values pass through unchanged. Example: 3 gives 2, 0 gives 0, and
            // -1 stays -1.
            return parameters.ChannelNum <= 0 ? parameters.ChannelNum : parameters.ChannelNum - 1;
        }



        /// <summary>
        ///     <see cref="ConnectionParameters.ChannelNum"/> - is channel number of device starting from 1.
        ///     A channel number of 0 is treated as the first channel.
        /// </summary>
        /// <returns>channel number starting from 1.</returns>
        public static int GetChannelNum(this ConnectionParameters parameters)
        {
            // Only zero is remapped; negative channel numbers are returned as they are.
            return parameters.ChannelNum == 0 ? 1 : parameters.ChannelNum;
        }
		#endregion


        /// <summary>
        ///     Takes login and password from an rtsp address.
        /// </summary>
        public static void ParseCredentialsFromUrl(this ConnectionParameters parameters)
        {
            var rtspscheme = "rtsp://";
            if (!parameters.Address.StartsWith(rtspscheme))
            {
                return;
            }

            var match = Regex.Match(parameters.Address.Substring(rtspscheme.Length).TrimStart('@'), @"(?<login>^[^:@]*)?:?(?<password>[^@]*)?@");

            if (!match.Success)
            {
                return;
            }

            var rtspLogin = match.Groups["login"].Value;
            var rtspPassword = match.Groups["password"].Value;
            // The password is masked in the log on purpose; only the login is written.
            LogHelper.Logger.Info($"Auth data parsed from rtsp connection string. Login = {rtspLogin}, password = *** ");

            // Overwrites any credentials set before, including with empty strings when the URL has
            // an empty login or password.
            parameters.Login = rtspLogin;
            parameters.Password = rtspPassword;
        }



        /// <summary>
        /// Falls back to false and logs a warning when the server cannot report analyst settings.
        /// </summary>
        public static bool IsCameraBuiltInAnalystEnabled(this ConnectionParameters parameters, Guid analystId)
        {
            try
            {
                return parameters.ReadCameraBuiltInAnalystEnabled(analystId);
            }
            catch (MissingMethodException ex) // for compatibility with old devices
            {
                LogHelper.LogWarning($"Can not determine if camera builtin analyst is enabled ({analystId}). Suppose it is disabled. Probably new DevicePack is installed on old server.");
                return false;
            }
        }


        public static bool HasAnyCameraBuiltInAnalystEnabled(this ConnectionParameters parameters)
        {
            try
            {
                return parameters.ReadAnyCameraBuiltInAnalystEnabled();
            }
            catch (MissingMethodException ex) // for compatibility with old devices
            {
                LogHelper.LogWarning("Can not determine if any camera builtin analyst is enabled. Suppose it is disabled. Probably new DevicePack is installed on old server.");
                return false;
            }
        }





        private static bool ReadSecureConnectionFlag(this ConnectionParameters parameters)
        {
            return parameters.IsSecureConnectionEnabled;
        }

        private static bool ReadCameraBuiltInAnalystEnabled(this ConnectionParameters parameters, Guid analystId)
        {
            // A null settings array counts as disabled, not as an error.
            return parameters.EnabledCameraBuiltInAnalystsSettings?.Any(settings => settings.Id == analystId) == true;
        }

        private static bool ReadAnyCameraBuiltInAnalystEnabled(this ConnectionParameters parameters)
        {
            // A null array compares as false through the lifted operator.
            return parameters.EnabledCameraBuiltInAnalystsSettings?.Length > 0;
        }


    }
}

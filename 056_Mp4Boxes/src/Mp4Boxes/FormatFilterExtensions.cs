/*
 * Extension methods that register video format requests with a plugin host, one request per
 * format, after checking each format against a list.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Gardalor.Config;
using Gardalor.Frames;
using Gardalor.IpDevices.Registration;
using PluginContracts;

namespace Mp4Boxes
{
    public static class FormatFilterExtensions
    {
        /// <summary>
        /// Holds every defined VideoStreamFormats value, so the check rejects only numbers cast to
        /// the enum that match no defined member.
        /// </summary>
        private static readonly VideoStreamFormats[] supportedFormats = (VideoStreamFormats[])Enum.GetValues(typeof(VideoStreamFormats));
        
        public static void AddIfFormatSupported(this IPluginHost host, FormatRequest request)
        {
            if (supportedFormats.Contains(request.Format))
            {
                host.AddFormat(request);
            }
        }

        public static void AddSupportedFormats(this IPluginHost host, Guid id, VideoStreamFormats[] formats, NetworkConnectionTypes connectionType, ConnectionCallback callback)
        {
            // Each format gets its own request sharing the same id, connection type and callback;
            // an empty array adds nothing.
            foreach (var videoStreamFormats in formats)
            {
                var formatRequest = new FormatRequest
                {
                    Id = id,
                    Format = videoStreamFormats,
                    ConnectionType = connectionType,
                    Callback = callback
                };
                host.AddIfFormatSupported(formatRequest);
            }
        }
    }
}

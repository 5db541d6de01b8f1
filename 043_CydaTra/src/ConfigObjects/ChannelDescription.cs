using System;
using Gardalor.Config;

namespace CydaTra.ConfigObjects
{
    /// <summary>
    /// A channel of the server config as the client sees it (read from a ChannelInfo element).
    /// </summary>
    public class ChannelDescription
    {
        public Guid Id;
        public string Name;
        public string Description;
        public string DeviceInfo;
        public Guid AttachedToServer;
        public bool AllowedArchive;
        public bool IsArchivingEnabled;
        public bool IsSoundOn;
        public bool IsSoundArchivingEnabled;
        public bool IsPtzOn;
        public VideoStreamFormats MainStreamFormat;
        public VideoStreamFormats AlternativetreamFormat;
        public RotationModes MainStreamRotationMode;
        public RotationModes AltStreamRotationMode;

        /// <summary>
        /// Set once an H.264 stream of this channel proved too large to play; MJPEG is asked then.
        /// </summary>
        public bool DisableH264;

        public bool RequestH264()
        {
            return LibState.EnableH264 && !DisableH264;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

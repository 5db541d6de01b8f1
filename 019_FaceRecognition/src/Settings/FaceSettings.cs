/*
 * Groups the per-channel settings and the general settings into one serializable object; the
 * parameterless constructor fills both with fresh default instances.
 */
namespace FaceRecognition.Settings
{
    using System;
    using System.Reflection;

    [Serializable]
    [Obfuscation(Exclude = true)]
    public class FaceSettings
    {
        public FaceSettings()
        {
            ChannelSettings = new ChannelSettings();
            GeneralSettings = new GeneralSettings();
        }

        public IChannelSettings ChannelSettings { get; set; }

        public GeneralSettings GeneralSettings { get; set; }
    }
}

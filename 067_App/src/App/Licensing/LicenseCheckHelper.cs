using Gardalor.Config;

namespace App.Licensing
{
    /// <summary>
    /// Names of the counted licence elements as the logs and the excess lists carry them (not localized).
    /// </summary>
    internal static class LicenseCheckHelper
    {
        public static string GetLicElementNotLocalizedName(CountedLicElements element)
        {
            switch (element)
            {
                case CountedLicElements.CamerasUnlimited: return "Cameras";
                case CountedLicElements.SoundChannels: return "Sound channels";
                case CountedLicElements.PTZChannels: return "PTZ channels";
                case CountedLicElements.PlateRecognChannels: return "Plate recognition channels";
                case CountedLicElements.AutoMarshalChannels: return "Light plate recognition channels";
                case CountedLicElements.PeopleCntChannels: return "People counting channels";
                case CountedLicElements.ReservedChannels: return "Reserved channels";
                case CountedLicElements.ClusterSM: return "Cluster servers";
                default: return element.ToString();
            }
        }
    }
}

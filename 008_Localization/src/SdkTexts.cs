/*
 * Maps SDK-level texts to static properties, each calling
 * LocalizationStore.GetInstance().GetString with a fixed key under "BrirarelSDK." on every read,
 * with no caching and no nested groups; lines follow the order of the key.
 */
using System;
using System.Text;
using Localization;
namespace Localization
{
    /// <summary>
    /// Keys here sit directly under "BrirarelSDK." and several property names reorder or recase the
    /// key's words.
    /// </summary>
    public static class SdkTexts
    {
        public static String CameraPortId { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.CameraPortId"); } }
        public static String CameraPortValue { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.CameraPortValue"); } }
        /// <summary>
        /// The key entry puts "Established" first, which is why this line follows CameraPortValue.
        /// </summary>
        public static String AnalogCameraConnectionEstablished { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.EstablishedAnalogCameraConnection"); } }
        public static String InputPort { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.InputPort"); } }
        /// <summary>
        /// Only the case differs here: the key uses "MD", the property "Md".
        /// </summary>
        public static String MdEventZoneNum { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.MDEventZoneNum"); } }
        public static String PortActivated { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.PortActivated"); } }
        public static String PortDeactivated { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.PortDeactivated"); } }
        public static String ShelfDefaultName { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.ShelfDefaultName"); } }
        public static String ZoneDefaultName { get { return LocalizationStore.GetInstance().GetString("BrirarelSDK.ZoneDefaultName"); } }
    }
}

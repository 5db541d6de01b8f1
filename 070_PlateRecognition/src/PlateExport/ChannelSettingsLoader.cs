/*
 * Applies overrides from an XML file to a channel settings object that the caller already holds,
 * leaving every other value as it was. TryLoadFromFile returns false when the file is missing and
 * otherwise deserializes the whole file into a separate ChannelSettings instance. It then copies
 * each field only if that field passes its own "is set" test. The copied fields are written into a
 * one-line summary, which is logged on success. Any exception is logged and turned into a false
 * result.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace PlateExport
{
    public static class ChannelSettingsLoader
    {
        /// <summary>
        /// Changes channelSettings field by field and never replaces it. The file is fully
        /// deserialized before the first assignment, so an unreadable or malformed file leaves the
        /// caller's settings untouched and returns false.
        /// </summary>
        public static bool TryLoadFromFile(ref AutoVPRSPlugin.ChannelSettings channelSettings, string filePath)
        {
            // A missing file is a normal case: the method returns false without logging anything.
            if (!File.Exists(filePath))
            {
                return false;
            }

            try
            {
                var serializer = new XmlSerializer(typeof(AutoVPRSPlugin.ChannelSettings));
                AutoVPRSPlugin.ChannelSettings dynamicChannelSettings;
                // The file is opened read-only, and the using block closes the stream before any
                // settings are applied.
                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    dynamicChannelSettings =
                        (AutoVPRSPlugin.ChannelSettings) serializer.Deserialize(fileStream);
                    fileStream.Close();
                }

                // Each applied field is appended to this text with three spaces after it. The text
                // is logged only when the whole method succeeds.
                string logMessage = "Apply dynamic settings from ChannelSettings.xml: ";

                // These three fields use -1 to mean "not given". For example, DynamicOutputTimeout
                // = -1 in the file keeps the caller's value, while 0 overwrites it with 0.
                if (dynamicChannelSettings.DynamicOutputTimeout != -1)
                {
                    channelSettings.DynamicOutputTimeout = dynamicChannelSettings.DynamicOutputTimeout;
                    logMessage += "DynamicOutputTimeout: " + dynamicChannelSettings.DynamicOutputTimeout + "   ";
                }
                if (dynamicChannelSettings.DynamicDurationWithoutAccess != -1)
                {
                    channelSettings.DynamicDurationWithoutAccess =
                        dynamicChannelSettings.DynamicDurationWithoutAccess;
                    logMessage += "DynamicDurationWithoutAccess: " +
                                  dynamicChannelSettings.DynamicDurationWithoutAccess + "   ";
                }
                if (dynamicChannelSettings.DynamicComparableTimeMax != -1)
                {
                    channelSettings.DynamicComparableTimeMax = dynamicChannelSettings.DynamicComparableTimeMax;
                    logMessage += "DynamicComparableTimeMax: " +
                                  dynamicChannelSettings.DynamicComparableTimeMax + "   ";
                }
                // This flag is copied only when it is true. A false in the file therefore cannot
                // turn off a flag that is already on.
                if (dynamicChannelSettings.PlateExtraAngleAnalise)
                {
                    channelSettings.PlateExtraAngleAnalise = dynamicChannelSettings.PlateExtraAngleAnalise;
                    logMessage += "PlateExtraAngleAnalise: " +
                                  dynamicChannelSettings.PlateExtraAngleAnalise + "   ";
                }
                // The scale factors, pixel sizes, threshold and the Cyrillic flag below are
                // applied only when they are above zero. A value of 0 or a negative value in the
                // file is ignored.
                if (dynamicChannelSettings.PlateScaleFactorWidth > 0)
                {
                    channelSettings.PlateScaleFactorWidth = dynamicChannelSettings.PlateScaleFactorWidth;
                    logMessage += "PlateScaleFactorWidth:" + dynamicChannelSettings.PlateScaleFactorWidth + "   ";
                }
                if (dynamicChannelSettings.PlateScaleFactorHeight > 0)
                {
                    channelSettings.PlateScaleFactorHeight = dynamicChannelSettings.PlateScaleFactorHeight;
                    logMessage += "PlateScaleFactorHeight:" + dynamicChannelSettings.PlateScaleFactorHeight + "   ";
                }
                if (dynamicChannelSettings.PlatePixSizeMin > 0)
                {
                    channelSettings.PlatePixSizeMin = dynamicChannelSettings.PlatePixSizeMin;
                    logMessage += "PlatePixSizeMin:" + dynamicChannelSettings.PlatePixSizeMin + "   ";
                }
                if (dynamicChannelSettings.PlatePixSizeMax > 0)
                {
                    channelSettings.PlatePixSizeMax = dynamicChannelSettings.PlatePixSizeMax;
                    logMessage += "PlatePixSizeMax:" + dynamicChannelSettings.PlatePixSizeMax + "   ";
                }
                if (dynamicChannelSettings.ImageThreshold > 0)
                {
                    channelSettings.ImageThreshold = dynamicChannelSettings.ImageThreshold;
                    logMessage += "ImageThreshold:" + dynamicChannelSettings.ImageThreshold + "   ";
                }
                if (dynamicChannelSettings.ShouldBelarusPlateBeTranslatedFromCyrillic > 0)
                {
                    channelSettings.ShouldBelarusPlateBeTranslatedFromCyrillic =
                        dynamicChannelSettings.ShouldBelarusPlateBeTranslatedFromCyrillic;
                    logMessage += "ShouldBelarusPlateBeTranslatedFromCyrillic:" +
                                  dynamicChannelSettings.ShouldBelarusPlateBeTranslatedFromCyrillic + "   ";
                }
                // These two fields have no guard and are always copied. If the file leaves them
                // out, the deserialized object's default value overwrites the caller's value.
                channelSettings.DynamicOutputFrameCount = dynamicChannelSettings.DynamicOutputFrameCount;
                logMessage += "DynamicOutputFrameCount: " + dynamicChannelSettings.DynamicOutputFrameCount + "   ";
                channelSettings.DynamicComparableSymbolsMin = dynamicChannelSettings.DynamicComparableSymbolsMin;
                logMessage += "DynamicComparableSymbolsMin: " + dynamicChannelSettings.DynamicComparableSymbolsMin + "   ";

                SdkServices.Logger.LogInfo(logMessage);
                return true;
            }
            catch (Exception ex)
            {
                // Catches every failure, including XML that does not match the ChannelSettings
                // shape. It logs the path and the exception and reports false.
                SdkServices.Logger.LogError("Failed to count ChannelSettings from the file " + filePath + "; " + ex);
                return false;
            }
        }
    }
}

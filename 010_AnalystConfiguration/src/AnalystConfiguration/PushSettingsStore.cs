/*
 * Persists the push device list as indented XML in PushConfig.xml under the common app-data
 * folder. It uses XmlSerializer for List<MobilePushDeviceInfo> and passes UTF-8 bytes through
 * AppEnvironment.FileSystem. Both methods catch every exception, log it to the "MobilePush" logger
 * and report failure only through the return value: false from SaveDevices, an empty list from
 * LoadMobilePushSettings. The load path never returns null.
 */
extern alias rp055;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MobilePushDeviceInfo = rp055::Gardalor.MobilePushDeviceInfo;

namespace AnalystConfiguration
{
    public class PushSettingsStore
    {
        /// <summary>
        /// Resolved once per store instance, in a MobilePush subfolder of the common app-data path.
        /// </summary>
        private readonly string _filePath = Path.Combine(AppEnvironment.AppPaths.GetCommonAppDataPath(), "MobilePush\\PushConfig.xml");

        public bool SaveDevices(List<MobilePushDeviceInfo> list)
        {
            try
            {
                // The XML is built in a StringBuilder first, so the file is written in a single
                // SaveData call and only after serialization has succeeded.
                var xmlFile = new StringBuilder();

                var writer = new XmlTextWriter(new StringWriter(xmlFile))
                {
                    Formatting = Formatting.Indented
                };

                writer.WriteRaw("");

                var serializer = new XmlSerializer(typeof(List<MobilePushDeviceInfo>));
                serializer.Serialize(writer, list);

                var xString = xmlFile.ToString();
                var xBytes = Encoding.UTF8.GetBytes(xString);

                AppEnvironment.FileSystem.SaveData(_filePath, xBytes);

                return true;
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "can't save push settings");

                return false;
            }
        }

        public List<MobilePushDeviceInfo> LoadMobilePushSettings()
        {
            try
            {
                // A missing file gives an empty list without a log entry.
                if (!File.Exists(_filePath))
                {
                    return new List<MobilePushDeviceInfo>();
                }

                var xLoadedBytes = AppEnvironment.FileSystem.LoadData(_filePath);
                var xLoadedString = Encoding.UTF8.GetString(xLoadedBytes);

                // XmlResolver is cleared, so this reader does not resolve external resources while
                // parsing.
                var reader = new XmlTextReader(new StringReader(xLoadedString))
                {
                    XmlResolver = null
                };
                var serializer = new XmlSerializer(typeof(List<MobilePushDeviceInfo>));

                serializer.Deserialize(reader);
                var xmlString = xLoadedString;

                var list = (List<MobilePushDeviceInfo>)serializer.Deserialize(new StringReader(xmlString));

                // A null result from the serializer also becomes an empty list.
                return list ?? new List<MobilePushDeviceInfo>();
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "can't load push settings");
            }

            return new List<MobilePushDeviceInfo>();
        }
    }
}

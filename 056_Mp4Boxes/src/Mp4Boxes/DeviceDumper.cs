/*
 * Extends StreamDumper with a shared lookup of dumpers by key and with writing device description
 * files. DumpPath and DumpParser build a string key from their two arguments and fetch or create a
 * DeviceDumper through InstanceCache2, so every call with the same key gets the same instance.
 * Both, like CreateParserInfo, are marked Conditional on DUMP, so calls to them are removed unless
 * that symbol is defined. WriteDeviceInfo sets the static DumpDirectory shared by all dumpers, so
 * it has to run before CreateParserInfo, which writes into that directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using Gardalor;
using Gardalor.Config;
using Basic.Parsing.TransportLevel;

namespace Mp4Boxes
{
    public class DeviceDumper : StreamDumper
    {
        /// <summary>
        /// Carries the two arguments into the factory passed to the cache; CreateDumper runs only
        /// when the key is not yet cached.
        /// </summary>
        private sealed class DumpPathContext
        {
            public string Prefix;
            public string Suffix;

            internal DeviceDumper CreateDumper()
            {
                return new DeviceDumper(Prefix, Suffix);
            }
        }

        private sealed class ParserDumpContext
        {
            public string Label;
            public ParserType Parser;

            internal DeviceDumper CreateDumper()
            {
                return new DeviceDumper(Label, Parser);
            }
        }

        [Conditional("DUMP")]
        public static void DumpPath(string context, string name, ref DeviceDumper helper)
        {
            var dumpContext = new DumpPathContext
            {
                Prefix = context,
                Suffix = name
            };
            // The key is a plain concatenation: prefix "cam" and name "1video" give "cam1video",
            // the same key as "cam1" and "video", so such pairs share one dumper.
            var key = dumpContext.Prefix + dumpContext.Suffix;
            helper = InstanceCache2.GetOrAdd<DeviceDumper>(key, dumpContext.CreateDumper);
        }

        /// <summary>
        ///     Под ключом = address+parserType
        /// </summary>
        /// <param name="address"></param>
        /// <param name="parserType"></param>
        /// <param name="helper"></param>
        [Conditional("DUMP")]
        public static void DumpParser(string address, ParserType parserType, ref DeviceDumper helper)
        {
            var dumpContext = new ParserDumpContext
            {
                Label = address,
                Parser = parserType
            };
            // The enum is appended by its name, so label "dev1" with RtpParser gives the key
            // "dev1RtpParser".
            var key = dumpContext.Label + dumpContext.Parser;
            helper = InstanceCache2.GetOrAdd<DeviceDumper>(key, dumpContext.CreateDumper);
        }

        public DeviceDumper(string context, string name) : base(context, name)
        {
        }

        /// <summary>
        /// Uses the parser enum name as the dump name, so the files opened by StreamDumper are
        /// named like RtpParser.src and RtpParser.res.
        /// </summary>
        protected DeviceDumper(string context, ParserType parserType) : base(context, parserType.ToString())
        {
        }

        public static void WriteDeviceInfo(string context, Guid deviceId, StreamTypes streamType,
            VideoStreamFormats videoStreamFormat, string brandName, string deviceName, string firmware, string comment)
        {
            // This method has no Conditional attribute, so its calls always stay in the build and
            // only the run-time flag DumpEnabled turns it off.
            if (!DumpEnabled)
            {
                return;
            }

            // Overwrites the static DumpDirectory for every dumper, giving <context>/<stream type
            // name>/<format name>/Sample.
            DumpDirectory = Path.Combine(GetStreamDirectory(context, streamType, videoStreamFormat), "Sample");
            if (!Directory.Exists(DumpDirectory))
            {
                Directory.CreateDirectory(DumpDirectory);
            }
            else
            {
                // An existing directory is emptied so that files from an earlier run don't mix
                // with the new sample.
                DirectoryCleaner.ClearDirectory(DumpDirectory);
            }

            using (var dumpFile = File.Create(Path.Combine(DumpDirectory, "SubStreamInfo.xml")))
            {
                var serializer = new XmlSerializer(typeof(AdditionalDeviceInfo));
                serializer.Serialize(dumpFile, new AdditionalDeviceInfo(streamType, videoStreamFormat));
            }

            var devId = "DeviceId: " + deviceId + "\r\n";
            var brand = "Brand: " + brandName + "\r\n";
            // Null or empty device name, firmware and comment are written as "None".
            var model = "Model: " + FormatCameraParameter(deviceName) + "\r\n";
            var selectedModel = "SelectedModel: " + ModelNameRegistry.GetModelName(deviceId) + "\r\n";
            var firmw = "FirmwareVersion: " + FormatCameraParameter(firmware) + "\r\n";
            // The timestamp is in UTC, in day.month.year_hour.minute.second form.
            var dt = "Date: " + $"{DateTime.UtcNow:dd.MM.yyyy_HH.mm.ss}" + "\r\n";
            var comm = "Comment: " + FormatCameraParameter(comment) + "\r\n";
            // DeviceInfo.txt goes into the context directory itself, not into the Sample
            // directory; WriteAllText replaces any earlier copy.
            var path = Path.Combine(context, "DeviceInfo.txt");
            var fileInfo = devId + brand + model + selectedModel + firmw + dt + comm;
            File.WriteAllText(path, fileInfo);
        }

        [Conditional("DUMP")]
        private void CreateParserInfo(ParserType parserType)
        {
            if (!DumpEnabled)
            {
                return;
            }

            using (var dumpFile = File.Create(Path.Combine(DumpDirectory, "ParserInfo.xml")))
            {
                var serializer = new XmlSerializer(typeof(ParserType));
                serializer.Serialize(dumpFile, parserType);
            }
        }

        private static string FormatCameraParameter(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return "None";
            }

            return param;
        }

        public static string GetStreamDirectory(string context, StreamTypes streamType, VideoStreamFormats format)
        {
            // The stream type adds its enum name and the format adds its mapped name, which gives
            // two nested folder levels under context.
            return Path.Combine(context, streamType.ToString(), VideoFormatNames.GetFormatName(format));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using PluginContracts;
using Gardalor.Archiving;
using Localization;

// The host side of 030: the host services the heat-map report reads
// (data folder, log lines, the server's plan images), the settings base and reader, the
// archive intervals reader, and the heat-map report texts (008 keys Plugins.HeatMaps.*).
namespace PluginContracts
{
    /// <summary>
    /// Marks a type of the plug-in that travels serialized between server and clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
    public class PluginComponentAttribute : Attribute
    {
    }
}

namespace HeatMaps.Common
{
    public static class HeatMapImageExtensions
    {
        /// <summary>
        /// Bits per pixel of a channel picture (ImageFrame holds 24-bit pixels, 3 bytes each).
        /// </summary>
        public static int EpFJBByuYPU(this ImageFrame image) => 24;
    }
}

namespace HeatMapCaching
{
    public static class HeatMapHostExtensions
    {
        /// <summary>
        /// The server's data folder (its own folder).
        /// </summary>
        public static string sLV5grjvQ1l(this PluginHostEnvironment environment) => environment.BaseDirectory;

        public static void GardalorError(this PluginNamedLog log, Exception exception, string message) => log.f9y57Vlv7Ml(exception, message);

        public static void GardalorError(this PluginNamedLog log, string message) => log.JKJ57BlyxgT(message);

        /// <summary>
        /// The language of the texts (the culture of the current user interface).
        /// </summary>
        public static CultureInfo n79oDz7UQxd(this LocalizationStore store) => CultureInfo.CurrentUICulture;

        private static readonly ConditionalWeakTable<IPluginRegistrar, ProtectedServices> Services = new ConditionalWeakTable<IPluginRegistrar, ProtectedServices>();

        /// <summary>
        /// The host's services behind its sign-in: one set per host.
        /// </summary>
        public static ProtectedServices Protected(this IPluginRegistrar host) => Services.GetValue(host, h => new ProtectedServices(h.GetEnvironment().BaseDirectory));
    }

    public class ProtectedServices
    {
        private readonly PlanImageStore _images;

        public ProtectedServices(string dataFolder)
        {
            _images = new PlanImageStore(Path.Combine(dataFolder, "PlanImages"));
        }

        public PlanImageStore ImagesForPlans() => _images;
    }

    /// <summary>
    /// The server's floor-plan pictures: the file named by the picture's id in the plan-images folder.
    /// </summary>
    public class PlanImageStore
    {
        private readonly string _folder;

        public PlanImageStore(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// The picture's bytes, or null when the server has none under that id.
        /// </summary>
        public byte[] GetImageFromURI(Guid imageId)
        {
            if (!Directory.Exists(_folder))
                return null;
            var file = Directory.GetFiles(_folder, imageId.ToString("D") + ".*").FirstOrDefault();
            return file == null ? null : File.ReadAllBytes(file);
        }
    }

    /// <summary>
    /// Base of the settings objects of a report.
    /// </summary>
    public abstract class SettingsBase
    {
    }

    /// <summary>
    /// Reads stored settings (binary serialized); a plug-in overrides it to map old stored types.
    /// </summary>
    public class SettingsSerializer
    {
        public virtual object Deserialize(byte[] data) => BinaryDeserializer.ijIo3ZTZ0hq(data, null);
    }

    /// <summary>
    /// Binary reading of stored settings through the binder that limits the types.
    /// </summary>
    public static class BinaryDeserializer
    {
        public static object ijIo3ZTZ0hq(byte[] data, SerializationBinder binder)
        {
            using (var stream = new MemoryStream(data))
                return new BinaryFormatter { Binder = binder }.Deserialize(stream);
        }
    }
}

namespace m7PtxAxH3O98Jrwsbct
{
    /// <summary>
    /// Reads the archive's recorded intervals of channels (the client's archive-interval source).
    /// </summary>
    public abstract class ArchiveIntervalReader
    {
        public abstract Task<List<ArchiveDateTimeInterval>> D8Z5rt3w9VB(List<Guid> channels, DateTime from, DateTime to);
    }

    /// <summary>
    /// The recorded time range of a channel's archive.
    /// </summary>
    public class ArchiveTimeRange
    {
        private readonly DateTime _start;
        private readonly DateTime _end;

        public ArchiveTimeRange(Guid channelId, DateTime start, DateTime end, Guid typeId)
        {
            ChannelId = channelId;
            _start = start;
            _end = end;
            TypeId = typeId;
        }

        public Guid ChannelId { get; }

        public Guid TypeId { get; }

        public DateTime cjv34YP4oDg() => _start;

        public DateTime XUk37nq4UXq() => _end;
    }
}

namespace LocalizedTexts
{
    /// <summary>
    /// The heat-map report texts (008 keys Plugins.HeatMaps.*).
    /// </summary>
    public static class LocalizedStrings
    {
        public static class ReportStrings
        {
            // Legend title over the 0..100 scale.
            public static string HeatMapScaleAxisY() => PluginStrings.HeatMapKeys.ActivityPercentage();

            // Time mode needs each snapshot's period.
            public static string WarnMessageToUser() => PluginStrings.HeatMapKeys.WrongNormMode();

            // The time range lies outside the hours and days asked for.
            public static string VWbvj0MxF7X() => PluginStrings.HeatMapKeys.WarnWrongTime();

            // No archive frame for the background.
            public static string GZyvjAiVEIj() => PluginStrings.HeatMapKeys.WarnNoArchive();

            // No heat-map data in the time range.
            public static string E5TvjiIj9my() => PluginStrings.HeatMapKeys.WarnNoData();

            // Labels of the criteria text: from, to, hours, days of the week.
            public static string TDnv4oogRgZ() => PluginStrings.HeatMapKeys.HeatMapGuiKeys.HeatMapReportKeys.From();

            public static string sj8v4HE6IO3() => PluginStrings.HeatMapKeys.HeatMapGuiKeys.HeatMapReportKeys.HoursTo();

            public static string g7Hv4u7rVue() => PluginStrings.HeatMapKeys.HeatMapGuiKeys.HeatMapReportKeys.Hours();

            public static string OvTv4YSh51Q() => PluginStrings.HeatMapKeys.HeatMapGuiKeys.HeatMapReportKeys.DaysOfWeek();
        }
    }
}

namespace HeatMapCaching
{
    /// <summary>
    /// The search asked for cannot be answered with the stored data (the message says why).
    /// </summary>
    [Serializable]
    public class WrongSearchParamsException : Exception
    {
        public WrongSearchParamsException(string message) : base(message)
        {
        }
    }
}

using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>An export job: its sources, each written to the output path of the same index, and how.</summary>
    public class ExportJobSettings
    {
        /// <summary>option1 and option2 are kept as the callers give them (false, true); no caller tells their meaning.</summary>
        public ExportJobSettings(List<ExportSource> sources, bool withSound, Gardalor.Archiving.ArchiveExport.ExportType exportType, List<string> outputPaths,
            double fps, string userName, string deviceInfo, TimeZoneInfo timeZone, bool option1, bool option2, bool useTimestamps, bool addHvc1TagForHevc,
            bool isQueued)
        {
            Sources = sources;
            WithSound = withSound;
            ExportType = exportType;
            OutputPaths = outputPaths;
            Fps = fps;
            UserName = userName;
            DeviceInfo = deviceInfo;
            TimeZone = timeZone;
            Option1 = option1;
            Option2 = option2;
            UseTimestamps = useTimestamps;
            AddHvc1TagForHevc = addHvc1TagForHevc;
            IsQueued = isQueued;
        }

        public List<ExportSource> Sources { get; }
        public bool WithSound { get; }
        public Gardalor.Archiving.ArchiveExport.ExportType ExportType { get; }
        public List<string> OutputPaths { get; }
        public double Fps { get; }
        public string UserName { get; }
        public string DeviceInfo { get; }
        public TimeZoneInfo TimeZone { get; }
        public bool Option1 { get; }
        public bool Option2 { get; }
        /// <summary>The frames' times written into the picture.</summary>
        public bool UseTimestamps { get; }
        public bool AddHvc1TagForHevc { get; }
        public bool IsQueued { get; }
    }
}

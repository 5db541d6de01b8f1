using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Common;
using Gardalor.ScheduledReports;

// The face module's texts (read from 008's language files, keys FaceStorage.*) and the
// scheduled reports' formatting helpers (file names and headers from the archive's channel names,
// report colours, the report's time intervals).
namespace Localization
{
    public static class Resources
    {
        private static string Text(string key) => LocalizationStore.GetInstance().GetString("FaceStorage." + key);

        public static string QueueIsFull() => Text("QueueIsFull");
        public static string GetReportTitle() => Text("ReportTitle");
        public static string FaceListReportTitle() => Text("FaceListReportTitle");
        public static string Emotion() => Text("Emotion");
        public static string EmotionConfidence() => Text("EmotionConfidence");

        public static class AuthorizationMessages
        {
            public static string NoTransactionActive() => Text("NoTransactionActive");
            public static string GetStorageNotLoadedMessage() => Text("StorageNotLoaded");
            public static string StorageNotReady() => Text("StorageNotReady");
            public static string GetLicenseError() => Text("LicenseError");
        }

        public static class FaceMessages
        {
            public static string ErrorOccured() => Text("ErrorOccured");
            public static string GetInvalidDataFormat() => Text("InvalidDataFormat");
            public static string UnknownError() => Text("UnknownError");
            public static string CommandFailed() => Text("CommandFailed");
            public static string GetRandomGeneratedFacesGroupName() => Text("RandomGeneratedFacesGroup");
            public static string GetCustomPersonsGroupName() => Text("CustomPersonsGroup");
        }

        public static class ReportLabels
        {
            public static string Angry() => Text("Report.Angry");
            public static string Fear() => Text("Report.Fear");
            public static string Happy() => Text("Report.Happy");
            public static string Sad() => Text("Report.Sad");
            public static string RecognizedFaces() => Text("Report.RecognizedFaces");
            public static string FromGroup() => Text("Report.FromGroup");
            public static string FromGroups() => Text("Report.FromGroups");
            public static string UnrecognizedFaces() => Text("Report.UnrecognizedFaces");
            public static string UnrecognizedFacesNote() => Text("Report.UnrecognizedFacesNote");
            public static string DetailsCaption() => Text("Report.DetailsCaption");
        }
    }

    public static class FaceResources
    {
        public static class FaceTableLabels
        {
            public static string FullName() => LocalizationStore.GetInstance().GetString("FaceStorage.Report.FullName");
            public static string Groups() => LocalizationStore.GetInstance().GetString("FaceStorage.Report.Groups");
        }
    }

    public static class CommonResources
    {
        public static class TableLabels
        {
            public static string Date() => LocalizationStore.GetInstance().GetString("FaceStorage.Report.Date");
            public static string Time() => LocalizationStore.GetInstance().GetString("FaceStorage.Report.Time");
        }
    }
}

namespace ArchiveSearch
{
    public static class CsvFormatting
    {
        /// <summary>
        /// The channel's name in the archive, else its id.
        /// </summary>
        public static string BuildFileName(Guid channelId, IArchiveService archive)
        {
            var info = archive?.GetChannelInfos(channelId)?.FirstOrDefault();
            return info?.Name ?? channelId.ToString();
        }

        public static string BuildHeader(IScheduledReportSettings settings, string title, IArchiveService archive, Guid channelId)
        {
            return title + " - " + BuildFileName(channelId, archive) + " (" + settings.Period + ")";
        }

        public static string GetReportCaption(IScheduledReportSettings settings, string title)
        {
            return title + " (" + settings.Period + ")";
        }
    }

    /// <summary>
    /// The report's time intervals; none set means none.
    /// </summary>
    public class TimeIntervalParser
    {
        private readonly List<TimeInterval> _intervals;

        public TimeIntervalParser(List<TimeInterval> intervals)
        {
            _intervals = intervals;
        }

        public List<TimeInterval> Parse() => _intervals == null ? new List<TimeInterval>() : _intervals.ToList();
    }
}

namespace FaceStorage
{
    internal static class ReportColors
    {
        public static string HeaderColor() => "#3d5a80";
        public static string TableBorderColor() => "#3d5a80";
        public static string CellBorderColor() => "#c0c0c0";
        public static string PrimaryRowColor() => "#ffffff";
        public static string AlternateRowColor() => "#eef2f7";
    }
}

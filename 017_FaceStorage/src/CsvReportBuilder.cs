/*
 * Turns batches of face events into one CSV text per batch, each paired with a file name built
 * from the batch's channel. BuildCsvReports walks the batches in order and calls BuildCsv for
 * each. BuildCsv writes a header line from CsvFormatting, a semicolon-separated column line and
 * one row per event. When only recognized faces are requested, it drops events outside the
 * selected groups. A fixed report-type GUID adds emotion and confidence columns to the column line
 * and to every row, and the settings must be a FaceRecognitionScheduledReportSettings because
 * BuildCsv casts them unchecked.
 */
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using ArchiveQueries;
using ArchiveSearch;
using FaceRecognition.Common;
using FaceRecognition.Events;
using FaceRecognition.Settings;
using Localization;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

namespace FaceStorage
{
    internal class CsvReportBuilder
    {
        public List<CsvReport> BuildCsvReports(IScheduledReportSettings settings, List<FaceEventBatch> batches, Gardalor.Common.IArchiveService reader, Guid reportTypeId)
        {
            List<CsvReport> reports = new List<CsvReport>();
            foreach (FaceEventBatch batch in batches)
            {
                string content = BuildCsv(settings, batch, reader, batch.ChannelId, reportTypeId);
                CsvReport report = new CsvReport(CsvFormatting.BuildFileName(batch.ChannelId, reader), content);
                reports.Add(report);
            }
            return reports;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Покрывается тестами.")]
        private static string BuildCsv(IScheduledReportSettings settings, FaceEventBatch batch, Gardalor.Common.IArchiveService reader, Guid channelId, Guid reportTypeId)
        {
            // The capacity is only a starting size of about 30 bytes per event; the stream grows
            // as needed, and an empty batch starts with an empty buffer.
            using (MemoryStream stream = new MemoryStream(30 * batch.Events.Count))
            {
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    string title = Resources.FaceListReportTitle();
                    title = CsvFormatting.BuildHeader(settings, title, reader, channelId);
                    // Direct cast: any other IScheduledReportSettings implementation throws
                    // InvalidCastException here, after the header has been built.
                    FaceRecognitionScheduledReportSettings faceSettings = (FaceRecognitionScheduledReportSettings)settings;
                    writer.WriteLine(title);
                    string line = "Time;Groups;Name";
                    if (reportTypeId == Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"))
                    {
                        line += ";Emotion;EmotionConfidence";
                    }

                    writer.WriteLine(line);
                    List<string> groupNames = faceSettings.Groups.Select(group => group.Name).ToList();
                    foreach (var faceEvent in batch.Events)
                    {
                        // With an empty group selection IsInSelectedGroups returns true, so
                        // nothing is skipped; whether the face was identified is not checked here.
                        if (faceSettings.ShowOnlyRecognizedFaces && !IsInSelectedGroups(faceEvent, groupNames))
                        {
                            continue;
                        }

                        // Row layout: local time in the general "G" pattern, the raw Groups text,
                        // then last, first and patronymic names joined by spaces.
                        line = faceEvent.EventTime.ToLocalTime().ToString("G") + ";" + faceEvent.Groups + ";" + $"{faceEvent.LastName} {faceEvent.FirstName} {faceEvent.Patronymic}";
                        if (reportTypeId == Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"))
                        {
                            // Confidence is scaled and truncated, so 0.876 becomes 87. The
                            // dictionary holds only two emotions, and its indexer throws
                            // KeyNotFoundException for any other value.
                            line += $";{EmotionNames[(FaceEmotion)faceEvent.Emotion]};{(int)(faceEvent.EmotionConfidence * 100d)}";
                        }

                        writer.WriteLine(line);
                    }

                    // Flush moves the writer's buffered text into the stream; without it ToArray
                    // could miss the end of the report.
                    writer.Flush();
                    return Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);
                }
            }
        }

        /// <summary>
        /// The labels are resolved once, when the type initializes, so they keep the language
        /// active at that moment. The keys are boxed FaceEmotion values, which compare by value.
        /// </summary>
        private static Dictionary<Enum, string> EmotionNames = new Dictionary<Enum, string>
        {
            { FaceEmotion.Happiness, Resources.ReportLabels.Happy() },
            { FaceEmotion.Sadness, Resources.ReportLabels.Sad() }
        };

        /// <summary>
        /// Splits the comma-separated group list and trims surrounding spaces, so "A, B" gives "A" and
        /// "B". Throws if Groups is null.
        /// </summary>
        private static List<string> SplitGroups(FaceDetectedNotifyEvent faceEvent)
        {
            List<string> groups = new List<string>();
            string groupsText = faceEvent.Groups;
            if (groupsText.Length > 0)
            {
                foreach (string group in groupsText.Split(','))
                {
                    groups.Add(group.Trim());
                }
            }

            return groups;
        }

        private static bool IsInSelectedGroups(FaceDetectedNotifyEvent faceEvent, List<string> selectedGroups)
        {
            // An empty selection accepts every event. Otherwise at least one trimmed event group
            // must equal a selected name, case-sensitively; the selected names themselves are not
            // trimmed.
            if (selectedGroups.Count > 0)
            {
                List<string> eventGroups = SplitGroups(faceEvent);
                if (eventGroups.Count > 0 && eventGroups.Intersect(selectedGroups).ToList().Count > 0)
                {
                    return true;
                }

                return false;
            }

            return true;
        }
    }
}

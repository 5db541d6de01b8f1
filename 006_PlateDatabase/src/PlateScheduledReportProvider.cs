/*
 * Turns batches of plate recognition events into semicolon-separated CSV reports, one per batch.
 * Each report is named after the channel resolved from the batch id and starts with a localized
 * header followed by a fixed column row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using AutoVPRSPlugin;
using AutoVPRSPlugin.Core.Events;

namespace PlateDatabase
{
    internal class PlateScheduledReportProvider
    {
        /// <summary>
        /// Always Csv, matching the CsvReport objects built below.
        /// </summary>
        public ScheduledReportType ReportType => ScheduledReportType.Csv;

        /// <summary>
        /// Each batch becomes one report whose name comes from the batch id, resolved through
        /// channelInfoSource. An empty batch list yields an empty result.
        /// </summary>
        public List<CsvReport> BuildReports(IScheduledReportSettings settings, List<PlateExport.PlateEventBatch> channelEvents, Framework.ChannelInfoSource channelInfoSource)
        {
            var reports = new List<CsvReport>();
            foreach (var channel in channelEvents)
            {
                var csvData = CreateCsv(settings, channel, channelInfoSource, channel.GetBatchId());
                var report = new CsvReport(Replication.ReportFormatter.GetChannelName(channel.GetBatchId(), channelInfoSource), csvData);
                reports.Add(report);
            }
            return reports;
        }

        public string GetReportTitle(IScheduledReportSettings settings)
        {
            return Replication.ReportFormatter.GetTitle(settings, ReportLocalization.ReportLanguage.GetCurrent());
        }

        /// <summary>
        /// Rows go to an in-memory UTF-8 stream and come back as a string. The capacity of 30 bytes
        /// per event is only an initial size, and the stream grows as needed.
        /// </summary>
        private static string CreateCsv(IScheduledReportSettings settings, PlateExport.PlateEventBatch channel, Framework.ChannelInfoSource channelInfoSource, Guid channelId)
        {
            using (var stream = new MemoryStream(30 * channel.GetPlateEvents().Count))
            {
                using (var streamWriter = new StreamWriter(stream, System.Text.Encoding.UTF8))
                {
                    var header = Replication.ReportFormatter.CreateHeader(settings, ReportLocalization.ReportLanguage.GetCurrent(), channelInfoSource, channelId);
                    streamWriter.WriteLine(header);
                    // Column order here must match the field order written for each event below.
                    streamWriter.WriteLine("Time;Group;PlateNumber;Name;Direction");
                    // Each item is cast to PlateRecognizedEvent; an item of another type would
                    // throw InvalidCastException.
                    foreach (PlateRecognizedEvent item in channel.GetPlateEvents())
                    {
                        var caption = Framework.EnumFormatter.Format(typeof(Directions), item.Direction, AppEnvironment.DirectionTranslations.Values).ToString();
                        // Time is the local event time in the general "G" format of the current
                        // culture. The name field is last name, a space, then first name.
                        streamWriter.WriteLine(((RawEvent)item).EventTime.ToLocalTime().ToString("G") + ";" + item.Groups + ";" + item.PlateText + ";" + item.LastName + " " + item.FirstName + ";" + caption);
                    }
                    // Flushing pushes buffered text into the stream before it is read; without it,
                    // trailing rows could be missing from the result.
                    streamWriter.Flush();
                    return System.Text.Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);
                }
            }
        }
    }
}

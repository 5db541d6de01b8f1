/*
 * Turns per-location people-counting intervals into HTML report bodies, one string per location.
 * BuildReportBodies casts each location's records and passes them to CreateReportFromChannelData.
 * That method resolves the channel name, then runs BuildGlobalTotal and BuildReportTable on one
 * shared StringBuilder. BuildGlobalTotal writes the totals and opens the table with its header
 * row. BuildReportTable groups the records by local date, writes the data rows and closes the
 * table, so the two must run in that order.
 */
using System;
using ReportTimeZone = Gardalor.Common.IArchiveService;
using System.Linq;
using System.Collections.Generic;
using Gardalor.ScheduledReports;
using System.Text;
using Gardalor.Archiving;

namespace PeopleCountingPlugin
{
    /// <summary>
    /// Класс создания отчетов по данным подсчета людей.
    /// </summary>
    internal class ScheduledReportBuilder
    {
        /// <summary>
        /// Cell templates: {0} takes TdStyle, an opening td tag left without its closing bracket so
        /// the bgcolor attribute and '&gt;' can follow. {2:T} prints a time in the current
        /// culture's long time pattern, and {3} supplies the closing tag.
        /// </summary>
        private const string TdTimeFormat = "{0} bgcolor={1}>{2:T}{3}";
        private const string TdFormat = "{0} bgcolor={1}>{2}{3}";

        /// <summary>
        /// A complete header cell with the header background, so a caption can follow directly.
        /// </summary>
        private static readonly string TdFlag = "<td bgcolor=" + HtmlColors.GetHeaderBackground() +
                                                " style=\"padding: 4px 12px; border: 2px solid " + HtmlColors.GetCellBorder() + "\">";
        private static readonly string TdStyle = "<td style=\"padding: 4px 12px; border: 2px solid " + HtmlColors.GetCellBorder() + "\"";
        /// <summary>
        /// Captions are fetched once, at type initialisation, and reused for the totals lines and
        /// the header row.
        /// </summary>
        private static readonly string StartCaption = ReportLabels.GetStartCaption();
        private static readonly string EndCaption = ReportLabels.GetEndCaption();
        private static readonly string OutCaption = HtmlLabels.GetOutCaption();
        private static readonly string InCaption = HtmlLabels.GetInCaption();
        private static readonly string TotalCaption = ReportLabels.GetTotalCaption();

        /// <summary>
        /// Тип отчета по умолчанию.
        /// </summary>
        public ScheduledReportType DefaultReportType => default(ScheduledReportType);

        /// <summary>
        /// Создать тела отчетов по данным каждой точки учета.
        /// </summary>
        /// <param name="settings">Настройки отчёта</param>
        /// <param name="scheduledReportData">Данные для отчета</param>
        /// <param name="timeZone">Часовой пояс отчета</param>
        /// <returns>HTML-код отчетов</returns>
        public List<string> BuildReportBodies(IScheduledReportSettings settings, List<LocationReportData> scheduledReportData, ReportTimeZone timeZone)
        {
            // Each location yields one body, in input order. The explicit cast throws for any
            // record that cannot be converted to PeopleCountInterval.
            return scheduledReportData.Select(locationData => CreateReportFromChannelData(
                                              locationData.GetRecords().Select(rec => (PeopleCountInterval) rec).ToList(),
                                              settings,
                                              locationData.GetLocationId(),
                                              timeZone))
                                      .ToList();
        }

        /// <summary>
        /// Создать заголовок отчета.
        /// </summary>
        /// <param name="settings">Настройки отчёта</param>
        /// <returns>Заголовок отчета</returns>
        public string BuildReportTitle(IScheduledReportSettings settings)
        {
            // The title text comes from the schedule options and is formatted together with the
            // report settings.
            return ReportFormatting.ReportTextHelper.FormatReportTitle(settings, ScheduleOptions.GetReportTitle());
        }

        /// <summary>
        /// Отрисовка таблицы итоговых данных.
        /// </summary>
        /// <param name="data">Записи данных для создания итога</param>
        /// <param name="settings">Настройки отчёта</param>
        /// <param name="builder">Построитель HTML-кода</param>
        /// <param name="channelName">Имя канала</param>
        private static void BuildGlobalTotal(IEnumerable<PeopleCountInterval> data, IScheduledReportSettings settings,
            StringBuilder builder, string channelName)
        {
            // The running totals are kept in a PeopleCountRecord spanning the report period and
            // starting from zero counts.
            var totalIn = new PeopleCountRecord();
            totalIn.SetStartTime(settings.Period.StartTimeUtc);
            totalIn.SetEndTime(settings.Period.EndTimeUtc);
            totalIn.SetEnteredCount(0L);
            totalIn.SetExitedCount(0L);

            // Example: intervals with in/out counts of 5/3 and 2/4 give totals of 7 and 7, while
            // an empty sequence prints 0 and 0.
            foreach(var rec in data)
            {
                totalIn.SetEnteredCount(totalIn.GetEnteredCount() + rec.GetInCount());
                totalIn.SetExitedCount(totalIn.GetExitedCount() + rec.GetOutCount());
            }

            builder.AppendLine("<font face=\"Open Sans\" color=\"black\">");
            // The channel name is inserted into the HTML unchanged.
            builder.AppendLine("<b>" + channelName + "</b><br>");
            builder.AppendLine(string.Format("{0} {1}: <b>{2}</b><br>", InCaption, TotalCaption, totalIn.GetEnteredCount()));
            builder.AppendLine(string.Format("{0} {1}: <b>{2}</b><p>", OutCaption, TotalCaption, totalIn.GetExitedCount()));
            builder.Append("</font>");

            // The table and its header row are opened here but not closed; BuildReportTable
            // appends the data rows and the closing table tag.
            builder.AppendLine($"<table cellspacing=0 style=\"border-collapse: collapse; border: 3px solid {HtmlColors.GetTableBorder()}; font-family : Open Sans\">");
            builder.Append("<tr bgcolor=" + HtmlColors.GetHeaderBackground() + " style=\"color:white\">");

            builder.AppendLine($"{TdFlag}{HtmlLabels.GetDateCaption()}</td>" +
                               $"{TdFlag}{StartCaption}</td>" +
                               $"{TdFlag}{EndCaption}</td>" +
                               $"{TdFlag}{InCaption}</td>" +
                               $"{TdFlag}{OutCaption}</td></tr>");
        }

        /// <summary>
        /// Создать отчёт по данным посетителей точки учета
        /// </summary>
        /// <param name="records">Записи данных подсчета людей для создания отчета</param>
        /// <param name="settings">Настройки отчёта</param>
        /// <param name="channelId">Идентификатор канала</param>
        /// <param name="timeZone">Часовой пояс отчета</param>
        /// <returns>HTML-код отчёта по каналу</returns>
        private static string CreateReportFromChannelData(IReadOnlyCollection<PeopleCountInterval> records, IScheduledReportSettings settings,
                                                          Guid channelId, ReportTimeZone timeZone)
        {
            // The capacity is a rough estimate of 100 characters per record; with no records it
            // starts at zero and grows as needed.
            var builder = new StringBuilder(100 * records.Count);

            // The name comes from the channel list of the service passed as timeZone. The location
            // id must match one of those channels, because Name is read straight from the Find
            // result.
            string channelName = timeZone.GetChannels(null)
                                         .Find(ch => ch.Id == channelId).Name;

            // Totals and header go first, because the table rows are appended after them.
            BuildGlobalTotal(records, settings, builder, channelName);
            BuildReportTable(records, builder);

            return builder.ToString();
        }

        /// <summary>
        /// Блок форматированной таблицы таймштампов.
        /// </summary>
        /// <param name="records">Записи данных для вставки в блок форматированной таблицы таймштампов.</param>
        /// <param name="builder">Строитель HTML отчета.</param>
        private static void BuildReportTable(IEnumerable<PeopleCountInterval> records, StringBuilder builder)
        {
            Dictionary<DateTime, List<PeopleCountInterval>> recordDates = ProcReportDateRecords(records);

            // The colour flag flips after every row and is not reset for each day, so shading
            // alternates across the whole table.
            bool reportColorSwitch = true;
            foreach(var recordDay in recordDates)
            {
                for(var recordNumByDay = 0; recordNumByDay < recordDay.Value.Count; recordNumByDay++)
                {
                    var record = recordDay.Value[recordNumByDay];
                    string rowColor = reportColorSwitch ? HtmlColors.GetWhite() : HtmlColors.GetLightGray();
                    string dateColor = HtmlColors.GetWhite();
                    // Only a day's first row gets the date cell, which spans all of that day's
                    // rows. With three records on one day, the first row carries rowspan="3" and
                    // the next two start directly with their time cells.
                    string dateCaption = recordNumByDay == 0
                                             ? string.Format("<td bgcolor={0} style=\"padding: 4px 12px; vertical-align:top; border: 2px solid {1}\" rowspan=\"{2}\">{3:d}{4}",
                                                 dateColor, HtmlColors.GetCellBorder(), recordDay.Value.Count, recordDay.Key, "</td>")
                                             : "";

                    builder.Append("<tr>" + dateCaption);

                    // The end column shows one second before the interval end, so an interval
                    // ending at 11:00:00 appears as 10:59:59.
                    builder.Append(string.Format(TdTimeFormat, TdStyle, rowColor, record.GetStart().ToLocalTime(), "</td>") +
                                   string.Format(TdTimeFormat, TdStyle, rowColor, (record.GetEnd() - TimeSpan.FromSeconds(1)).ToLocalTime(), "</td>"));

                    builder.AppendLine(string.Format(TdFormat, TdStyle, rowColor, record.GetInCount(), "</td>") +
                                       string.Format(TdFormat, TdStyle, rowColor, record.GetOutCount(), "</td>") +
                                       "</tr>");

                    reportColorSwitch = !reportColorSwitch;
                }
            }

            builder.AppendLine("</table>");
        }

        /// <summary>
        /// Сгруппировать записи по локальным датам.
        /// </summary>
        /// <param name="records">Записи данных подсчета людей.</param>
        /// <returns>Записи с локальным временем, сгруппированные по дням.</returns>
        private static Dictionary<DateTime, List<PeopleCountInterval>> ProcReportDateRecords(IEnumerable<PeopleCountInterval> records)
        {
            // Keys are local calendar dates; values hold copies of the records with their start
            // and end converted to local time.
            var recordDates = new Dictionary<DateTime, List<PeopleCountInterval>>();

            foreach(var record in records)
            {
                // The key is the local date of the interval start, so an interval that crosses
                // local midnight is listed under the day it began.
                DateTime day = record.GetStart().ToLocalTime().Date;
                var localRecord = new PeopleCountInterval(record.GetStart().ToLocalTime(),
                                                          record.GetEnd().ToLocalTime(),
                                                          record.GetInCount(),
                                                          record.GetOutCount());

                // Records keep their input order within each day.
                if(recordDates.ContainsKey(day))
                {
                    recordDates[day].Add(localRecord);
                }
                else
                {
                    recordDates[day] = new List<PeopleCountInterval> { localRecord };
                }
            }

            return recordDates;
        }
    }
}

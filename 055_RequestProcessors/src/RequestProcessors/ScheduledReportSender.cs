/*
 * Writes one scheduled report result to disk under a folder taken from the send settings, in a
 * format chosen by the result's report type. SendAsync builds a base path from that folder, the
 * analyst's analytic name and the current time, and stores the result in a field.
 * ScheduledReportsToFile then picks one writer for CSV, HTML table, HTML chart or XLSX output.
 * Each writer casts the stored result to its own type and logs and returns without writing if the
 * cast fails. Files are opened so that a name that already exists throws instead of being
 * overwritten.
 */
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using StreamBuffers;

namespace RequestProcessors
{
    class ScheduledReportSender : IScheduledReportSender<FileScheduledReportSettingsForSend>
    {

        /// <summary>
        /// Set by SendAsync and then read by every writer, so it must be assigned before
        /// ScheduledReportsToFile runs.
        /// </summary>
        IScheduledReportResult ScheduledReportResult;

        public async Task SendAsync(IScheduledReportResult scheduledReportResult, FileScheduledReportSettingsForSend sendSettings,
            CancellationToken cancellationToken)
        {
            ScheduledReportResult = scheduledReportResult;
            Guid analyticId = sendSettings.AnalystId;
            Dictionary<Guid, string> dAnalytics = ServerCore.AnalyticNameCatalog.GetAnalyticNames(ServerCore.AnalyticsQueryCatalog.GetReportAnalyticTypes());
            if (!dAnalytics.ContainsKey(analyticId))
            {
                // A missing id is only logged; the report is still written, with an empty analytic
                // name.
                ServerCore.LoggerFactory.LogErr($"3401E189-EA2B-42CE-9799-23F223FDE48C, Getting name of analytic with id {analyticId} was failed");

            }
            string sAnalyticName = dAnalytics.ContainsKey(analyticId) ? dAnalytics[analyticId] : string.Empty;
            // With folder "D:\Reports" and name "Gate", the base is "D:\Reports\Gate_" plus the
            // formatted time; with an empty name, Path.Combine returns the folder alone, giving
            // "D:\Reports_" plus the time.
            string filePath = Path.Combine(sendSettings.FilePath, sAnalyticName) + "_" + DateTime.Now.ToString(ServerCore.DateFormats.ReportPeriodFileNameTemplate);

            await ScheduledReportsToFile(filePath, cancellationToken);
        }

        async Task ScheduledReportsToFile(string filePath, CancellationToken cancellationToken)
        {
            // A report type not listed here falls through the switch and writes nothing.
            switch (ScheduledReportResult.ReportType)
            {
                case ScheduledReportType.Csv:
                    await GetCsvFileStreams(filePath, cancellationToken);
                    break;

                case ScheduledReportType.Table:
                    await GetHtmlTableFileStream(filePath, cancellationToken);
                    break;

                case ScheduledReportType.Chart:
                    await GetHtmlChartFileStream(filePath, cancellationToken);
                    break;

                case ScheduledReportType.Xlsx:
                    await GetXlsxFileStream(filePath, cancellationToken);
                    break;
            }
        }

        async Task GetXlsxFileStream(string filePath, CancellationToken cancellationToken)
        {
            XlsxReportResult xlsxReportResult = ScheduledReportResult as XlsxReportResult;
            if (xlsxReportResult == null)
            {
                ServerCore.LoggerFactory.LogErr("8CA13B6F-F145-4084-B7ED-2E900CD9938C, Error while cast reports result to xlsx");
                return;
            }
            List<string> lFilenames = new List<string>();
            // Each byte array becomes a separate .xlsx file.
            foreach (var x in xlsxReportResult.XlsxBytes)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // The list passed in holds the earlier names with ".xlsx" already appended, and "
                // ({0})" is the pattern handed over for numbering.
                string filename = Logging.UniqueNameFormatter.GetUniqueName(filePath, lFilenames, " ({0})") + ".xlsx";

                lFilenames.Add(filename);				

                // CreateNew throws if the file already exists rather than overwriting it.
                using (FileStream fileStream = new FileStream(filename, FileMode.CreateNew))
                {
                    await fileStream.WriteAsync(x, 0, x.Length, cancellationToken);
                }
            }
        }

        async Task GetCsvFileStreams(string filePath, CancellationToken cancellationToken)
        {
            CsvReportResult csvReportResult = ScheduledReportResult as CsvReportResult;
            if (csvReportResult == null)
            {
                ServerCore.LoggerFactory.LogErr("9EA52E34-8AAE-49D3-8F62-D0DEE465DDAD, Error while cast reports result to csv");
                return;
            }
            List<string> lFilenames = new List<string>();
            foreach (var x in csvReportResult.CsvReports)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Each run of characters that Windows does not allow in file names becomes a
                // single underscore, so "Gate:/North" becomes "Gate_North".
                string underscore = new Regex(@"[\\/:*?""<>|]+").Replace(x.CameraName, "_");

                // The unique-name check is given the paths already used, and is called with the
                // path built from the replaced camera name, so two cameras never share a file.
                string filename = Logging.UniqueNameFormatter.GetUniqueName(filePath + " " + underscore, lFilenames, " ({0})");

                string filename_ext = filename + ".csv";

                // Unlike the XLSX writer, the name is stored here without its ".csv" extension.
                lFilenames.Add(filename);

                using (StreamWriter fileStream = new StreamWriter(filename_ext))
                {
                    // Only the loop check above observes the token; this write does not take it.
                    await fileStream.WriteAsync(x.CsvString);
                }
            }
        }

        async Task GetHtmlTableFileStream(string filePath, CancellationToken cancellationToken)
        {
            HtmlTableReportResult htmlTableReportResult = ScheduledReportResult as HtmlTableReportResult;
            if (htmlTableReportResult == null)
            {
                ServerCore.LoggerFactory.LogErr("FC67B5A5-188B-4FD5-B94E-83016A4AB184, Error while cast reports result to HTML table");
                return;
            }
            string filename = filePath + ".html";
            // Fragments are joined with no separator, so an empty list leaves just the summary in
            // the body.
            string html = string.Join(string.Empty, htmlTableReportResult.HtmlFormattedStrings);
            string htmlDocument = "<html><head><meta charset=\"utf-8\"></head><body>" + htmlTableReportResult.ResultSummary + html + "</body></html>";
            byte[] bytes = Encoding.UTF8.GetBytes(htmlDocument);
            // A single file named after the base path; a second run with the same timestamp would
            // throw here.
            using (FileStream fileStream = new FileStream(filename, FileMode.CreateNew))
            {
                await fileStream.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
            }
        }

        async Task GetHtmlChartFileStream(string filePath, CancellationToken cancellationToken)
        {
            ChartReportResult chartReportResult = ScheduledReportResult as ChartReportResult;
            if (chartReportResult == null)
            {
                ServerCore.LoggerFactory.LogErr("D5BB4558-A9ED-4CC2-A730-C8B4AB421114, Error while cast reports result to HTML charts");
                return;
            }
            string filename = filePath + ".html";
            int counter = 0;
            string charts = string.Empty;
            foreach (var x in chartReportResult.Charts)
            {
                // The counter is incremented before use, so images are numbered from 1, and each
                // img tag points at the PNG saved just below.
                charts += string.Format("{0} <img src=\"file:///{1}\\{2}.png\" /><br>", x.GetTitle(), filePath, ++counter);
                // The images go in a folder named like the HTML file without its extension.
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                // The PNG is named by the same counter as the tag, which keeps the link and the
                // file in step.
                using (FileStream fileStream = new FileStream(Path.Combine(filePath, counter + ".png"), FileMode.CreateNew))
                {
                    // The saved picture is built by ChartImageRenderer from the chart's image
                    // width, height and time zone id, not by saving the chart's own image.
                    ChartImageRenderer.CreateImage(x.GetImage().Width, x.GetImage().Height, x.GetTimeZoneInfoId()).Save(fileStream, ImageFormat.Png);
                }

            }
            // A "<br>" separates the summary from the charts, which the table writer does not add.
            string htmlDocument = "<html><head><meta charset=\"utf-8\"></head><body>" + chartReportResult.ResultSummary + "<br>" + charts + "</body></html>";
            byte[] bytes = Encoding.UTF8.GetBytes(htmlDocument);
            using (FileStream fileStream = new FileStream(filename, FileMode.CreateNew))
            {
                await fileStream.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
            }
        }
    }
}

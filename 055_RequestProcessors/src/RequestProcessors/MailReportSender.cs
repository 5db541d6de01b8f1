/*
 * Builds and sends a scheduled report by e-mail. SendAsync looks up the analytic's name by
 * settings.AnalystId, falling back to an empty name with a logged error. It has a new
 * ReportBodyBuilder turn the report result into MIME parts: an HTML summary first, then parts
 * chosen by report type. It then has MailMessageFactory wrap the parts with settings.MailInfo and
 * sends them through a mail client the engine context creates for the SMTP server's address. The
 * builder's _reportName is set in BuildMessageParts before any helper reads it for attachment file
 * names.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ServerCore;
using StreamBuffers;
using Logging;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using MimeKit;

namespace RequestProcessors
{
    internal class MailReportSender : IScheduledReportSender<MailScheduledReportSettingsForSend>
    {
        private readonly EngineContext _engineContext;

        public MailReportSender(EngineContext engineContext)
        {
            _engineContext = engineContext;
        }

        public async Task SendAsync(IScheduledReportResult reportResult, MailScheduledReportSettingsForSend settings, CancellationToken cancellationToken)
        {
	        var analyticId = settings.AnalystId;
	        // The name catalog is fetched again on every send, not cached.
	        var analyticNames = AnalyticNameCatalog.GetAnalyticNames(AnalyticsQueryCatalog.Instance);
	        var analyticNameExists = analyticNames.ContainsKey(analyticId);
	        if (!analyticNameExists)
	        {
		        LoggerFactory.LogError($"4531F2A1-2217-4B64-AF03-E1D0711B88AF, Getting name of analytic with id {analyticId} was failed");
	        }

	        // With a missing id the report name becomes "_" plus the timestamp, and the send still
	        // goes ahead.
	        var analyticName = analyticNameExists ? analyticNames[analyticId] : string.Empty;

	        var reportBodyBuilder = new ReportBodyBuilder();
	        // A fresh builder per send keeps _reportName from being shared between sends.
	        var mimeMessage = MailMessageFactory.CreateMessage(reportBodyBuilder.BuildMessageParts(reportResult, analyticName), settings.MailInfo);
            await _engineContext.CreateMailClient(settings.SmtpServer.ServerAdress).SendMailAsync(mimeMessage, settings.SmtpServer, cancellationToken);
        }
    }

    internal class ReportBodyBuilder
    {
	    private static readonly Encoding TextEncoding = Encoding.UTF8;

		/// <summary>
		/// Holds "&lt;analytic&gt;_&lt;timestamp&gt;" for the current build, used as the stem of
		/// every attachment file name.
		/// </summary>
		private string _reportName;

        public List<MimeEntity> BuildMessageParts(IScheduledReportResult reportResult, string analyticName)
        {
            _reportName = analyticName + "_" + DateTime.Now.ToString(DateFormats.ReportPeriodFileNameTemplate);
            var type = reportResult.ReportType;
            var list = new List<MimeEntity>();
            // Only '\n' is replaced, so the summary's line breaks show in the HTML part, while any
            // '\r' is left in place.
            var text = reportResult.ResultSummary.Replace('\n'.ToString(), "<br>");
            var mimeEntity = new TextPart("html") { Text = text };


            list.Add(mimeEntity);

            // Each report type must arrive as its matching result class, otherwise
            // InvalidCastException is thrown; an unlisted type throws ArgumentOutOfRangeException.
            switch (type)
            {
                case ScheduledReportType.Table:
                    if (!(reportResult is HtmlTableReportResult htmlTableReportResult))
                        throw new InvalidCastException(
                            $"Recieved {reportResult.GetType()} when expected {nameof(HtmlTableReportResult)}");
                    AddHtmlTableParts(htmlTableReportResult.HtmlFormattedStrings, list);
                    break;

                case ScheduledReportType.Chart:
                    if (!(reportResult is ChartReportResult chartReportResult))
                        throw new InvalidCastException(
                            $"Recieved {reportResult.GetType()} when expected {nameof(ChartReportResult)}");
                    AddChartParts(chartReportResult, list);
                    break;

                case ScheduledReportType.Csv:
                    if (!(reportResult is CsvReportResult csvReportResult))
                        throw new InvalidCastException(
                            $"Recieved {reportResult.GetType()} when expected {nameof(CsvReportResult)}");
                    AddCsvAttachments(csvReportResult.CsvReports, list);
                    break;

                case ScheduledReportType.Xlsx:
                    if (!(reportResult is XlsxReportResult xlsxReportResult))
                        throw new InvalidCastException(
                            $"Recieved {reportResult.GetType()} when expected {nameof(XlsxReportResult)}");
                    AddXlsxAttachments(xlsxReportResult.XlsxBytes, list);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return list;
        }

        private void AddChartParts(ChartReportResult chartReport, ICollection<MimeEntity> parts)
        {
            var num = 0;

            foreach (ChartItem chartForReportResult in chartReport.Charts)
            {
                var stream = new MemoryStream();
                ChartImageRenderer.CreateImage(chartForReportResult.GetSize().Width, chartForReportResult.GetSize().Height, chartForReportResult.GetBytes()).Save(stream, ImageFormat.Png);
                // Rewinds after Save, since the linked resource reads the PNG from the stream's
                // current position.
                stream.Position = 0;
                var bodyBuilder = new BodyBuilder();
                // The file name doubles as the Content-Id, so the img tag's cid reference matches
                // it; the second chart becomes "chart(2).png".
                var path = $"chart({++num}).png";
                var contentType = new ContentType("image", "png");

                MimeEntity mimeEntity = bodyBuilder.LinkedResources.Add(path, stream, contentType);
                mimeEntity.ContentId = path;
                bodyBuilder.HtmlBody = chartForReportResult.GetName() + "\n<p><img src=\"cid:" + mimeEntity.ContentId + "\">";
                // Each chart goes into its own body, holding its HTML and its linked image,
                // appended after the summary.
                parts.Add(bodyBuilder.ToMessageBody());
            }
        }

        private void AddHtmlTableParts(List<string> htmlStrings, ICollection<MimeEntity> parts)
        {
            var num = 0;

            foreach (var s in htmlStrings)
            {
                // Fragments over 92160 UTF-8 bytes (90 × 1024) go out as attachments instead of
                // inline parts. Only attachments advance num, so inline, large, inline, large
                // gives attachments (1) and (2).
                if (TextEncoding.GetByteCount(s) > 92160)
                {
                    AddHtmlAttachment(s, ++num, parts);
                    continue;
                }

                var textPart = new TextPart("html");
                textPart.SetText(TextEncoding, s);
                parts.Add(textPart);
            }
        }

        private void AddHtmlAttachment(string html, int number, ICollection<MimeEntity> parts)
        {
            // Wraps the fragment in a full document so the attachment opens on its own.
            var s = "<!DOCTYPE html><html><body>" + html + "</body></html>";
            var stream = new MemoryStream(TextEncoding.GetBytes(s)) { Position = 0 };
            // Gives, for example, "<analytic>_<timestamp> (1).html".
            var text = string.Format("{0} ({1}).html", _reportName, number);

            var mimePart = new MimePart("text", "html") { Content = new MimeContent(stream) };
            mimePart.ContentDisposition = new ContentDisposition("attachment");
            mimePart.ContentTransferEncoding = ContentEncoding.Base64;
            mimePart.FileName = text;

            parts.Add(mimePart);
        }

        private void AddCsvAttachments(List<CsvReport> csvReports, ICollection<MimeEntity> parts)
        {
            // Names already used in this message, passed to UniqueNameFormatter so repeated camera
            // names get a " ({0})"-style suffix.
            var source = new List<string>();
            foreach (var csvReport in csvReports)
            {
                var stream = new MemoryStream(TextEncoding.GetBytes(csvReport.CsvString)) { Position = 0 };
	            var uniqueName = UniqueNameFormatter.GetUniqueName(csvReport.CameraName, source, " ({0})");
                source.Add(uniqueName);
                // For example, "<analytic>_<timestamp> <camera>.csv".
                var text = _reportName + " " + uniqueName + ".csv";

                var mimePart = new MimePart("text", "csv") { Content = new MimeContent(stream) };
	            mimePart.ContentDisposition = new ContentDisposition("attachment");
                mimePart.ContentTransferEncoding = ContentEncoding.Base64;
                mimePart.FileName = text;
                parts.Add(mimePart);
            }
        }

        private void AddXlsxAttachments(List<byte[]> xlsxFiles, ICollection<MimeEntity> parts)
        {
            var num = 0;
            foreach (var bytes in xlsxFiles)
            {
                var stream = new MemoryStream(bytes) { Position = 0 };
                // Files are numbered from 1 in list order, for example "<analytic>_<timestamp>
                // (2).xlsx" for the second one.
                var text = $"{_reportName} ({++num}).xlsx";

                var mimePart = new MimePart("text", "xlsx") { Content = new MimeContent(stream) };
	            mimePart.ContentDisposition = new ContentDisposition("attachment");
                mimePart.ContentTransferEncoding = ContentEncoding.Base64;
                mimePart.FileName = text;
                parts.Add(mimePart);
            }
        }
    }
}

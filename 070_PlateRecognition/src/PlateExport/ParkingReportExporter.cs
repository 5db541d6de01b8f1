/*
 * Writes parked-vehicle records either to an Excel workbook or to semicolon-separated text, with
 * the same ten columns in both. ExportAsync takes the vehicles from a snapshot and runs one of two
 * synchronous writers on the thread pool. The Excel path builds a package through GetPackage,
 * InsertHeaders and InsertRow, then saves its bytes. The text path builds the whole file in memory
 * with BuildCsvText. Both paths share Headers and FormatSpan, and both end with a Total caption
 * line after the data rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using OfficeOpenXml;

namespace PlateExport
{
    public class ParkingReportExporter
    {
        /// <summary>
        /// Column captions in output order. InsertRow and BuildCsvText fill cells in this same
        /// order, so adding or moving a header needs matching changes in both.
        /// </summary>
        private static readonly List<string> Headers = new List<string>
        {
            BarrierReasons.Captions.LocalizedCaptions.PlateTextHeader,
            BarrierReasons.Captions.LocalizedCaptions.EntryDateHeader,
            BarrierReasons.Captions.LocalizedCaptions.EntryTimeHeader,
            BarrierReasons.Captions.LocalizedCaptions.ExitDateHeader,
            BarrierReasons.Captions.LocalizedCaptions.ExitTimeHeader,
            BarrierReasons.HeaderCatalog.HeaderGroups.HeaderItems.ParkingDurationHeader,
            BarrierReasons.ColumnCatalog.ColumnGroups.ParkingZoneHeader,
            BarrierReasons.ExportLabels.ParkingGroupsHeader,
            BarrierReasons.Captions.LocalizedCaptions.MaxAllowedTimeHeader,
            BarrierReasons.Captions.LocalizedCaptions.Overstay
        };
        public async Task ExportAsync(ParkingZoneSnapshot report, PlateRecognition.Export.ReportExportFormat format, string fileName)
        {
            var events = report.GetVehicles().ToList();
            // Any format other than Xls is written as CSV.
            if (format == PlateRecognition.Export.ReportExportFormat.Xls)
            {
                await Task.Run(() => CreateXlsFile(events, fileName));
            }
            else
            {
                await Task.Run(() => CreateCsvFile(events, fileName));
            }
        }

        public byte[] ToExcelBytes(IReadOnlyList<ParkedVehicle> events)
        {
            // The package is disposed as soon as its bytes have been read.
            using var package = GetPackage(events);
            return package.GetAsByteArray();
        }

        private ExcelPackage GetPackage(IReadOnlyList<ParkedVehicle> events)
        {
            var package = new ExcelPackage();
            var sheet = package.Workbook.Worksheets.Add(BarrierReasons.ExportLabels.WorksheetName);
            // Row 1 holds the headers and data starts at row 2. After the loop, `row` points one
            // past the last data row, where the Total caption goes alone in column 1 with no sum.
            // With no events it lands in row 2.
            var row = 1;
            InsertHeaders(sheet, 1, row++);
            foreach (var reportEvent in events)
            {
                InsertRow(sheet, reportEvent, row++);
            }

            sheet.Cells[row, 1].Value = BarrierReasons.Captions.LocalizedCaptions.Total;
            return package;

        }

        public string BuildCsvText(IReadOnlyList<ParkedVehicle> events)
        {
            // The capacity assumes roughly 85 characters per row and only presizes the buffer.
            var sb = new StringBuilder(85 * events.Count);

            var headerString = string.Join(";", Headers);
            sb.AppendLine(headerString);
            foreach (var reportEvent in events)
            {
                // Groups are comma-joined here, while the Excel path puts each group on its own
                // line.
                var zoneGroups = string.Join(", ", reportEvent.Groups.Select(g => g.Name));
                // Entry date and time appear only when GetIsPermitted is true, exit date and time
                // only when GetIsExempt is true, and duration and overtime only when
                // GetHasParkingTime is true. Otherwise the Plug_None caption fills the cell.
                // ToLocalTime treats an Unspecified Kind as UTC.
                List<string> row = new List<string> { reportEvent.PlateText, reportEvent.GetIsPermitted() ? reportEvent.GetEntryTime().ToLocalTime().ToShortDateString() : BarrierReasons.ExportLabels.MissingValues.Plug_None };
                row.Add(reportEvent.GetIsPermitted() ? reportEvent.GetEntryTime().ToLocalTime().ToShortTimeString() : BarrierReasons.ExportLabels.MissingValues.Plug_None);
                row.Add(reportEvent.GetIsExempt() ? reportEvent.GetExitTime().ToLocalTime().ToShortDateString() : BarrierReasons.ExportLabels.MissingValues.Plug_None);
                row.Add(reportEvent.GetIsExempt() ? reportEvent.GetExitTime().ToLocalTime().ToShortTimeString() : BarrierReasons.ExportLabels.MissingValues.Plug_None);
                row.Add(reportEvent.GetHasParkingTime() ? FormatSpan(reportEvent.GetDuration()) : BarrierReasons.ExportLabels.MissingValues.Plug_None);
                row.Add(reportEvent.GetZoneSettings().ZoneName);
                row.Add(zoneGroups);
                row.Add(FormatSpan(TimeSpan.FromMinutes(reportEvent.GetZoneSettings().MaxAllowedTimeMinutes)));
                row.Add(reportEvent.GetHasParkingTime() ? FormatSpan(reportEvent.GetOvertime()) : BarrierReasons.ExportLabels.MissingValues.Plug_None);

                string rowString = string.Join(";", row);
                sb.AppendLine(rowString);
            }
            sb.AppendLine(BarrierReasons.Captions.LocalizedCaptions.Total);
            return sb.ToString();
        }

        private void CreateXlsFile(IReadOnlyList<ParkedVehicle> events, string fileName)
        {
            var bytes = ToExcelBytes(events);
            // FileMode.Create overwrites any existing file.
            using var file = new FileStream(fileName, FileMode.Create);
            file.Write(bytes, 0, bytes.Length);
        }

        private void InsertRow(ExcelWorksheet sheet, ParkedVehicle reportEvent, int row)
        {
            var zoneGroups = string.Join(Environment.NewLine, reportEvent.Groups.Select(g => g.Name));
            var maxTime = TimeSpan.FromMinutes(reportEvent.GetZoneSettings().MaxAllowedTimeMinutes);
            int column = 1;
            sheet.Cells[row, column++].Value = reportEvent.PlateText;
            sheet.Cells[row, column++].Value = reportEvent.GetIsPermitted() ? reportEvent.GetEntryTime().ToLocalTime().ToShortDateString() : BarrierReasons.ExportLabels.MissingValues.Plug_None;
            sheet.Cells[row, column++].Value = reportEvent.GetIsPermitted() ? reportEvent.GetEntryTime().ToLocalTime().ToShortTimeString() : BarrierReasons.ExportLabels.MissingValues.Plug_None;
            sheet.Cells[row, column++].Value = reportEvent.GetIsExempt() ? reportEvent.GetExitTime().ToLocalTime().ToShortDateString() : BarrierReasons.ExportLabels.MissingValues.Plug_None;
            sheet.Cells[row, column++].Value = reportEvent.GetIsExempt() ? reportEvent.GetExitTime().ToLocalTime().ToShortTimeString() : BarrierReasons.ExportLabels.MissingValues.Plug_None;
            sheet.Cells[row, column++].Value = reportEvent.GetHasParkingTime() ? FormatSpan(reportEvent.GetDuration()) : BarrierReasons.ExportLabels.MissingValues.Plug_None;
            sheet.Cells[row, column++].Value = reportEvent.GetZoneSettings().ZoneName;
            sheet.Cells[row, column++].Value = zoneGroups;
            sheet.Cells[row, column++].Value = FormatSpan(maxTime);
            // This last assignment leaves column at 10, the overstay column, which is then colored
            // when the record is overtime and has a parking time.
            sheet.Cells[row, column].Value = reportEvent.GetHasParkingTime() ? FormatSpan(reportEvent.GetOvertime()) : BarrierReasons.ExportLabels.MissingValues.Plug_None;
            if (reportEvent.GetIsOvertime() && reportEvent.GetHasParkingTime())
            {
                sheet.Cells[row, column].Style.Font.Color.SetColor(Color.OrangeRed);
            }
        }

        private static string FormatSpan(TimeSpan span)
        {
            // Hours come from TotalHours truncated to int, so days fold into hours. For example, 1
            // day 2 h 5 min 3 s gives 26:05:03, with minutes and seconds taken from the span's
            // components.
            return ((int)span.TotalHours).ToString("00") + span.ToString("\\:mm\\:ss");
        }

        private static void InsertHeaders(ExcelWorksheet sheet, int column, int row)
        {
            // Headers are written left to right, starting at the given column.
            int i = 0;
            foreach (var header in Headers)
            {
                sheet.Cells[row, i + column].Value = header;
                i++;
            }
        }

        private void CreateCsvFile(IReadOnlyList<ParkedVehicle> events, string fileName)
        {
            string csv = BuildCsvText(events);
            // Encoding.UTF8 makes WriteAllText write a byte-order mark before the text.
            File.WriteAllText(fileName, csv, Encoding.UTF8);
        }
    }
}

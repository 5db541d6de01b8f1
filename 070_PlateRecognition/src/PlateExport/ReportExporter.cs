/*
 * Exports a counting report as either an Excel workbook or two CSV files. ExportAsync reads the
 * report's chart data and table data once, then runs the chosen writer on a thread-pool task. The
 * workbook gets a general sheet from the chart buckets and a detailed sheet from the zone activity
 * rows, each with a header row. The CSV writers produce the same two tables as semicolon-separated
 * text. Both formats turn timestamps into local time with invariant-culture formatting and turn
 * directions into localized captions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AutoVPRSPlugin.Core.Events;
using BarrierReasons;
using OfficeOpenXml;
using PlateRecognition.Common;
using PlateRecognition.Export;

namespace PlateExport
{

	public class ReportExporter
	{
		/// <summary>
		/// Both report sequences are copied to lists before the background task starts, so the
		/// report itself is read only on the calling thread.
		/// </summary>
		public async  Task ExportAsync(CountingReport report, ReportExportFormat format, string outputPath)
		{
			var chartBuckets = report.ChartDataByZone().ToList();
			var activityRows = report.TableDataByZone().ToList();
			if (format == ReportExportFormat.Xls)
			{
				await Task.Run(delegate
				{
					WriteExcelFile(chartBuckets, activityRows, outputPath);
				});
			}
			else
			{
				await Task.Run(delegate
				{
					WriteCsvFiles(chartBuckets, activityRows, outputPath);
				});
			}
		}
		/// <summary>
		/// Disposes the package once its bytes are taken, because CreatePackage hands ownership to
		/// the caller.
		/// </summary>
		public byte[] BuildExcelBytes(IReadOnlyList<ChartBucket> buckets, IReadOnlyList<ZoneActivityRow> rows)
		{
			using (ExcelPackage excelPackage = CreatePackage(buckets, rows))
			{
				return excelPackage.GetAsByteArray();
			}
		}
		/// <summary>
		/// Row 1 of each sheet holds the headers and data starts at row 2. For example, three
		/// buckets fill rows 2 to 4 of the general sheet. The returned package is not disposed
		/// here.
		/// </summary>
		private ExcelPackage CreatePackage(IReadOnlyList<ChartBucket> buckets, IReadOnlyList<ZoneActivityRow> rows)
		{
			ExcelPackage excelPackage = new ExcelPackage();
			ExcelWorkbook workbook = excelPackage.Workbook;
			int i = 1;
			var excelWorksheet = workbook.Worksheets.Add(Captions.LocalizedCaptions.GeneralSheet());
			FillHeader(excelWorksheet, 1, i++, GeneralHeaders);
			foreach (var bucket in buckets)
			{
				FillGeneralRow(excelWorksheet, bucket, i++);
			}
			// The row counter restarts so the detailed sheet also puts its headers in row 1.
			i = 1;
			var excelWorksheet2 = workbook.Worksheets.Add(Captions.LocalizedCaptions.DetailedSheet());
			FillHeader(excelWorksheet2, 1, i++, DetailedHeaders);
			foreach (var row in rows)
			{
				FillDetailedRow(excelWorksheet2, row, i++);
			}
			return excelPackage;
		}
		/// <summary>
		/// Zones are joined with ", " here but with line breaks in the Excel cell. Fields are
		/// joined with ";" and not quoted. The capacity of 85 characters per row is only the
		/// starting size of the builder, which grows as needed.
		/// </summary>
		public string BuildGeneralCsv(IReadOnlyList<ChartBucket> buckets)
		{
			StringBuilder csv = new StringBuilder(85 * buckets.Count);
			string header = string.Join(";", GeneralHeaders);
			csv.AppendLine(header);
			
			foreach (var eventGroup in buckets)
			{
				string groupsJoin = string.Join(", ", eventGroup.Zones());
				
				var line = new List<string>()
				{
					eventGroup.StartDateTime().ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture), 
					eventGroup.EndDateTime().ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture),
					groupsJoin,
					eventGroup.Incoming().ToString(),
					eventGroup.Outgoing().ToString() 
				};
				string lineJoin = string.Join(";", line);
				csv.AppendLine(lineJoin);
			}
			
			return csv.ToString();
		}
		
		public string BuildDetailedCsv(IReadOnlyList<ZoneActivityRow> rows)
		{
			StringBuilder csv = new StringBuilder(85 * rows.Count);
			string header = string.Join(";", DetailedHeaders);
			csv.AppendLine(header);
			
			foreach (var eventGroup in rows)
			{
				// Car group names share one field, separated by ", ".
				string groupsJoin = string.Join(", ", 
					eventGroup.Groups.Select(g => g.Name));
				
				var line = new List<string>()
				{
					eventGroup.Time().ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture), 
					eventGroup.Zone(), 
					eventGroup.Count().ToString(),
					eventGroup.PlateText,
					groupsJoin,
					DirectionToString(eventGroup.Direction) 
				};
				string lineJoin = string.Join(";", line);
				csv.AppendLine(lineJoin);
			}

			return csv.ToString();
		}
		/// <summary>
		/// FileMode.Create replaces any existing file at filePath.
		/// </summary>
		private void WriteExcelFile(IReadOnlyList<ChartBucket> buckets, IReadOnlyList<ZoneActivityRow> rows, string filePath)
		{
			byte[] array = BuildExcelBytes(buckets, rows);
			using FileStream fileStream = new FileStream(filePath, FileMode.Create);
			fileStream.Write(array, 0, array.Length);
		}
		private static void FillGeneralRow(ExcelWorksheet sheet, ChartBucket bucket, int row)
		{
			// Several zones go into one cell, one per line.
			string text = string.Join(Environment.NewLine, bucket.Zones());
			int num = 1;
			sheet.Cells[row, num++].Value = bucket.StartDateTime().ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
			sheet.Cells[row, num++].Value = bucket.EndDateTime().ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
			sheet.Cells[row, num++].Value = text;
			sheet.Cells[row, num++].Value = bucket.Incoming().ToString();
			// Counts are stored as text, not as numbers.
			sheet.Cells[row, num].Value = bucket.Outgoing().ToString();
		}
		private void FillDetailedRow(ExcelWorksheet sheet, ZoneActivityRow activity, int row)
		{
			string text = string.Join(Environment.NewLine, activity.Groups.Select((CarGroup x) => x.Name));
			int num = 1;
			sheet.Cells[row, num++].Value = activity.Time().ToLocalTime()
				.ToString(System.Globalization.CultureInfo.InvariantCulture);
			sheet.Cells[row, num++].Value = activity.Zone();
			sheet.Cells[row, num++].Value = activity.Count().ToString();
			sheet.Cells[row, num++].Value = activity.PlateText;
			sheet.Cells[row, num++].Value = text;
			sheet.Cells[row, num].Value = DirectionToString(activity.Direction);
		}
		/// <summary>
		/// Headers fill row row from column firstColumn onward, one column each.
		/// </summary>
		private static void FillHeader(ExcelWorksheet sheet, int firstColumn, int row, IEnumerable<string> headers)
		{
			int num = 0;
			foreach (string value in headers)
			{
				sheet.Cells[row, num + firstColumn].Value = value;
				num++;
			}
		}
		/// <summary>
		/// Nothing is written at filePath itself. For "out/report.csv" the files are
		/// "out/report_general.csv" and "out/report_detailed.csv", and any existing files with
		/// those names are replaced.
		/// </summary>
		private void WriteCsvFiles(IReadOnlyList<ChartBucket> buckets, IReadOnlyList<ZoneActivityRow> rows, string filePath)
		{
			WriteGeneralCsv(buckets, filePath);
			WriteDetailedCsv(rows, filePath);
		}
		private void WriteGeneralCsv(IReadOnlyList<ChartBucket> buckets, string filePath)
		{
			string directoryName = Path.GetDirectoryName(filePath);
			// GetDirectoryName returns null for a root path, and Combine then needs an empty
			// string instead.
			if (directoryName == null)
			{
				directoryName = "";
			}
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
			string text = "general";
			string extension = Path.GetExtension(filePath);
			
			string path = Path.Combine(directoryName, fileNameWithoutExtension + "_" + text + extension);

			var csvText = BuildGeneralCsv(buckets);
			
			// Encoding.UTF8 makes WriteAllText put a byte-order mark at the start of the file.
			System.IO.File.WriteAllText(path, csvText, Encoding.UTF8);
		}
		private void WriteDetailedCsv(IReadOnlyList<ZoneActivityRow> rows, string filePath)
		{
			string directoryName = Path.GetDirectoryName(filePath);
			if (directoryName == null)
			{
				directoryName = "";
			}
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
			string text = "detailed";
			string extension = Path.GetExtension(filePath);
			
			string path = Path.Combine(directoryName, fileNameWithoutExtension + "_" + text + extension);

			var csvText = BuildDetailedCsv(rows);

			System.IO.File.WriteAllText(path, csvText, Encoding.UTF8);
		}
		/// <summary>
		/// Any Directions value other than In, Out or Unknown throws and stops the export.
		/// </summary>
		private static string DirectionToString(Directions direction)
		{
			switch (direction)
			{
				case Directions.In:
					return Captions.DirectionCaptions.In();
				case Directions.Out:
					return Captions.DirectionCaptions.Out();
				case Directions.Unknown:
					return Captions.DirectionCaptions.Unknown();
				default:
					throw new ArgumentOutOfRangeException("direction", direction, null);
			}
		}
		/// <summary>
		/// Static initializers run once, so the captions are read when the type is first used and
		/// do not change afterwards.
		/// </summary>
		private static readonly List<string> GeneralHeaders = new List<string>
		{
			ReportCaptions.IntervalCaptions.PeriodStart(),
			ReportCaptions.IntervalCaptions.PeriodEnd(),
			ColumnCatalog.ColumnGroups.Zone(),
			Captions.LocalizedCaptions.InCount(),
			Captions.LocalizedCaptions.OutCount()
		};
		private static readonly List<string> DetailedHeaders = new List<string>
		{
			HeaderCatalog.EventHeaders.EventTime(),
			ColumnCatalog.ColumnGroups.Zone(),
			Captions.LocalizedCaptions.Channel(),
			Captions.ColumnCaptions.PlateNumber(),
			ExportLabels.CarGroups(),
			Captions.LocalizedCaptions.Entry() + "/" + Captions.LocalizedCaptions.Exit()
		};
	}
}

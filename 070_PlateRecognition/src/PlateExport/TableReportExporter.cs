/*
 * Turns a list of objects into tables: one Excel worksheet or semicolon-separated text, with one
 * column per public property that passes the column filter. Only for AutoVPRSExportResult are
 * columns filtered and renamed: three main columns are always kept, and nine more are kept unless
 * the constructor flag asks for main columns only. The Excel and CSV paths read the same
 * properties in the same order and use IsExportedColumn and GetColumnHeader for both, so headers
 * and values line up. Either path can emit rows newest-first without reordering Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using AutoVPRSPlugin;
using OfficeOpenXml;

namespace PlateExport
{
    /// <summary> Предоставляет методы для экспорта данных в таблицы </summary>
    public class TableReportExporter<T> where T : class
    {
        /// <summary> Данные для экспорта </summary>
        public List<T> Items;

        /// <summary> Если true, выгружаются только основные колонки </summary>
        private readonly bool _needNotFormattedPlates;

        /// <summary> Нужно ли выгружать записи в обратном порядке </summary>
        private readonly bool _reverseEvents;

        /// <summary>
        /// Определяет, нужно ли выгружать данную колонку
        /// </summary>
        public bool IsExportedColumn(string name)
        {
            // Any other element type exports every property under its own property name.
            if (typeof(T) == typeof(AutoVPRSExportResult))
            {
                var additionalColumns = new List<string> { "PlateTextFormat", "LastName", "FirstName", "Patronymic", "CarBrand", "CarColor", "Channels", "Direction", "AdditionalInfo" };
                // The main columns are exported whatever the flag says.
                if (new List<string> { "TimeUtc", "PlateText", "Groups" }.Contains(name))
                {
                    return true;
                }
                if (!_needNotFormattedPlates && additionalColumns.Contains(name))
                {
                    return true;
                }
                // A property of this type in neither list is never exported.
                return false;
            }
            return true;
        }

        /// <summary> Перевод имени колонки на нужный язык </summary>
        public string GetColumnHeader(string name)
        {
            if (typeof(T) == typeof(AutoVPRSExportResult))
            {
                // The name lists and header lists are matched by position, so an insert into one
                // list must be mirrored in its partner at the same index.
                var mainColumns = new List<string> { "TimeUtc", "PlateText", "Groups" };
                var additionalColumns = new List<string> { "PlateTextFormat", "LastName", "FirstName", "Patronymic", "CarBrand", "CarColor", "Channels", "Direction", "AdditionalInfo" };
                var mainHeaders = new List<string>
                {
                    BarrierReasons.Captions.ColumnCaptions.Time(),
                    BarrierReasons.Captions.ColumnCaptions.PlateText(),
                    BarrierReasons.Captions.ColumnCaptions.Groups()
                };
                var additionalHeaders = new List<string>
                {
                    BarrierReasons.Captions.ColumnCaptions.PlateTextFormat(),
                    BarrierReasons.Captions.ExtendedCaptions.LastName(),
                    BarrierReasons.Captions.ExtendedCaptions.FirstName(),
                    BarrierReasons.Captions.ExtendedCaptions.Patronymic(),
                    BarrierReasons.Captions.GroupCaptions.CarBrand(),
                    BarrierReasons.Captions.ColumnCaptions.CarColor(),
                    BarrierReasons.Captions.ColumnCaptions.Channels(),
                    BarrierReasons.Captions.ColumnCaptions.Direction(),
                    BarrierReasons.Captions.LocalizedCaptions.AdditionalInfo()
                };
                if (mainColumns.Contains(name))
                {
                    return mainHeaders[mainColumns.IndexOf(name)];
                }
                if (!_needNotFormattedPlates && additionalColumns.Contains(name))
                {
                    return additionalHeaders[additionalColumns.IndexOf(name)];
                }
                // A name with no translation, or an additional column while only main columns are
                // wanted, comes back unchanged.
                return name;
            }
            return name;
        }

        /// <summary> Создаёт экспортёр для указанных данных </summary>
        /// <param name="data">Данные для экспорта</param>
        /// <param name="needNotFormattedPlates">Указывает, нужно ли выгружать только основные колонки</param>
        /// <param name="reverseEvents">Указывает, нужно ли выгружать записи в обратном порядке</param>
        public TableReportExporter(List<T> data, bool needNotFormattedPlates, bool reverseEvents)
        {
            Items = data;
            _needNotFormattedPlates = needNotFormattedPlates;
            _reverseEvents = reverseEvents;
        }

        public void FillWorksheet(ExcelPackage excelPackage, bool writeHeader)
        {
            // Each call adds a new sheet with the same localized name, so the package passed in
            // should not already hold such a sheet.
            var sheet = excelPackage.Workbook.Worksheets.Add(BarrierReasons.Captions.SheetNames.SingleFileSheet());
            int rowNum = 1;

            var data = Items;
            var propertiesInfo = typeof(T).GetProperties();
            // Sized from all properties, not only the exported ones, and one extra row for the
            // header even when writeHeader is false.
            AddExcelCells(sheet, data.Count + 1, propertiesInfo.Count());

            if (writeHeader)
            {
                // The column counter advances only on exported properties, so skipped properties
                // leave no gaps.
                var columnNum = 1;
                foreach (var propertyInfo in propertiesInfo)
                {
                    if (IsExportedColumn(propertyInfo.Name))
                    {
                        sheet.Cells[rowNum, columnNum].Value = GetColumnHeader(propertyInfo.Name);
                        columnNum++;
                    }
                }
                rowNum++;
            }

            // The explicit Reverse<T> picks the LINQ extension, which yields a reversed sequence;
            // List<T>.Reverse() would reverse Items in place and return nothing.
            foreach (var val in _reverseEvents ? data.Reverse<T>() : data)
            {
                var columnNum = 1;
                foreach (var propertyInfo in propertiesInfo)
                {
                    if (IsExportedColumn(propertyInfo.Name))
                    {
                        var value = propertyInfo.GetValue(val, null);
                        if (value is DateTime)
                        {
                            var dateTime = (DateTime)value;
                            // Times are shifted to the machine's local zone and written as text in
                            // the current culture's format, so Excel does not treat them as dates.
                            dateTime = dateTime.ToLocalTime();
                            sheet.Cells[rowNum, columnNum].Value = dateTime.ToString();
                        }
                        else if (value is Double || value is float)
                        {
                            // Floating values stay numeric so the sheet can compute with them;
                            // every other value becomes its string, and a null leaves the cell
                            // null.
                            sheet.Cells[rowNum, columnNum].Value = Convert.ToDouble(value);
                        }
                        else
                        {
                            sheet.Cells[rowNum, columnNum].Value = value?.ToString();
                        }

                        columnNum++;
                    }
                }
                rowNum++;
            }
        }

        /// <summary> Выгрузить данные в файл Excel </summary>
        /// <param name="path">Путь к файлу</param>
        public void SaveToExcelFile(string path)
        {
            var newFile = new FileInfo(path);
            if (newFile.Exists)
            {
                // A new FileInfo is created after the delete because the old one keeps its cached
                // Exists state.
                newFile.Delete();
                newFile = new FileInfo(path);
            }
            using (var excelPackage = new ExcelPackage(newFile))
            {
                // The header row is always written for a saved workbook.
                FillWorksheet(excelPackage, true);

                excelPackage.Workbook.Properties.Title = "Plate recognition report";
                excelPackage.Workbook.Properties.Author = "Macroscop";
                excelPackage.Workbook.Properties.Company = "Contoso Video Ltd";
                excelPackage.Save();
            }
        }

        /// <summary> Выгрузить данные в CSV строку </summary>
        /// <param name="includeHeader">Нужен ли заголовок</param>
        public string BuildCsv(bool includeHeader = true)
        {
            var csv = new StringBuilder();
            var propertiesInfo = typeof(T).GetProperties();
            if (includeHeader)
            {
                foreach (var prop in propertiesInfo)
                {
                    if (IsExportedColumn(prop.Name))
                    {
                        // The header uses the same filter and property order as the rows below, so
                        // columns line up.
                        csv.Append(GetColumnHeader(prop.Name)).Append(";");
                    }
                }
                // Drops the trailing separator before ending the line: "A;B;C;" becomes "A;B;C".
                csv.Remove(csv.Length - 1, 1).AppendLine();
            }

            // Reversal uses the LINQ extension, leaving Items in its stored order.
            foreach (var val in _reverseEvents ? Items.Reverse<T>() : Items)
            {
                foreach (var prop in propertiesInfo)
                {
                    if (IsExportedColumn(prop.Name))
                    {
                        csv.Append(GetName(prop.GetValue(val, null))).Append(";");
                    }
                }
                csv.Remove(csv.Length - 1, 1).AppendLine();
            }
            return csv.ToString();
        }

        /// <summary>
        /// Appends header-less rows, or replaces the file when append is false; returns false on
        /// any exception and true once the text is written.
        /// </summary>
        public bool TryAppendToFile(string path, bool append)
        {
            try
            {
                // FileMode.Append creates the file if it is missing and writes at the end;
                // without append, FileMode.Create overwrites the file. The
                // rows are built without a header so they continue an existing file. The
                // StreamWriter writes the UTF-8 preamble only when the stream starts at position
                // 0.
                using (var fs = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read))
                using (var sw = new StreamWriter(fs, Encoding.UTF8))
                    sw.Write(BuildCsv(false));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public void WriteCsvFile(string path)
        {
            // Writes the whole report with its header; with Encoding.UTF8 the file begins with a
            // byte order mark.
            File.WriteAllText(path, BuildCsv(), Encoding.UTF8);
        }

        public byte[] GetCsvBytes()
        {
            // GetBytes adds no byte order mark, unlike WriteCsvFile.
            return Encoding.UTF8.GetBytes(BuildCsv());
        }

        /// <summary>
        /// Converts one property value into a CSV field, giving empty text for null and for SQL
        /// null types.
        /// </summary>
        private string GetName(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is System.Data.SqlTypes.INullable && ((System.Data.SqlTypes.INullable)value).IsNull)
            {
                return "";    
            }
            if (value is DateTime)
            {
                var dateTime = (DateTime)value;
                dateTime = dateTime.ToLocalTime();
                // Uses a fixed culture-independent layout with underscores between date parts and
                // dots between time parts, so the field never contains a semicolon.
                return dateTime.ToString("dd_MM_yyyy HH.mm.ss.fff");
            }
            var strValue = value.ToString();
            if (strValue.Contains(",") || strValue.Contains("\""))
            {
                // Fields with a comma or a quote are wrapped in quotes, with inner quotes doubled:
                // a"b becomes "a""b".
                strValue = "\"" + strValue.Replace("\"", "\"\"") + "\"";
            }
            if (strValue.Contains(";")) 
            {
                // Semicolons are the separator, so they become commas: a;b is written as a,b.
                strValue = strValue.Replace(";", ",");
            }
            return strValue;
        }
        /// <summary>
        /// Grows the sheet until it has at least the given number of rows and columns, inserting
        /// only the shortfall.
        /// </summary>
        private void AddExcelCells(ExcelWorksheet sheet, int rows, int columns)
        {
            if (sheet.Cells.Rows < rows)
            {
                // For 10 items, rows is 11, so a sheet reporting 1 row gets 10 rows inserted.
                var toAdd = rows - sheet.Cells.Rows;
                sheet.InsertRow(0, toAdd);
            }
            if (sheet.Cells.Columns < columns)
            {
                var toAdd = columns - sheet.Cells.Columns;
                sheet.InsertColumn(0, toAdd);
            }
        }
    }
}

/*
 * Report export formats: Csv is 1 and Xls is 2, so 0 names no format.
 */
namespace PlateRecognition.Export
{
    public enum ReportExportFormat
    {
        Csv = 1,
        Xls = 2
    }
}

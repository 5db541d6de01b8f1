/*
 * Reports how an archive export ended, with Undefined as the zero default.
 */
namespace Gardalor.ClientServer.RawProcessors.ArchiveExport
{
    internal enum ExportResult
    {
        Undefined = 0,
        SuccessfullyCompleted = 1,
        ConversionError = 2,
        FileCreationError = 3,
        NotEnoughSpace = 4,
    }
}

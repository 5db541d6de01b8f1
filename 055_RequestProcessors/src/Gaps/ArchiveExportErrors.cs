namespace Gardalor.Archiving.ArchiveExport
{
    /// <summary>Why an archive export failed.</summary>
    public enum ExportArchiveErrorType
    {
        UnknownCodec,
        WriteToOutputFileError,
        NotEnoughSpaceInTempDirectoryError,
        MacroscopSdkError
    }
}

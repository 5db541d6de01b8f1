using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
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

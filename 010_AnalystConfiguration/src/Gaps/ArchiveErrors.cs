using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ArchiveErrors
    {
        public ArchiveErrors()
        {
        }

        public ArchiveErrors(object isErrorInDbSaving, object isErrorInFramesSaving, object isErrorInAllDrivesCorrupted, object arg3, object noHddSmartChecks)
        {
            IsErrorInDbSaving = isErrorInDbSaving;
            IsErrorInFramesSaving = isErrorInFramesSaving;
            IsErrorInAllDrivesCorrupted = isErrorInAllDrivesCorrupted;
            Arg3 = arg3;
            NoHddSmartChecks = noHddSmartChecks;
        }

        public object IsErrorInDbSaving { get; set; }
        public object IsErrorInFramesSaving { get; set; }
        public object IsErrorInAllDrivesCorrupted { get; set; }
        public object Arg3 { get; set; }
        public object NoHddSmartChecks { get; set; }

    }
}

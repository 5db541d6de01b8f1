using System;

namespace ServerCore
{
    /// <summary>An archive export job runner: starts a job with its settings; disposing stops it.</summary>
    public interface IExportClient : IDisposable
    {
        void StartExport(ExportJobSettings jobSettings);
    }
}

using System;
using System.Diagnostics;

namespace ArchiveFrameReaders
{
    /// <summary>
    /// Writes errors of the playback threads to the trace log with the place they come from.
    /// </summary>
    internal static class ErrorReporter
    {
        public static void Report(Exception ex, string place)
        {
            Trace.TraceError("{0}: {1}", place, ex);
        }

        public static void HandleException(Exception ex, string place)
        {
            Report(ex, place);
        }
    }
}

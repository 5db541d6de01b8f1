/*
 * Runs one archive export into a temporary MP4 file and returns the finished file as a readable
 * stream. The constructor picks a unique temp path and builds an export client wired to the
 * completion and error callbacks. ExportToFile starts the job, then blocks the calling thread on a
 * wait handle until one of those callbacks records the result and signals it. Dispose releases the
 * client and deletes the temp file, so any stream returned must be closed before that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.ClientServer.RawProcessors.ArchiveExport;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace RequestProcessors
{
    internal class ArchiveExporter : IDisposable
    {
        readonly ExportClient exportClient;
        readonly string tempFilePath;
        /// <summary>
        /// Written by the callbacks, which the export client invokes, and read by ExportToFile
        /// after the wait handle is signalled.
        /// </summary>
        ExportResult exportResult;
        /// <summary>
        /// Starts unsignalled and is set only by OnExportCompleted and OnExportError.
        /// </summary>
        System.Threading.EventWaitHandle exportFinished = new System.Threading.ManualResetEvent(false);
        readonly ExportSettings exportSettings;

        internal ArchiveExporter(FrameDecodingService decodingService, ExportOptions options, ExportSettings settings) {
            exportSettings = settings;
            // Fixed per instance, so every export by this object writes to the same file.
            tempFilePath = CreateTempFilePath();
            exportClient = new ExportClient(decodingService, OnExportCompleted, OnExportError, OnFrame, OnExportStarted, OnExportStopped, options);
        }

        public ExportResult GetExportResult() => exportResult;

        void SetExportResult(ExportResult result) => exportResult = result;

        internal FileStream ExportToFile(
                                ExportSource source,
                                bool withSound,
                                double fps,
                                bool useTimestamps,
                                bool addHvc1TagForHevc = false,
                                bool isQueued = false) {
            var sources = new List<ExportSource> { source };
            var outputPaths = new List<string>{ tempFilePath };
            var jobSettings = new ExportJobSettings(
                sources,
                withSound,
                Gardalor.Archiving.ArchiveExport.ExportType.Video,
                outputPaths,
                fps,
                CurrentUserProvider.GetCurrentUser(),
                DeviceInfoProvider.GetDeviceInfo(),
                TimeZoneInfo.Local,
                false,
                true,
                useTimestamps,
                addHvc1TagForHevc,
                isQueued);

            // Set to Undefined before starting, so only a callback from this run can turn it into
            // SuccessfullyCompleted.
            SetExportResult(ExportResult.Undefined);
            ((IExportClient)exportClient).StartExport(jobSettings);
            // Blocks with no timeout until a completion or error callback sets the event.
            exportFinished.WaitOne();

            // Any result other than SuccessfullyCompleted yields null, and the caller then reads
            // GetExportResult for the reason.
            return GetExportResult() == ExportResult.SuccessfullyCompleted ? File.OpenRead(tempFilePath) : null;
        }

        public void Dispose() {
            ((IExportClient)exportClient).Dispose();
            DeleteFile(tempFilePath);
        }

        static void OnExportStopped(Guid id) {
        }

        static void OnExportStarted(Guid id) {
        }

        static void OnFrame(RawFrameWrapper frame, Guid id, int progress, bool isLast) {
        }

        /// <summary>
        /// A new GUID per instance keeps concurrent exporters from sharing a file, giving a path of
        /// the form &lt;temp dir&gt;/&lt;guid&gt;.mp4.
        /// </summary>
        static string CreateTempFilePath() {
            var fileName = Guid.NewGuid().ToString() + ".mp4";
            return Path.Combine(Path.GetTempPath(), fileName);
        }

        static void DeleteFile(string path) {
            // Errors are logged rather than thrown, so Dispose still completes when the file
            // cannot be deleted.
            try {
                if (File.Exists(path))
                    File.Delete(path);
            } catch (Exception ex) {
                LoggerFactory.LogError(ex, "Archive exporter: error while deleting temporary file");
            }
        }
        
        /// <summary>
        /// Maps the client's error kind to an ExportResult, and an error type with no case leaves
        /// the result at Undefined. The event is set in every case, so ExportToFile always wakes
        /// and returns null after an error.
        /// </summary>
        void OnExportError(Gardalor.Archiving.ArchiveExport.ExportArchiveErrorType errorType) {
            switch (errorType) {
                case Gardalor.Archiving.ArchiveExport.ExportArchiveErrorType.UnknownCodec:
                    SetExportResult(ExportResult.ConversionError);
                    break;
                case Gardalor.Archiving.ArchiveExport.ExportArchiveErrorType.WriteToOutputFileError:
                    SetExportResult(ExportResult.FileCreationError);
                    break;
                case Gardalor.Archiving.ArchiveExport.ExportArchiveErrorType.NotEnoughSpaceInTempDirectoryError:
                    SetExportResult(ExportResult.NotEnoughSpace);
                    break;
                case Gardalor.Archiving.ArchiveExport.ExportArchiveErrorType.MacroscopSdkError:
                    SetExportResult(ExportResult.FileCreationError);
                    break;
            }

            exportFinished.Set();
        }

        void OnExportCompleted(ExportCompletedInfo info) {
            SetExportResult(ExportResult.SuccessfullyCompleted);
            exportFinished.Set();
        }
    }
}

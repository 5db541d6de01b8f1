// Stand-in for the archive export engine (its export client is not in this tree): it writes each source's recorded
// H.264/HEVC video into an MP4 file with ffmpeg (Debian package), stream copied at the job's frame rate. It does not
// write times into the picture (UseTimestamps), sound, or devices' own archives.
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Gardalor.Archiving.ArchiveExport;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using System;

namespace ServerCore
{
    public class ExportClient : IExportClient
    {
        private readonly FrameDecodingService decodingService;
        private readonly Action<ExportCompletedInfo> onCompleted;
        private readonly Action<ExportArchiveErrorType> onError;
        private readonly Action<RawFrameWrapper, Guid, int, bool> onFrame;
        private readonly Action<Guid> onStarted;
        private readonly Action<Guid> onStopped;
        private readonly ExportOptions options;
        private volatile bool stopped;

        public ExportClient(FrameDecodingService decodingService, Action<ExportCompletedInfo> onCompleted, Action<ExportArchiveErrorType> onError,
            Action<RawFrameWrapper, Guid, int, bool> onFrame, Action<Guid> onStarted, Action<Guid> onStopped, ExportOptions options)
        {
            this.decodingService = decodingService;
            this.onCompleted = onCompleted;
            this.onError = onError;
            this.onFrame = onFrame;
            this.onStarted = onStarted;
            this.onStopped = onStopped;
            this.options = options;
        }

        /// <summary>Runs the job on its own thread; ends with onCompleted or onError.</summary>
        public void StartExport(ExportJobSettings jobSettings)
        {
            new Thread(() => Run(jobSettings)) { IsBackground = true, Name = "Archive export" }.Start();
        }

        public void Dispose()
        {
            stopped = true;
        }

        private void Run(ExportJobSettings job)
        {
            var id = Guid.NewGuid();
            onStarted?.Invoke(id);
            try
            {
                for (int i = 0; i < job.Sources.Count; i++)
                {
                    var error = Export(id, job, job.Sources[i], job.OutputPaths[i]);
                    if (error != null)
                    {
                        onError?.Invoke(error.Value);
                        return;
                    }
                }
                onCompleted?.Invoke(new ExportCompletedInfo(id, job.OutputPaths));
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Archive export");
                onError?.Invoke(ExportArchiveErrorType.WriteToOutputFileError);
            }
            finally
            {
                onStopped?.Invoke(id);
            }
        }

        private ExportArchiveErrorType? Export(Guid id, ExportJobSettings job, ExportSource source, string outputPath)
        {
            var elementary = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".es");
            try
            {
                string format = null;
                var total = Math.Max(1.0, (source.Interval.TimeTo - source.Interval.TimeFrom).TotalMilliseconds);
                using (var file = File.Create(elementary))
                {
                    foreach (var frame in options.ReadFrames(source.ChannelId, source.Interval.TimeFrom, source.Interval.TimeTo))
                    {
                        if (stopped)
                            return ExportArchiveErrorType.WriteToOutputFileError;
                        var frameFormat = frame.Frame is RawH264Frame ? "h264" : frame.Frame is RawHevcFrame ? "hevc" : null;
                        if (frameFormat == null || (format != null && format != frameFormat))
                            return ExportArchiveErrorType.UnknownCodec;
                        format = frameFormat;
                        var data = frame.UndecodedRefData?.GetPixels() ?? new byte[0];
                        file.Write(data, 0, data.Length);
                        var progress = (int)Math.Max(0, Math.Min(100, (frame.TimeStamp - source.Interval.TimeFrom).TotalMilliseconds * 100 / total));
                        onFrame?.Invoke(frame, id, progress, false);
                    }
                }
                if (format == null)
                    return ExportArchiveErrorType.WriteToOutputFileError;
                var fps = (job.Fps > 0 ? job.Fps : 25).ToString(CultureInfo.InvariantCulture);
                var tag = format == "hevc" && job.AddHvc1TagForHevc ? " -tag:v hvc1" : "";
                return RunFfmpeg("-hide_banner -loglevel error -y -f " + format + " -framerate " + fps + " -i \"" + elementary + "\" -c copy" + tag
                                 + " -f mp4 \"" + outputPath + "\"") ? (ExportArchiveErrorType?)null : ExportArchiveErrorType.WriteToOutputFileError;
            }
            finally
            {
                try { File.Delete(elementary); } catch (IOException) { }
            }
        }

        private static bool RunFfmpeg(string arguments)
        {
            var start = new ProcessStartInfo("ffmpeg", arguments) { UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                var errors = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    return false;
                }
                if (process.ExitCode != 0)
                    LoggerFactory.LogError("Archive export: ffmpeg: " + errors.Result);
                return process.ExitCode == 0;
            }
        }
    }
}

/*
 * Turns raw frames into media chunks for an archive manager, and works out archive queue sizes
 * from the configuration or from physical memory. It also reports a hole size for each channel
 * from a common configuration that it refreshes at most about once a minute. A blocking queue
 * pairs a concurrent queue with a manual-reset event so that consumers can wait with a timeout,
 * and an adapter passes archive queries straight through to an ArchiveManager. The sink, sizing,
 * calculator, queue and adapter share no state with each other.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
    /// <summary>
    /// Routes each frame to one of two converters by media kind and passes each chunk it creates to
    /// the local archive manager.
    /// </summary>
    internal class ArchiveFrameSink : ArchiveCommon.ArchiveFramesStream
    {
        private readonly ArchiveManager localArchive;
        private readonly RawFrameToChunkConverter videoStorage;
        private readonly RawFrameToChunkConverter photoStorage;

        public ArchiveFrameSink(ArchiveTypes type, Guid ownerGuid, ArchiveManager localArchive, ArchiveCommon.FrameDecodingService frameDecodingService)
        {
            if (localArchive == null)
            {
                throw new ArgumentNullException(nameof(localArchive));
            }

            if (frameDecodingService == null)
            {
                throw new ArgumentNullException(nameof(frameDecodingService));
            }

            // Both converters share the archive type and owner and differ only in media type, so
            // video and photo frames go to separate archive keys.
            this.localArchive = localArchive;
            this.videoStorage = new RawFrameToChunkConverter(frameDecodingService, new ArchiveCommon.ArchiveKey(type, MediaTypes.Video, ownerGuid));
            this.photoStorage = new RawFrameToChunkConverter(frameDecodingService, new ArchiveCommon.ArchiveKey(type, MediaTypes.Photo, ownerGuid));
        }

        public override bool TryArchiveFrame(RawFrameWrapper frame)
        {
            return this.TryArchiveFrame(frame, out _);
        }

        /// <summary>
        /// Returns false with frameMediaSize 0 when the chosen converter makes no chunk. On
        /// success, the size is read before OnFrameSaved is called, and the chunk is disposed only
        /// after that call returns.
        /// </summary>
        public bool TryArchiveFrame(RawFrameWrapper frame, out int frameMediaSize)
        {
            frameMediaSize = 0;

            bool isVideoFrame = frame.IsVideoFrame();
            RawFrameToChunkConverter storage = isVideoFrame ? this.videoStorage : this.photoStorage;
            if (storage.TryCreateMediaChunk(frame, out ArchiveCommon.ChunkReader mediaFrame))
            {
                using (mediaFrame)
                {
                    frameMediaSize = mediaFrame.GetMediaFrameSize();

                    this.localArchive.OnFrameSaved(mediaFrame);
                }

                return true;
            }

            return false;
        }
    }

    internal class ArchiveQueueSizing
    {
        /// <summary>
        /// Both sizes are logged before they are wrapped, so the values in use show up in the info
        /// log.
        /// </summary>
        public static ArchiveCommon.ArchiveCursor CreateArchiveQueue(ArchiveConfig archiveConfigData)
        {
            var archiveQueueSize = GetArchiveQueueSize(archiveConfigData);
            var mediaQueueSizeForCurrentInstance = GetMediaQueueSizeForCurrentInstanceInMb(archiveConfigData);

            ArchiveLogs.InfoLog.WriteLog($"Installed archival queue size in MB for archive operation: {mediaQueueSizeForCurrentInstance}");
            ArchiveLogs.InfoLog.WriteLog($"Installed archive queue size for archive operation: {archiveQueueSize}");
            return new ArchiveCommon.ArchiveQueueSizes(archiveQueueSize, mediaQueueSizeForCurrentInstance);
        }

        /// <summary>
        /// A configured value of 0 means the size is derived from total physical memory as one
        /// sixteenth of it, in MB. Any result is then clamped to the range 300 to 10240.
        /// </summary>
        private static int GetMediaQueueSizeForCurrentInstanceInMb(ArchiveConfig archiveConfigData)
        {
            ArchiveLogs.InfoLog.WriteLog($"The size of the archive queue in the MB specified in the configuration file: {archiveConfigData.ArchiveQueueSizeInMb}");

            int mediaQueueSizeForCurrentInstance;

            if (archiveConfigData.ArchiveQueueSizeInMb == 0)
            {
                try
                {
                    var memInfo = ArchiveCommon.ConfigHub.GetInstance().GetSystemInfo().GetPerformanceInfo();
                    // For example, 16 GiB gives 17179869184 / 16 / 1024 / 1024 = 1024 MB, and 4
                    // GiB gives 256, which the lower clamp raises to 300.
                    mediaQueueSizeForCurrentInstance = (int)(memInfo.PhysicalTotalBytes / 16 / 1024 / 1024);
                }
                catch (Exception)
                {
                    // If the memory query throws, the size falls back to the lower bound.
                    mediaQueueSizeForCurrentInstance = 300;
                }
            }
            else
            {
                mediaQueueSizeForCurrentInstance = archiveConfigData.ArchiveQueueSizeInMb;
            }

            // The clamp also covers explicit configured values, so a negative or very large
            // setting ends up at 300 or 10240.
            mediaQueueSizeForCurrentInstance = Math.Min(mediaQueueSizeForCurrentInstance, 10240);
            mediaQueueSizeForCurrentInstance = Math.Max(mediaQueueSizeForCurrentInstance, 300);
            return mediaQueueSizeForCurrentInstance;
        }

        /// <summary>
        /// A configured value of 0 selects automatic sizing. Any other configured value is raised
        /// to at least 3000 and has no upper limit here.
        /// </summary>
        private static int GetArchiveQueueSize(ArchiveConfig archiveConfigData)
        {
            ArchiveLogs.InfoLog.WriteLog($"The archive queue size specified in the configuration file: {archiveConfigData.ArchiveQueueSize}");

            int archiveQueueSize;

            if (archiveConfigData.ArchiveQueueSize == 0)
            {
                // Only a 64-bit operating system scales the size by memory. Otherwise it stays at
                // 3000.
                var is64BitOperatingSystemInstalled = Environment.Is64BitOperatingSystem;
                if (is64BitOperatingSystemInstalled)
                {
                    try
                    {
                        var info = ArchiveCommon.ConfigHub.GetInstance().GetSystemInfo().GetPerformanceInfo();
                        long freePhysicalMemoryInBytes = info.PhysicalTotalBytes;
                        const long availableRamVolume32bit = 4L * 1024 * 1024 * 1024;
                        const long defaultArchiveQueueSize = 6000;
                        const long availableRamVolume64bitMax = 120L * 1024 * 1024 * 1024;
                        const long maxArchiveQueueSizeFor64bitMax = 300000;
                        // Memory above 4 GiB is mapped linearly so that 4 GiB gives 6000 and 120
                        // GiB gives 300000. At exactly 4 GiB or less the result is 3000, not 6000.
                        if (freePhysicalMemoryInBytes > availableRamVolume32bit)
                        {
                            var currentArchiveQueueSize = ConvertRange(availableRamVolume32bit, defaultArchiveQueueSize, availableRamVolume64bitMax,
                                maxArchiveQueueSizeFor64bitMax, freePhysicalMemoryInBytes);

                            // For example, 62 GiB maps to 6000 + (58/116) × 294000 = 153000. 500
                            // GiB extrapolates to about 1257103, which is capped at 1000000.
                            archiveQueueSize = (int)Math.Max(Math.Min(currentArchiveQueueSize, 1000000), 3000);
                        }
                        else
                        {
                            archiveQueueSize = 3000;
                        }
                    }
                    catch (Exception ex)
                    {
                        archiveQueueSize = 3000;
                        ArchiveCommon.LogManager.Error(ex, "Error when querying the size of the available RAM.");
                    }
                }
                else
                {
                    archiveQueueSize = 3000;
                }
            }
            else
            {
                archiveQueueSize = Math.Max(3000, archiveConfigData.ArchiveQueueSize);
            }

            return archiveQueueSize;
        }

        /// <summary>
        /// Linear interpolation from one range onto another. Values outside the original range
        /// extrapolate rather than clamp.
        /// </summary>
        private static long ConvertRange(long originalStart, long newStart, long originalEnd, long newEnd,
            long valueToConvert)
        {
            long originalRange = originalEnd - originalStart;
            long newRange = newEnd - newStart;
            // Multiplying by 1.0 makes the product and the division run in double. The cast then
            // truncates toward zero.
            long convertedValue = (long) (newStart + (((valueToConvert - originalStart) * 1.0 * newRange) / originalRange));
            return convertedValue;
        }
    }

    /// <summary>
    /// Gives each channel a size value. Unknown, disabled or non-archiving channels get
    /// double.MaxValue, and all other channels get the configured maximum hole size in days.
    /// </summary>
    public class ChannelHoleCalculator : IItemSizeProvider
    {
        private readonly ICommonConfigReader commonConfigReader;
        private readonly ArchiveConfig archiveConfigData;

        private CommonConfig commonConfig;
        /// <summary>
        /// Holds Environment.TickCount from the last refresh and starts at 0, so the first refresh
        /// depends on how TimeHelper treats that starting value.
        /// </summary>
        private int lastTimeUpdated;
        private int forbiddenCommonConfigDataUpdateIntervalInMs = (int)TimeSpan.FromMinutes(1).TotalMilliseconds;

        public ChannelHoleCalculator(ICommonConfigReader commonConfigReader, ArchiveConfig archiveConfigData)
        {
            this.commonConfigReader = commonConfigReader;
            this.archiveConfigData = archiveConfigData;
            // The config is read once here, so GetSize has a config even before the first timed
            // refresh.
            this.commonConfig = this.commonConfigReader.GetCommonConfig();
        }

        public double GetSize(Guid channelId)
        {
            // Refreshes first, so the answer reflects a config no older than the refresh interval.
            this.UpdateCommonConfigDataOnNeed();
            ChannelsConfig currentConfig = this.commonConfig.ChannelsConfig;

            if (!currentConfig.HasSecChannel(channelId))
            {
                return double.MaxValue;
            }

            SecChannel currentChannel = currentConfig.GetChannel(channelId);
            if (currentChannel.IsDisabled || !currentChannel.ArchiveEnabled)
            {
                return double.MaxValue;
            }

            return this.archiveConfigData.ArchiveMaxHoleSizeForDeepnessCalculationInDays;
        }

        private void UpdateCommonConfigDataOnNeed()
        {
            // The reader is called again only once the one-minute interval has passed since the
            // stored tick count. Calls in between reuse the cached config.
            if (ArchiveCommon.TimeHelper.IsIntervalElapsed(this.lastTimeUpdated, this.forbiddenCommonConfigDataUpdateIntervalInMs))
            {
                this.lastTimeUpdated = Environment.TickCount;
                this.commonConfig = this.commonConfigReader.GetCommonConfig();
            }
        }
    }

    /// <summary>
    /// Items go into a concurrent queue. The event is set on every enqueue and is reset only when a
    /// dequeue finds the queue empty, so waiters are woken while items remain.
    /// </summary>
    public class BlockingFrameQueue<T> where T : class
    {
        private readonly ConcurrentQueue<T> queue;
        private readonly ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        public BlockingFrameQueue()
        {
            this.queue = new ConcurrentQueue<T>();
        }

        public int Count => this.queue.Count;

        public bool HasItems => !this.queue.IsEmpty;

        public void Enqueue(T item)
        {
            // Null items are dropped, so a null return from the dequeue methods always means that
            // no item was taken.
            if (item == null) { return; }
            this.queue.Enqueue(item);
            this.manualResetEvent.Set();
        }

        public T DequeueWithTimeout(int timeout)
        {
            // If the wait times out but the queue holds items, the event is set again and the
            // dequeue goes ahead. This covers an item that arrived just as another consumer reset
            // the event.
            if (!this.manualResetEvent.WaitOne(timeout))
            {
                if (this.queue.IsEmpty)
                {
                    return null;
                }
                this.manualResetEvent.Set();
            }

            // The dequeue can still fail when another consumer took the last item after the wait.
            // The event is reset then, so later callers block instead of spinning.
            if (!this.queue.TryDequeue(out T item))
            {
                item = null;
                this.manualResetEvent.Reset();
            }
            return item;
        }

        public T DequeueOrDefault()
        {
            // A timeout of 0 checks the event without blocking and returns null at once when
            // nothing is queued.
            return this.DequeueWithTimeout(0);
        }
    }

    /// <summary>
    /// Each query method forwards to the matching ArchiveManager method with its arguments
    /// unchanged.
    /// </summary>
    internal class ArchiveServiceAdapter : ArchiveCommon.IArchiveQuery
    {
        private readonly ArchiveManager customArchive;

        public ArchiveServiceAdapter(ArchiveManager customArchive)
        {
            this.customArchive = customArchive;
        }

        public int GetFrames(FrameLink frameLink, int left, int right, bool preferSibling, bool needPreviewImage,
            double scale, bool uiPlayback, out RawFrameWrapper[] allFramesRead, out FrameLink[] frameSources)
        {
            return this.customArchive.ReadFramesForward(frameLink, left, right, preferSibling, needPreviewImage, scale,
                uiPlayback, out allFramesRead, out frameSources);
        }

        public FrameLink FindFrameLink(FrameLink frameLink, FrameTypes frameType, bool preferSibling, bool backwards)
        {
            return this.customArchive.FindFollowingLink(frameLink, frameType, preferSibling, backwards);
        }

        public int QueryFramesWithLinks(FrameLink frameLink, int left, int right, bool preferSibling, RawFrameWrapper[] allFramesRead, FrameLink[] frameSources,
            bool uiPlayback, out int actualFrameLeftOffset, out RawFrameWrapper[] allFramesOut, out FrameLink[] frameSourcesOut)
        {
            return this.customArchive.ReadFramesWithDependencies(frameLink, left, right, preferSibling, allFramesRead, frameSources, uiPlayback, out actualFrameLeftOffset, out allFramesOut,
                out frameSourcesOut);
        }

        public FrameLink FindLatestFrameLink(Guid channelId, DateTime dateTime, bool? preferSibling, FrameTypes frameType)
        {
            return this.customArchive.FindLinkNearestToTime(channelId, dateTime, preferSibling, frameType);
        }

        public List<FrameLink> ListFrameLinks(Guid sourceId, DateTime dateTime, bool preferSibling, int framesCount, FrameTypes frames)
        {
            return this.customArchive.GetFrameLinks(sourceId, dateTime, preferSibling, framesCount, frames);
        }

        public int FindFragments(Guid channelGuid, DateTime fragmentSearchLeftBound, DateTime fragmentSearchRightBound, int zeroJitter, out VideoFragment[] videoFragments)
        {
            return this.customArchive.GetVideoFragments(channelGuid, fragmentSearchLeftBound, fragmentSearchRightBound, zeroJitter, out videoFragments);
        }

        public long GetTotalDriveSizeMb()
        {
            // Each drive's GetFreeCapacity value is divided by 1048576 with integer division, so
            // each drive's remainder is dropped before the values are summed.
            return this.customArchive.DataManager.GetLogicDrives().Sum((ArchiveVolume drive) => drive.GetFreeCapacity() / 1048576);
        }
    }
}

/*
 * Coordinates writes per key and measures write rates. WriteSynchronizerRegistry gives one
 * WriteSynchronizer per ArchiveKey from a concurrent dictionary, and the archive writer swaps
 * FileWriter under its LockObject. ArchiveSpeedMeter counts bytes and frames for each owned chunk
 * under one lock, recomputes per-second rates once more than 5000 ms have passed, and its getters
 * return 0 when a rate is stale. It also ORs together the archive types of drives written in the
 * last 10 seconds. WriterPriority ranks drives by online state, then health, then the span from
 * start to end value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gardalor;
using Gardalor.NewArchive;
using ArchiveCommon;

namespace ArchiveStorage
{
	/// <summary>
	/// CreateNewFile reads and replaces FileWriter only while holding LockObject.
	/// </summary>
	class WriteSynchronizer
	{
		public IFrameEnumerator FileWriter;
		public int PendingWrites = 0;
		public bool IsMarked = false;
		public readonly object LockObject = new object();
		public int LastFrameIndex = -1;
	}

	class WriteSynchronizerRegistry
	{
		private readonly ConcurrentDictionary<ArchiveKey, WriteSynchronizer> synchronizers = new ConcurrentDictionary<ArchiveKey, WriteSynchronizer>();
		/// <summary>
		/// The first TryGetValue avoids allocating when the key exists. When two threads race,
		/// GetOrAdd returns the instance that won, so all callers share one synchronizer per key
		/// and the losing new object is dropped.
		/// </summary>
		public WriteSynchronizer GetSynchronizer(ArchiveKey key)
		{
			if (!synchronizers.TryGetValue(key, out var synchronizer))
			{
				synchronizer = new WriteSynchronizer();
				synchronizer = synchronizers.GetOrAdd(key, synchronizer);
			}
			return synchronizer;
		}

		public ICollection<ArchiveKey> GetKeys()
		{
			// ConcurrentDictionary.Keys returns a snapshot of the keys present at the time of the
			// call.
			return synchronizers.Keys;
		}

		public IEnumerator<KeyValuePair<ArchiveKey, WriteSynchronizer>> GetEnumerator()
		{
			return synchronizers.GetEnumerator();
		}
	}


	internal class ArchiveSpeedMeter : IStorageMetrics, IOwnershipUpdater
    {
		private static int rateIntervalMs = 5000; // Millisecond time interval in which the rate is calculated.
		private readonly object syncRoot = new object();
		/// <summary>
		/// Keyed by drive id, with the UTC time of the last chunk; entries are only overwritten,
		/// never removed.
		/// </summary>
		private readonly Dictionary<Guid, DateTime> lastWriteTimes = new Dictionary<Guid, DateTime>();
		private List<IArchiveStorage> storageDrives = new List<IArchiveStorage>();

		long writeBytesPerSecond; // Write bytes per second.
		long ffmpegFramesPerSecond; // ffmpeg write frames per seccond
		long sdkFramesPerSecond; // sdk write frames per seccond
		long commonWriteBytesCount; // CommonWriteBytesCount
		long ffmpegFrameCount; // FFmpegTypeFrameCount
		long sdkFrameCount; // SdkTypeFrameCount
		int writeRateTick; // Millisecond time when the WriteFramesPerSecond value was calculated
		int ffmpegRateTick; // Millisecond time when the FFmpegWriteFramesPerSecond value was calculated
		int sdkRateTick; // Millisecond time when the SdkWriteFramesPerSecond value was calculated
		long lastWriteBytesCount; // Last sum of received bytes when calculating the WriteFramesPerSecond value.
		long lastFfmpegFrameCount; // Last value of the FFmpegTypeFrameCount when calculating the FFmpegWriteFramesPerSecond value.
		long lastSdkFrameCount; // Last value of the SdkTypeFrameCount when calculating the SdkWriteFramesPerSecond value.

		[SpecialName]
		public long TotalBytes()
        {
            lock (syncRoot)
            {
				if (TimeHelper.IsExpired(writeRateTick, rateIntervalMs * 2))
                    return 0L;
                return writeBytesPerSecond;
            }
        }
		[SpecialName]
		public long UsedBytes()
        {
            lock (syncRoot)
            {
				if (TimeHelper.IsExpired(ffmpegRateTick, rateIntervalMs * 2))
                    return 0L;
                return ffmpegFramesPerSecond;
            }
        }
		[SpecialName]
        public long FreeBytes()
        {
            lock (syncRoot)
            {
				if (TimeHelper.IsExpired(sdkRateTick, rateIntervalMs * 2))
                    return 0L;
                return sdkFramesPerSecond;
            }
        }
        
		public void SetOwner(Guid driveId, ChunkReader chunk)
        {
            lock (syncRoot)
            {
                lastWriteTimes[driveId] = DateTime.UtcNow;
                var chunkBytesCount = chunk.GetLength();
                commonWriteBytesCount += chunkBytesCount;
                // Any media type other than FFmpeg counts as SDK, so every chunk increments
                // exactly one of the two frame counters.
                var frameType = chunk.Key.MediaType == MediaTypes.FFmpeg ? FrameTypes.FFmpeg : FrameTypes.Sdk;
                if (frameType == FrameTypes.FFmpeg)
                {
                    ffmpegFrameCount++;
                }
                else if (frameType == FrameTypes.Sdk)
                {
                    sdkFrameCount++;
                }

                var nowTick = Environment.TickCount;
                // On the first call, or when TickCount has gone backwards after its int wrap, all
                // three ticks reset to now and no rate is computed.
                if (writeRateTick == 0 || nowTick - writeRateTick < 0)
                {
                    writeRateTick = nowTick;
                    ffmpegRateTick = nowTick;
                    sdkRateTick = nowTick;
                }
                else if (nowTick - writeRateTick > rateIntervalMs) // If more then 5000 ms have passed since the last calculation.
                {
                    // The elapsed time is truncated to whole seconds. For example, 12,000,000 new
                    // bytes over 6999 ms divide by 6 to give 2,000,000.
                    writeBytesPerSecond = (commonWriteBytesCount - lastWriteBytesCount) / ((nowTick - writeRateTick) / 1000L);
                    // Only the rate for this chunk's frame type is refreshed. The other type keeps
                    // its older tick and baseline, so its next rate covers a longer window.
                    if (frameType == FrameTypes.FFmpeg)
                    {
                        ffmpegFramesPerSecond = (ffmpegFrameCount - lastFfmpegFrameCount) / ((nowTick - ffmpegRateTick) / 1000L);
                        ffmpegRateTick = nowTick;
                        lastFfmpegFrameCount = ffmpegFrameCount;
                    }
                    else if (frameType == FrameTypes.Sdk)
                    {
                        sdkFramesPerSecond = (sdkFrameCount - lastSdkFrameCount) / ((nowTick - sdkRateTick) / 1000L);
                        sdkRateTick = nowTick;
                        lastSdkFrameCount = sdkFrameCount;
                    }

                    writeRateTick = nowTick;
                    lastWriteBytesCount = commonWriteBytesCount;
                }
            }
        }

		public ArchiveTypes GetArchiveType()
        {
            lock (syncRoot)
            {
                var result = (ArchiveTypes)0;
                foreach (var item in lastWriteTimes)
                {
                    var recordedFrameDiskIds = item.Key;
                    var lastFrameWriteTime = item.Value;
                    // Only drives written within the last 10 seconds that also appear in the
                    // current drive list add their type. With none, the result is 0.
                    if ((DateTime.UtcNow - lastFrameWriteTime).TotalSeconds <= 10.0)
                    {
                        var storageDrive = storageDrives.Find(driveInfo => driveInfo.Drive().DriveId.Equals(recordedFrameDiskIds));
                        if (storageDrive != null)
                            result |= GetDriveArchiveType(storageDrive);
                    }
                }
                return result;
            }
        }

        private static ArchiveTypes GetDriveArchiveType(IArchiveStorage storageDrive)
        {
            // A drive flagged both duplicate and emergency counts as Backup, because
            // DuplicateDrive is checked first.
            if (storageDrive.Drive().DuplicateDrive)
                return ArchiveTypes.Backup;
            if (storageDrive.Drive().EmergencyDrive)
                return ArchiveTypes.Local;
            return ArchiveTypes.Global;
        }

        public void SetDrives(List<IArchiveStorage> drives)
        {
            lock (syncRoot)
            {
                storageDrives = drives;
            }
        }
	}

	/// <summary>
	/// The setters are private, so a priority does not change after construction.
	/// </summary>
	internal class WriterPriority : IComparable<WriterPriority>
    {
        private IArchiveStorage drive;
        private double startValue;
        private double endValue;
        private bool isHealthy;
        private bool isOnline;

		[SpecialName]
		public IArchiveStorage GetDrive()
        {
            return drive;
        }
		[SpecialName]
		private void SetDrive(IArchiveStorage value)
        {
            drive = value;
        }
		[SpecialName]
		public double GetStartValue()
        {
            return startValue;
        }
		[SpecialName]
		private void SetStartValue(double value)
        {
            startValue = value;
        }
		[SpecialName]
		public double GetEndValue()
        {
            return endValue;
        }
		[SpecialName]
		private void SetEndValue(double value)
        {
            endValue = value;
        }
		[SpecialName]
		public bool GetIsHealthy()
        {
            return isHealthy;
        }
		[SpecialName]
		private void SetIsHealthy(bool value)
        {
            isHealthy = value;
        }
		[SpecialName]
		public bool GetIsOnline()
        {
            return isOnline;
        }
		[SpecialName]
		private void SetIsOnline(bool value)
        {
            isOnline = value;
        }

		public WriterPriority(IArchiveStorage drive, bool isOnline, double startValue, double endValue, bool isHealthy)
        {
            SetIsHealthy(isHealthy);
            SetIsOnline(isOnline);
            SetDrive(drive);
            SetStartValue(startValue);
            SetEndValue(endValue);
        }

        /// <summary>
        /// Because bool.CompareTo puts false before true, an ascending sort puts offline drives,
        /// then unhealthy ones, first. Ties fall to the span end minus start: start 10 and end 40
        /// gives 30, which sorts after a span of 20. A null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(WriterPriority other)
        {
            var result = GetIsOnline().CompareTo(other.GetIsOnline());
            if (result != 0)
                return result;
            result = GetIsHealthy().CompareTo(other.GetIsHealthy());
            if (result != 0)
                return result;
            var index1 = GetEndValue() - GetStartValue();
            var index2 = other.GetEndValue() - other.GetStartValue();
            return index1.CompareTo(index2);
        }
    }
}

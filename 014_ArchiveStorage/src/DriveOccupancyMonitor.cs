/*
 * Reports how many bytes one archive drive occupies, as the matching volume's current size plus
 * the size of its database folder. The constructor starts a background loop that recomputes this
 * total every five seconds and publishes it under a lock. GetDriveOccupiedBytes therefore only
 * reads the cached value and never waits on disk work.
 */
using System;
using System.IO;
using System.Threading;
using Gardalor.Util;

namespace ArchiveStorage
{
	class DriveOccupancyMonitor : IDriveUsageProvider
	{
		readonly object _sync = new object();
		readonly Guid _driveId;
		readonly ArchiveManager2 _archiveManager;

		Int32 _lastFolderSizeTick;
		Int64 _folderSizeBytes;
		Int64 _occupiedBytes;

		public DriveOccupancyMonitor(Guid driveId, ArchiveManager2 archiveManager)
		{
			if(archiveManager == null)
				throw new ArgumentNullException("filesInfoRepository");

			_driveId = driveId;
			_archiveManager = archiveManager;

			ThreadWrapper.Run(MonitorLoop, $"ExternalArchiveOccupiedSpace drive={_driveId}");
		}

		public Int64 GetDriveOccupiedBytes()
		{
			lock (_sync)
				return _occupiedBytes;
		}

		void MonitorLoop(ThreadArgs args)
		{
			try
			{
				while (args.IsNotCanceled)
				{
					Int64 ocupBtrs = CalculateOccupiedBytes();
					lock (_sync)
						_occupiedBytes = ocupBtrs;
					Thread.Sleep(5000);
				}
			}
			catch (Exception e)
			{
				// An exception escaping the loop ends it. The reported size is then reset to 0 and
				// stays there, since nothing else writes it.
				lock (_sync)
					_occupiedBytes = 0;
				ArchiveLogs.ErrorLog.LogCritical(e, $"ExternalArchiveOccupiedSpace drive={_driveId}");
			}
		}

		Int64 CalculateOccupiedBytes()
		{
			Int64 result = 0;
			try
			{
				// If no volume carries this drive's id, the result is 0. An exception part way
				// through returns whatever was summed so far.
				ArchiveVolume cameraSetStorage = _archiveManager.GetLogicDrives().Find(IsOwnDrive);
				if (cameraSetStorage != null)
				{
					result += cameraSetStorage.CurrentSize();
					if (result < 0)
						result = 0;
					
					// The directory walk is rerun only after the 5000 ms interval has elapsed.
					// Otherwise the cached folder size from the last walk is reused.
					if (ArchiveCommon.TimeHelper.IsIntervalElapsed(ref _lastFolderSizeTick, 5000d))
					{
						String thumbnailsDir = Path.Combine(cameraSetStorage.LogicDriveConfig.ArchiveBaseDirectory, ArchiveFileManager.DatabaseFolder);
						_folderSizeBytes = DirectoryHelper.GetDirectorySize(thumbnailsDir, false);
						if (_folderSizeBytes < 0)
							_folderSizeBytes = 0;
					}
					
					result += _folderSizeBytes;
				}
			}
			catch (Exception e)
			{
				ArchiveLogs.ErrorLog.LogException(e, "Error in getdriveoccupiedbytes ().");
			}
			return result;
		}

		Boolean IsOwnDrive(ArchiveVolume volume)
		{
			return volume.LogicDriveConfig.ArchiveLogicDriveId == _driveId;
		}
	}
}

/*
 * Tracks whether a logic drive service is active, and forwards size, rate and oldest-data queries
 * to it only while it is. Every member works under one lock, so RefreshState never overlaps a
 * query. A passive tracker only refreshes the flag. forceActive affects RefreshState alone;
 * TryGetOffset and SetSpeed still clear the flag once the service stops running.
 */
using System;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
	class DriveSpaceTracker : ITimestampRegistry, ArchiveCommon.IStorageDriveStatus
	{
		readonly object _sync = new object();
		bool _isActive;
		readonly DateTime _startTime;
		readonly ILogicDriveService _logicDriveService;
		readonly bool _isPassive;
		readonly bool _forceActive;

		public DriveSpaceTracker(DateTime startTime, ILogicDriveService logicDriveService, Boolean isPassive = false, Boolean forceActive = false)
		{
			_startTime = startTime;
			_logicDriveService = logicDriveService;
			_isPassive = isPassive;
			_forceActive = forceActive;
		}

		public Boolean GetIsFull()
		{
			lock (_sync)
			{
				return _isActive;
			}
		}

		public DateTime GetLastCheckTime()
		{
			lock (_sync)
			{
				// Returns the time given to the constructor; nothing changes it afterwards.
				return _startTime;
			}
		}

		public void RefreshState()
		{
			lock (_sync)
			{
				_isActive = _forceActive || _logicDriveService.IsRunning();

				if (_isPassive)
					return;
					
				// Reset runs before CreateArchive, so an inactive service gets its new video and
				// audio archives only after being reset.
				if (!_isActive)
					_logicDriveService.Reset();
				
				_logicDriveService.CreateArchive(DateTime.UtcNow, true, ArchiveTypes.video);
				_logicDriveService.CreateArchive(DateTime.UtcNow, true, ArchiveTypes.audio);
			}
		}

		public Boolean IsAlive()
		{
			lock (_sync)
			{
				return _isActive;
			}
		}

		public Boolean TryGetOffset(Guid storageId, out Int64 maxPossibleFreeDiskSpaceBytes)
		{
			lock (_sync)
			{
				maxPossibleFreeDiskSpaceBytes = 0;
				
				if (_isPassive)
					return false;
				
				try
				{
					Boolean deleted = false;
					if (_isActive)
					{
						// The result of TryGetSize is passed through. If the service has stopped
						// after the call, the tracker goes inactive and resets it. Later queries
						// then return false or do nothing until RefreshState runs.
						deleted = _logicDriveService.TryGetSize(storageId, out maxPossibleFreeDiskSpaceBytes);
						if (!_logicDriveService.IsRunning())
						{
							_isActive = false;
							_logicDriveService.Reset();
						}
					}
					return deleted;
				}
				catch (Exception e)
				{
					ArchiveLogs.ErrorLog.LogException(e, "Error in Tryfreespace ().");
					return false;
				}
			}
		}

		public void SetSpeed(double maxAvailableDeepnessGb)
		{
			lock (_sync)
			{
				if (_isPassive)
					return;
				
				try
				{
					if (_isActive)
					{
						_logicDriveService.SetRate(maxAvailableDeepnessGb);
						if (!_logicDriveService.IsRunning())
						{
							_isActive = false;
							_logicDriveService.Reset();
						}
					}
				}
				catch (Exception e)
				{
					ArchiveLogs.ErrorLog.LogException(e, "Error in deletefilesbymaxdeepness ().");
				}
			}
		}

		public Boolean TryGetTimestamp(Guid storageId, out DateTime oldestFileTimeUtc)
		{
			oldestFileTimeUtc = DateTime.MinValue;
			lock (_sync)
			{
				try
				{
					// Unlike the other queries, this one is not blocked for passive trackers; only
					// the active flag gates it.
					if (!_isActive)
						return false;
					
					if (!_logicDriveService.TryGetFirstDataTime(storageId, out oldestFileTimeUtc))
						return false;

					return true;
				}
				catch (Exception e)
				{
					ArchiveLogs.ErrorLog.LogException(e, "Error in deletefilesbymaxdeepness ().");
				}

				return false;
			}
		}
	}
}

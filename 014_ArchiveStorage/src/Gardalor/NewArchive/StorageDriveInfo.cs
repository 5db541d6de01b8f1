/*
 * Immutable, serializable description of one storage drive: its id, path, size limits, emergency
 * and duplicate flags, and how many frames are written in sequence.
 */
using System;

namespace Gardalor.NewArchive
{
	[Serializable]
	[ArchiveKeys.ArchiveSerializable]
	class StorageDriveInfo
	{
		public readonly Guid DriveId;
		public readonly string StoragePath;
		public readonly Int64 KeepFreeBytes;
		public readonly Int64 MaxStorageBytes;
		public readonly Int64 OneFileLengthInBytes;
		public readonly Boolean EmergencyDrive;
		public readonly Boolean DuplicateDrive;
		public readonly Int32 SequentialWriteFramesCount;
		
		/// <summary>
		/// Rejects negative keep-free, maximum-size and file-length values but accepts zero. The
		/// path and the sequential frame count, which defaults to 10, are stored unchecked.
		/// </summary>
		public StorageDriveInfo(Guid driveId, string storagePath, Int64 keepFreeBytes, Int64 maxStorageBytes, Int64 oneFileLengthInBytes, Boolean emergencyDrive = false, Boolean duplicateDrive = false, Int32 sequentialWriteFramesCount = 10)
		{
			if(keepFreeBytes < 0)
				throw new ArgumentOutOfRangeException("keepFreeBytes");
			
			if (maxStorageBytes < 0)
				throw new ArgumentOutOfRangeException("maxStorageBytes");
			
			if (oneFileLengthInBytes < 0)
				throw new ArgumentOutOfRangeException("oneFileLengthInBytes");
			
			DriveId = driveId;
			StoragePath = storagePath;
			KeepFreeBytes = keepFreeBytes;
			MaxStorageBytes = maxStorageBytes;
			OneFileLengthInBytes = oneFileLengthInBytes;
			EmergencyDrive = emergencyDrive;
			DuplicateDrive = duplicateDrive;
			SequentialWriteFramesCount = sequentialWriteFramesCount;
		}
	}
}

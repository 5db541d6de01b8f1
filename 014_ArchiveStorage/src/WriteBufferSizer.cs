/*
 * Chooses a write buffer size for a drive path from its DriveInfo: network drives get networkSize
 * and other ready drives get localSize. A positive configured size is used for both. Zero or a
 * negative value falls back to 1 byte locally and 2097152 bytes on network drives. A drive that is
 * not ready, or whose DriveInfo throws, gets localSize with an error logged.
 */
using System;
using System.IO;

namespace ArchiveStorage
{
    class WriteBufferSizer
    {
        private readonly Int32 configuredBufferSize;

        public WriteBufferSizer(Int32 configuredBufferSize)
        {
            this.configuredBufferSize = configuredBufferSize;
        }

        public Int32
            ResolveBufferSize(String drive)
        {
            Int32 bufferSize;
            Int32 localSize = configuredBufferSize <= 0 ? 1 : configuredBufferSize;
            Int32 networkSize = configuredBufferSize <= 0 ? 2 * 1024 * 1024 : configuredBufferSize;

            try
            {
                DriveInfo driveInfo = new DriveInfo(drive);
                if (!driveInfo.IsReady)
                {
                    ArchiveLogs
                        .InfoLog
                        .Error(
                            $"Can't determinate optimal write buffer size for drive {drive}. Drive is not ready. Setup {localSize} bytes");

                    // Returns early, so the final info log is not written for this case.
                    return localSize;
                }

                bufferSize = driveInfo.DriveType == DriveType.Network ? networkSize : localSize;
            }
            catch (Exception)
            {
                ArchiveLogs.InfoLog
                    .Error($"Error: can't determinate optimal write buffer size for drive {drive}. Setup {localSize} bytes");
                bufferSize = localSize;
            }

            ArchiveLogs.InfoLog.Info($"For drive {drive} was determinated write buffer in {bufferSize} bytes");
            return bufferSize;
        }
    }
}

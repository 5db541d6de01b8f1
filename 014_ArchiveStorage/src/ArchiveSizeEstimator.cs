/*
 * Picks the length for a new archive file. Drives with less than 100 GiB of maximum storage use
 * the configured one-file length unchanged; larger drives multiply it by a channel factor and a
 * storage-size factor.
 */
namespace ArchiveStorage
{
    internal class ArchiveSizeEstimator : IItemSizeCalculator
    {
        private readonly IChannelModeProvider channelModeProvider;

        public ArchiveSizeEstimator(IChannelModeProvider channelModeProvider)
        {
            this.channelModeProvider = channelModeProvider;
        }

        public long CalculateSize(FileContext context, IArchiveStorage storage)
        {
            if (storage.Drive().MaxStorageBytes < 100L * 1024 * 1024 * 1024)
            {
                return storage.Drive().OneFileLengthInBytes;
            }
            var fileLength = storage.Drive().OneFileLengthInBytes;
            var channelMultiplier = GetChannelMultiplier(context.GetArchiveState().Link.Media);
            var storageMultiplier = GetStorageMultiplier(storage.Drive().MaxStorageBytes);
            // Example: a 256 MiB file length, 5 TiB maximum storage and channel mode 2 give 256 ×
            // 4 × 4 = 4096 MiB.
            return fileLength * channelMultiplier * storageMultiplier;
        }

        private static int GetStorageMultiplier(long maxStorageBytes)
        {
            // The thresholds are 1536 GiB (1.5 TiB) and 4 TiB; a drive of exactly 4 TiB falls into
            // the ×4 case.
            if (maxStorageBytes < 1536L * 1024 * 1024 * 1024)
            {
                return 1;
            }
            if (maxStorageBytes < 4L * 1024 * 1024 * 1024 * 1024)
            {
                return 2;
            }
            return 4;
        }

        private int GetChannelMultiplier(ArchiveCommon.ArchiveKey media)
        {
            var multiplier = 1;
            if (channelModeProvider.GetChannelArchiveMode(media) == (Gardalor.Config.ChannelArchiveModes) 2)
            {
                multiplier *= 4;
            }
            return multiplier;
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ArchiveStorage;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using ArchiveKey = ArchiveCommon.ArchiveKey;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;
using MediaTypes = Gardalor.NewArchive.MediaTypes;

namespace Tests.ArchiveStorage
{
    public partial class ArchiveStorageTests
    {
        /// <summary>
        /// A drive on a small file system (an ext4 image on a loop device; Mono lists no tmpfs among the drives): the
        /// archive keeps its free-space minimum (at least 1000 MB) and 2 GiB free, and a filler leaves it 40 MiB above
        /// that. Recording 62 MiB into 16 MiB files (the default) fills it; a new file then frees the delete portion
        /// (16 files' size with DeletePortionFilesCount 1) from the channel's oldest files.
        /// </summary>
        [Fact]
        public void BelowTheFreeSpaceMinimumTheOldestFilesAreDeletedAndRecordingGoesOn()
        {
            var drive = NewDrive("small");
            var image = Path.Combine(root, "small.img");
            Assert.Equal(0, Run("truncate", $"-s 3500M {image}"));
            Assert.Equal(0, Run("mkfs.ext4", $"-q -F -m 0 {image}"));
            Assert.Equal(0, Run("mount", $"-o loop {image} {drive.DriveName}"));
            try
            {
                var filler = settings.GetDriveInfo(drive.DriveName).AvailableFreeSpace - (3048L + 40L << 20);
                Assert.Equal(0, Run("fallocate", $"-l {filler} {drive.DriveName}filler"));
                config.DeletePortionFilesCount = 1;
                SetUp(config, settings, drive);
                var archive = Start(drive, false);
                var task = archive.CreateArchiveTask(ArchiveTypes.Video, channel);
                var bytes = new byte[32 * 1024];
                new Random(1).NextBytes(bytes);
                for (var i = 0; i < 2000; i++)
                {
                    var frame = new RawH264IFrame(new ArchiveKeys.ChunkBytes(bytes)) { TimeStamp = T0.AddMilliseconds(10 * i) };
                    Assert.True(task.TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(frame)), "frame " + i);
                }
                var media = Path.Combine(drive.DriveName, "Archive", ArchiveFileManager.MediaFolder, channel.ToString("N"));
                // The oldest files are deleted on threads of their own while recording goes on (a deletion coming after
                // the stop would take the closed last file too): the sizes are read until they stay the same for a second.
                long left = -1, last;
                var waited = Stopwatch.StartNew();
                do
                {
                    last = left;
                    System.Threading.Thread.Sleep(1000);
                    try
                    {
                        left = Directory.GetFiles(media, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
                    }
                    catch (FileNotFoundException)
                    {
                        left = -2; // a file deleted while it was read
                    }
                }
                while ((left != last || left > 45L << 20) && waited.ElapsedMilliseconds < 60000);
                Assert.InRange(left, 1L << 20, 45L << 20);
                Assert.True(archive.StopWorker(60000), "stop");

                // Read again, the recording starts later and still ends with the last frame.
                var reloaded = Start(drive, false);
                using (var source = reloaded.GetEventReader(new ArchiveKey(ArchiveTypes.Video, MediaTypes.Video, channel)))
                {
                    var fragments = source.FindFragments(T0.AddMinutes(-1), T0.AddMinutes(1));
                    Assert.True(fragments.Min(f => f.FromTimeUtc) > T0.AddSeconds(6));
                    Assert.Equal(T0.AddMilliseconds(10 * 1999), fragments.Max(f => f.ToTimeUtc));
                }
            }
            finally
            {
                foreach (var archive in started)
                    archive.StopWorker(20000);
                started.Clear();
                Run("umount", drive.DriveName);
            }
        }

        private static int Run(string file, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                if (!process.WaitForExit(20000))
                    process.Kill();
                return process.HasExited ? process.ExitCode : -1;
            }
        }
    }
}

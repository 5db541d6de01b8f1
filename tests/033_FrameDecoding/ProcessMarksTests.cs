using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Gardalor.Util;
using Xunit;

namespace Tests.FrameDecoding
{
    public class ProcessMarksTests
    {
        [Fact]
        public void AMarkHeldByAnotherProcessIsSeenAndKeepsASecondServerOutUntilThatProcessEnds()
        {
            string name = "DecodingServerAppMutex_" + Guid.NewGuid().ToString("N");
            Assert.False(AppMutexChecker.IsAppRunning(name));
            // util-linux flock takes the same kind of lock from its own process, as a running server does
            string path = Path.Combine(Path.GetTempPath(), "GardalorLocks", name + ".lock");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var other = Process.Start(new ProcessStartInfo("flock", $"\"{path}\" sleep 2") { UseShellExecute = false }))
            {
                var clock = Stopwatch.StartNew();
                while (!AppMutexChecker.IsAppRunning(name) && clock.ElapsedMilliseconds < 1500)
                    Thread.Sleep(20);
                Assert.True(AppMutexChecker.IsAppRunning(name));
                Assert.Null(NamedFileLock.Hold(name, true));
                Assert.True(other.WaitForExit(10000));
            }
            Assert.False(AppMutexChecker.IsAppRunning(name));
            using (var mine = NamedFileLock.Hold(name, true))
                Assert.NotNull(mine);
            File.Delete(path);
        }
    }
}

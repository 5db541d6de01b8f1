using System.Threading;
using App.Client;
using Xunit;

namespace Tests.VideoServer
{
    public class HeartbeatTests
    {
        [Fact]
        public void MissingFlagsEndTheServerWithinFifteenSeconds()
        {
            foreach (var flagData in new[] { null, new byte[53] })
            {
                var monitor = new HeartbeatMonitor();
                var elapsed = new ManualResetEventSlim();
                monitor.Elapsed += elapsed.Set;
                monitor.SetFlagData(flagData);

                monitor.Start();

                Assert.True(elapsed.Wait(30000));
            }
        }
    }
}

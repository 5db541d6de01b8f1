using System.Net;
using System.Threading;
using App.Client;
using Xunit;

namespace Tests.VideoServer
{
    public class UpnpTests
    {
        [Fact]
        public void PublishedServerAnswersWithItsPortAndStatusOnThisMachine()
        {
            Assert.True(AppServices.PortAllocator.TryGetFreePort(out var httpPort));
            var stop = new CancellationTokenSource();
            var publisher = UpnpPublisher.Create("127.0.0.1", httpPort, 8080, "LicenceError", stop.Token);
            using (var client = new WebClient())
            {
                var description = client.DownloadString($"http://127.0.0.1:{httpPort}/upnp/");
                // as UpnpDevicePublisher.Dispose does: the token first, so the listener loop ends
                stop.Cancel();
                publisher.Dispose();

                Assert.Contains("<ServPort>8080</ServPort>", description.Replace(" xmlns=\"root\"", "").Replace("root:", ""));
                Assert.Contains("LicenceError", description);
                Assert.Contains("GalsaVel", description);
            }
        }
    }
}

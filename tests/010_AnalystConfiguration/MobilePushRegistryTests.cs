extern alias a010;
extern alias rp055;
using System;
using System.Linq;
using a010::AnalystConfiguration;
using Xunit;

namespace Tests.AnalystConfiguration
{
    public class MobilePushRegistryTests
    {
        /// <summary>
        /// The server's mobile push registry (registered by 010's module for 055's push service) keeps a subscribed
        /// device in its file (055's device kinds, XML), so a registry made later (a restarted server) still knows it; tokens
        /// are matched without regard to case; unsubscribing an unknown device is no error. The file is machine-wide:
        /// a new device, unsubscribed at the end.
        /// </summary>
        [Fact]
        public void SubscribedDevicesOutliveTheRegistryUntilUnsubscribed()
        {
            var token = "Token" + Guid.NewGuid().ToString("N");
            var device = new rp055::RequestProcessors.MobilePushAndroidDeviceInfo { Token = token, UserName = "op", DeviceId = "d1", DeviceName = "Phone" };
            var same = new rp055::RequestProcessors.MobilePushAndroidDeviceInfo { Token = token.ToUpperInvariant() };
            var registry = new MobilePushDeviceRegistry();
            Assert.False(registry.IsDeviceSubscribed(device));
            Assert.True(registry.UnsubscribeDevice(device));
            Assert.True(registry.SubscribeDevice(device));

            var restarted = new MobilePushDeviceRegistry();
            Assert.True(restarted.IsDeviceSubscribed(same));
            var kept = restarted.Devices().Single(d => d.Token == token);
            Assert.Equal(new object[] { "op", "Phone", rp055::ServerCore.MobilePushOs.Android }, new object[] { kept.UserName, kept.DeviceName, kept.MobileOs });
            Assert.True(restarted.UnsubscribeDevice(same));

            Assert.False(new MobilePushDeviceRegistry().IsDeviceSubscribed(device));
        }
    }
}

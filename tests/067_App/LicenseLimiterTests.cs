using System;
using System.Collections.Generic;
using App.Licensing;
using Gardalor.Config;
using Xunit;

namespace Tests.Licensing
{
    public class LicenseLimiterTests
    {
        [Fact]
        public void ChannelsOfThisServerBeyondTheLicenceAreTheLastOnes()
        {
            Guid server = Guid.NewGuid(), other = Guid.NewGuid();
            var config = new CommonConfig();
            var ids = new List<Guid>();
            for (var i = 0; i < 4; i++)
            {
                var channel = new SecChannel { Id = Guid.NewGuid(), IsPTZ = i == 0 };
                config.ChannelsConfig.AddChannel(null, channel);
                config.BindChannelToServer(channel.Id, i < 3 ? server : other);
                ids.Add(channel.Id);
            }
            var licence = new LicParams { MaxCameras = 1, MaxPTZChannels = 0 };

            Assert.Equal(new[] { ids[2], ids[1] }, LicenseLimiter.GetExcessCameraChannels(licence, config, server));
            // the cameras beyond the licence leave first; the PTZ channel that stays is beyond its own limit
            Assert.Equal(new Dictionary<Guid, string> { { ids[2], "Cameras" }, { ids[1], "Cameras" }, { ids[0], "PTZ channels" } },
                LicenseLimiter.GetExcessLicenseElements(licence, config, server));
        }
    }
}

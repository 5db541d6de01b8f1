extern alias a010;
using System;
using System.Collections.Generic;
using System.Linq;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using Gardalor.Config;
using Xunit;
using ReservedServerStatus = a010::Gardalor.RealTimeFrameProviding.ReservedServerStatus;
using CoreEvent = Gardalor.RealTimeFrameProviding.CoreEvent;

namespace Tests.AnalystConfiguration
{
    public class FailoverTests
    {
        [Fact]
        public void ChannelsOfAFailedServerMoveToItsReserveAndGoBackWhenItAnswers()
        {
            var reserve = Guid.NewGuid();
            var main = Guid.NewGuid();
            var config = new CommonConfig("hash");
            var reserved = new SecChannel { Id = Guid.NewGuid(), Name = "Gate" };
            var other = new SecChannel { Id = Guid.NewGuid(), Name = "Yard" };
            config.ChannelsConfig.AddChannel(null, reserved);
            config.ChannelsConfig.AddChannel(null, other);
            config.ChannelsBindings[reserved.Id] = new ChannelBindings { ServerId = main, ReservedServerId = reserve };
            config.ChannelsBindings[other.Id] = new ChannelBindings { ServerId = main };

            // The server's channel core hears of channels taken over and given back through the notifier.
            var notifier = new ReplicationArchiveProvider(null, null, null, null, null, null);
            var taken = new List<Guid>();
            var givenBack = new List<Guid>();
            notifier.AddServerIdChanged(taken.Add);
            notifier.AddChannelRemoved(givenBack.Add);
            var published = new List<CoreEvent>();
            Action<CoreEvent> listen = published.Add;
            ChannelEventPublisher.Published += listen;
            try
            {
                var switcher = new ReservationChannelSwitcher(notifier, new CoreEventPublisher());

                switcher.ApplyReservation(main, ReservedServerStatus.UnknownError, config, reserve);
                switcher.ApplyReservation(main, ReservedServerStatus.UnknownError, config, reserve);
                Assert.Equal(new[] { reserved.Id }, taken);
                Assert.Single(published, e => e.RawEvent is a010::Gardalor.RealTimeFrameProviding.ReservingStartedEvent);

                switcher.ApplyReservation(main, ReservedServerStatus.NoError, config, reserve);
                Assert.Equal(new[] { reserved.Id }, givenBack);
                Assert.Single(published, e => e.RawEvent is a010::Gardalor.RealTimeFrameProviding.ReservingStoppedEvent);
            }
            finally
            {
                ChannelEventPublisher.Published -= listen;
            }
        }
    }
}

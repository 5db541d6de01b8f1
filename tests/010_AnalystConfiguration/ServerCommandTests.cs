extern alias a010;
using System;
using Xunit;
using a010::AnalystConfiguration;
using AppEnvironment;
using a010::AppEnvironment;
using a010::Gardalor.ClientServer.RemoteClientControl.Processors;

namespace Tests.AnalystConfiguration
{
    public class ServerCommandTests
    {
        [Fact]
        public void SetTimeCommandShiftsTheServerClockAndRefusesAMissingTime()
        {
            var command = new SetTimeProcessor(null);
            command.InitCommandProcessor(null, new[] { new RequestParameter("time", "2030-01-02T03:04:05Z") });
            Assert.True(command.ValidateArguments());

            command.Execute(new ChannelCommandExecutor(ErrorLog.GetLogger("ExternalCommands")));

            var serverNow = AnalystRegistry.GetServices().GetClockShiftStorage().UtcNow;
            Assert.InRange(serverNow, new DateTime(2030, 1, 2, 3, 4, 5), new DateTime(2030, 1, 2, 3, 4, 35));

            var withoutTime = new SetTimeProcessor(null);
            withoutTime.InitCommandProcessor(null, new RequestParameter[0]);
            Assert.False(withoutTime.ValidateArguments());
        }
    }
}

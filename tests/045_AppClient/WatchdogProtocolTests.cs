using App.Client;
using MelteRo.Watchdog;
using Xunit;

namespace Tests.VideoServer
{
    public class WatchdogProtocolTests
    {
        private static byte[] Answer(WatchdogCommandType command, byte result)
        {
            var body = new[] { (byte)command, (byte)1, result };
            var sum = WatchdogCommandManager.ComputeChecksum(body);
            return new[] { body[0], body[1], body[2], sum[0], sum[1] };
        }

        [Fact]
        public void BoardPacketsAndAnswersFollowTheChecksumRule()
        {
            var builder = new WatchdogCommandBuilder();
            // Alive carries the reset interval; the last two bytes are the 16-bit sum of the rest.
            Assert.Equal(new byte[] { 1, 1, 5, 0, 7 }, builder.BuildSetValueCommand(5));
            Assert.Equal(new byte[] { 5, 0, 0, 5 }, builder.BuildShortCommandFive());

            Assert.True(new WatchdogResponse(Answer(WatchdogCommandType.GetResetStatus, 0)).GetResetStatus());
            Assert.False(new WatchdogResponse(Answer(WatchdogCommandType.GetResetStatus, 1)).GetResetStatus());
            var info = new WatchdogResponse(Answer(WatchdogCommandType.GetInfo, 0x10));
            Assert.Equal(WatchdogCommandType.GetInfo, info.GetCommand());
            Assert.Equal(0x10, info.GetInfo().Code);

            // A damaged answer, an unknown command and the one-byte error answer are errors.
            var damaged = Answer(WatchdogCommandType.GetInfo, 0x10);
            damaged[2] = 0x11;
            Assert.Equal(WatchdogCommandType.Error, new WatchdogResponse(damaged).GetCommand());
            Assert.Equal(WatchdogCommandType.Error, new WatchdogResponse(new byte[] { 9, 0, 0, 9 }).GetCommand());
            Assert.Equal(WatchdogCommandType.Error, WatchdogResponse.CreateErrorResponse().GetCommand());
        }
    }
}

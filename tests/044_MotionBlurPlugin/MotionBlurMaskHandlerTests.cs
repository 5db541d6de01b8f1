using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using App.Client.PluginLoading;
using MotionBlur.Common;
using Tests.PluginLoading;
using Xunit;

namespace Tests.MotionBlur
{
    public class MotionBlurMaskHandlerTests
    {
        private static readonly Guid FunctionId = new Guid("9B4CFCBB-8144-4F27-865D-D5DFAA8C44F9");
        private static readonly Guid Channel = Guid.NewGuid();

        private static ServerFunctionHost Configure(object settings)
        {
            var functions = new ServerFunctionHost(PluginFolder.Load());
            functions.Configure(FunctionId, Channel, settings);
            return functions;
        }

        private static MotionBlurGetMaskAndSettingsCommandResult Mask(ServerFunctionHost functions, int width, int height)
        {
            return (MotionBlurGetMaskAndSettingsCommandResult)functions.SendCommand(FunctionId, Channel, new MotionBlurGetMaskAndSettingsCommand(width, height));
        }

        [Fact]
        public void RegistersItsMaskFunction()
        {
            var plugin = PluginFolder.Load().Plugins[new Guid("7BDCC5B6-B4EA-4878-A011-F3D4FAADB4AB")];

            Assert.Equal(FunctionId, plugin.FunctionTypes.Single().GUID);
        }

        [Fact]
        public void ChannelWithoutBlurSettingsGetsTheFullFrameZone()
        {
            var result = Mask(Configure("not blur settings"), 64, 32);

            Assert.Equal(BlurOptions.Medium, result.BlurOptions);
            Assert.Equal(new[] { 4, 8 }, new[] { result.MotionMask.GetLength(0), result.MotionMask.GetLength(1) });
            Assert.All(result.MotionMask.Cast<short>(), c => Assert.Equal(1, c));
        }

        [Fact]
        public void AnswersTheMaskOfTheZonesForTheFrameSize()
        {
            var zone = new BlurZone(Guid.NewGuid(), new[] { new Point(0.5, 0.5), new Point(0, 0) }, "z");
            var functions = Configure(new ChannelSpecificSettings(new List<BlurZone> { zone }, BlurOptions.High));

            var result = Mask(functions, 80, 80);

            Assert.Equal(BlurOptions.High, result.BlurOptions);
            for (var row = 0; row < 10; row++)
                for (var col = 0; col < 10; col++)
                    Assert.Equal(row <= 6 && col <= 6 ? 1 : 0, result.MotionMask[row, col]);
            Assert.Null(functions.SendCommand(FunctionId, Channel, "other command"));
            Assert.Null(Mask(Configure(new ChannelSpecificSettings(new List<BlurZone>(), BlurOptions.Low)), 80, 80).MotionMask);
        }
    }
}

using System;
using System.Collections.Generic;
using AppServices;
using BufferContracts;
using Decoding;
using Gardalor.Decoders.CodecWrapper;
using Infrastructure;
using ServiceHosting;
using Tests.FrameDecoding;
using Xunit;

namespace Tests.DecodingSubscribers
{
    public class DecodingModuleTests
    {
        public class Context : IDecodingContext
        {
            public readonly List<DecodedPicture> Pictures = new List<DecodedPicture>();
            public Guid ChannelId { get; } = Guid.NewGuid();
            public void OnDecoded(DecodedPicture picture) { Pictures.Add(picture); }
        }

        public class Settings : IDecodingSettings
        {
            public int OutputWidth => 160;
            public int OutputHeight => 120;
            public bool UseHardwareAcceleration => true;
        }

        public class RootModule : HostModule
        {
            public static Context Context;

            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
            {
                // the decoding server program's modules (041), which load 011's module among them
                modules.AddModule<global::DecodingServerHost.DecodingServerModule>();
            }

            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddInstance<IDecodingContext>(Context);
                services.AddSingleton<IDecodingSettings, Settings>();
            }
        }

        class Service : ServiceProcessDescription { public Service() : base("DecodingTest") { } }

        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { }
            public void Release() { }
        }

        [Fact]
        public void TheDecodingServerProgramsModulesRegister011sSubscriberThatDecodesH264Through033()
        {
            RootModule.Context = new Context();
            var host = ServiceHostFactory.Start<RootModule>(new ServiceHost(new Handler(), new Service()), new StartupArguments(new[] { "exe" }, true));
            ServiceProvider provider = host.GetServiceProvider();

            provider.GetService<IStartupHook>().Initialize();
            Assert.NotNull(provider.GetService<ICodecWrapperDecoderFabric>());

            using (IDecodingSubscriber subscriber = provider.GetService<IDecodingSubscriber>()) {
                Assert.Equal(RootModule.Context.ChannelId, subscriber.ChannelId);
                byte[] frame = FrameSamples.H264(320, 240, "blue");

                // nothing before the first key frame; then the picture at the settings' size
                Assert.False(subscriber.OnFrame(false, new UndecodedData(frame)));
                Assert.True(subscriber.OnFrame(true, new UndecodedData(frame)));
            }

            DecodedPicture picture = Assert.Single(RootModule.Context.Pictures);
            Assert.Equal(160, picture.Width);
            Assert.Equal(120, picture.Height);
            Assert.Equal(160 * 120 * 3, picture.Bgr.Length);
            Assert.True(picture.Bgr[0] > 200 && picture.Bgr[2] < 40);
        }
    }
}

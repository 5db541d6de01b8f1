using AppServices;
using Contracts;

namespace FrameDecoding
{
    /// <summary>
    /// The decoding subsystem's own services: the decoder factory of this computer (FFmpeg, no GPU
    /// decoding here), the stream sizes cameras report, how pictures are rendered, and the platform
    /// services that start the decoding-server program. The channel config comes from the program.
    /// </summary>
    public class DecodingSubModule : HostModule
    {
        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            services.AddSingleton<IDecoderFactory, FFmpegDecoderFactory>();
            services.AddSingleton<CameraStreamsInfoService, CameraStreamsInfoList>();
            services.AddSingleton<ChannelDescriptor, SoftwareRendering>();
            services.AddSingleton<IPlatformServicesProvider, PlatformServicesProvider>();
        }
    }

    /// <summary>The one decoding sub-module of the process, shared by the modules that name it.</summary>
    public static class SubModuleProvider
    {
        private static readonly DecodingSubModule instance = new DecodingSubModule();

        public static DecodingSubModule GetInstance()
        {
            return instance;
        }
    }
}

using Contracts;

namespace FrameDecoding
{
    public class DecodingModule2 : ServiceModule
    {
        /// <summary>
        /// Adds the decoding sub-module and binds three service contracts to their implementations.
        /// </summary>
        public override void RegisterSubModules(SubModuleRegistry registry, ModuleContext context)
		{
			registry.Register<DecodingSubModule>(SubModuleProvider.GetInstance());
		}

		public override void RegisterServices(ServiceRegistry registry, ModuleContext context)
		{
			registry.Register<FrameDecodingService, ChannelFrameFactory>();
            registry.Register<IStreamsService, DecodingServerHost > ();
			registry.Register<IChannelService, FrameDecodingServerFactory>();
		}
    }
}

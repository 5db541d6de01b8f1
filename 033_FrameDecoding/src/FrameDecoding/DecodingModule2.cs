/*
 * Host module that registers one shared instance of the decoding sub-module and maps three service
 * types to singleton implementations.
 */
using AppServices;
using Contracts;

namespace FrameDecoding
{
    public class DecodingModule2 : HostModule
    {
        public override void RegisterSubModules(SubModuleRegistry registry, ModuleRegistrationContext context)
		{
			// The instance comes from SubModuleProvider, so this registration does not create a
			// new sub-module.
			registry.AddModuleInstance<DecodingSubModule>(SubModuleProvider.GetInstance());
		}

		public override void RegisterServices(ModuleServiceRegistry registry, ModuleRegistrationContext context)
		{
			registry.AddSingleton<FrameDecodingService, ChannelFrameFactory>();
            registry.AddSingleton<IStreamsService, DecodingServerHost > ();
			registry.AddSingleton<IChannelService, FrameDecodingServerFactory>();
		}
    }
}

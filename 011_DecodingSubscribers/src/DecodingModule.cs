/*
 * Registers the module's services with the host as singletons: an H264 decoder factory, the
 * decoder subscriber that uses it, and a startup hook whose Initialize does nothing. The module
 * registers no sub-modules.
 */
using Gardalor.Decoders.CodecWrapper;
using Decoding;
using Infrastructure;
using AppServices;
using Gardalor;

namespace DecodingSubscribers
{
    internal class DecodingModule : HostModule
    {
        public override void RegisterSubModules(SubModuleRegistry registry, ModuleRegistrationContext context)
        {
        }

        public override void RegisterServices(ModuleServiceRegistry registry, ModuleRegistrationContext context)
        {
            // Supplies the ICodecWrapperDecoderFabric that DecoderSubscriber's constructor asks
            // for.
            registry.AddSingleton<ICodecWrapperDecoderFabric, H264DecoderFactory>();
            registry.AddSingleton<IDecodingSubscriber, DecoderSubscriber>();
            registry.AddSingleton<IStartupHook, AppStartupHook>();
        }

        private class H264DecoderFactory : ICodecWrapperDecoderFabric, IComponent
        {
            public ICodecWrapperH264HwDecoder CreateDecoderInstance(DecodingSubscriberParams decodingParametrs)
            {
                // Builds a new decoder from the given parameters on every call and caches nothing.
                return new CodecWrapperH264Decoder(decodingParametrs);
            }
        }

        private class AppStartupHook : IStartupHook, IComponent
        {
            public void Initialize()
            {
            }
        }
    }
}

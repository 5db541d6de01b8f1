using Gardalor.Decoders.CodecWrapper;
using Decoding;
using Infrastructure;
using Modules;

namespace DecodingSubscribers
{
    internal class DecodingModule : ModuleBase
    {
        /// <summary>
        /// This module adds no sub-modules.
        /// </summary>
        public override void RegisterSubModules(ISubModuleRegistry registry, ModuleContext context)
        {
        }

        public override void RegisterServices(IServiceRegistry registry, ModuleContext context)
        {
            // DecoderSubscriber takes an ICodecWrapperDecoderFabric, and this registration is what
            // the container resolves for it.
            registry.Register<ICodecWrapperDecoderFabric, H264DecoderFactory>();
            registry.Register<IDecodingSubscriber, DecoderSubscriber>();
            registry.Register<IStartupHook, AppStartupHook>();
        }

        private class H264DecoderFactory : ICodecWrapperDecoderFabric, IComponent
        {
        }

        private class AppStartupHook : IStartupHook, IComponent
        {
            /// <summary>
            /// Nothing to prepare at start-up, so the hook does no work.
            /// </summary>
            public void Initialize()
            {
            }
        }
    }
}

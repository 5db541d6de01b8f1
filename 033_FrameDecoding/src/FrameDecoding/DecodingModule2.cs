using AppServices;
using Contracts;

namespace FrameDecoding
{
    public class DecodingModule2 : L4nNO4Boe8MBstod2C5
    {
        /// <summary>
        /// Adds the decoding sub-module and binds three service contracts to their implementations.
        /// </summary>
        public override void RegisterSubModules(w2ZBIiBYEDikaJUGLvQ registry, hmxTE7Vzd6mMBPOFLPd context)
		{
			registry.CKY5MBajhrk<DecodingSubModule>(SubModuleProvider.GetInstance());
		}

		public override void RegisterServices(cOnbdTBlwhmpOD3QC0k registry, hmxTE7Vzd6mMBPOFLPd context)
		{
			registry.x065Mp1dD55<FrameDecodingService, ChannelFrameFactory>();
            registry.x065Mp1dD55<IStreamsService, DecodingServerHost > ();
			registry.x065Mp1dD55<IChannelService, FrameDecodingServerFactory>();
		}
    }
}

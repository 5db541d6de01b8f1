/*
 * Routes multicast channel substreams: the constructor maps each child, pseudo and JPEG stream
 * type to SwitchingStrategy and the two from-server types to FakeMulticastSubstream. When a
 * substream is initialized, the base setup runs first and any SwitchingStrategy then also receives
 * the server config reader and camera stream settings provider passed to this router.
 */
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.Config.ConfigProviding;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using AppServices;

namespace App.Archiving
{
	public class MulticastSubstreamRouter : MulticastStreamRouterBase
	{
		private readonly IMultiServerConfigReader serverConfig;
		private readonly ICameraStreamSettingsProvider cameraStreamSettingsProvider;

		public MulticastSubstreamRouter(IServerForChannelResolver serverForChannelResolver, IMultiServerConfigReader serverConfig, ICameraStreamSettingsProvider cameraStreamSettingsProvider, ConnectionParameters videoConnectionParameters, SubStreamParameters[] subStreamParameters)
			: base(serverForChannelResolver, videoConnectionParameters, subStreamParameters)
		{
			this.serverConfig = serverConfig;
			this.cameraStreamSettingsProvider = cameraStreamSettingsProvider;
			substreamTypes[ChannelStreamTypes.Child1]=typeof(SwitchingStrategy);
			substreamTypes[ChannelStreamTypes.Child2]=typeof(SwitchingStrategy);
			substreamTypes[ChannelStreamTypes.Pseudo1]=typeof(SwitchingStrategy);
			substreamTypes[ChannelStreamTypes.Pseudo2]=typeof(SwitchingStrategy);
			// The from-server types get the stub substream that just idles and reports that it has
			// no real connection.
			substreamTypes[ChannelStreamTypes.FromServer1]=typeof(FakeMulticastSubstream);
			substreamTypes[ChannelStreamTypes.FromServer2]=typeof(FakeMulticastSubstream);
			substreamTypes[ChannelStreamTypes.Jpeg1]=typeof(SwitchingStrategy);
			substreamTypes[ChannelStreamTypes.Jpeg2]=typeof(SwitchingStrategy);
		}

		protected override void InitializeSubstream(StreamProviderBase substream)
		{
			// Substreams other than SwitchingStrategy, such as FakeMulticastSubstream, get only
			// the base initialization.
			base.InitializeSubstream(substream);
			if (!(substream is SwitchingStrategy switchingStrategy))
			{
				return;
			}
			switchingStrategy.ConfigureMulticast(serverConfig, cameraStreamSettingsProvider);
		}
	}
}

using Gardalor.CloudIntegration;

namespace Gardalor.Config
{
	public partial class CommonConfig
	{
		/// <summary>The system's cloud connection.</summary>
		public CloudSettings CloudSettings { get; set; } = new CloudSettings();
	}
}

using System.Threading.Tasks;
using Gardalor.Config;

namespace AppServices
{
	/// <summary>
	/// Peer-to-peer (cloud) connections of the server; follows the common config.
	/// </summary>
	public interface IPeerToPeerService
	{
		Task UpdateSettingsAsync(CommonConfig config);
	}
}

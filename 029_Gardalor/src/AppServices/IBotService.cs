using System.Threading.Tasks;
using Gardalor.Config;

namespace AppServices
{
	/// <summary>
	/// The messenger bot service of the server; follows the common config.
	/// </summary>
	public interface IBotService
	{
		Task UpdateConfigAsync(CommonConfig config);
	}
}

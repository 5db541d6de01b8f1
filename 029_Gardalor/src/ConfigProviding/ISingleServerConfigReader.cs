namespace Gardalor.ConfigProviding
{
	/// <summary>
	/// Reads the stored settings of this server; null when there are none or they cannot be read.
	/// </summary>
	public interface ISingleServerConfigReader
	{
		SingleServerConfig TryGetSingleServerConfig();
	}
}

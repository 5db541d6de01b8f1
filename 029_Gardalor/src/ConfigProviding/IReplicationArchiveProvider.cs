namespace Gardalor.ConfigProviding
{
	/// <summary>The archive the channel analysers replicate into (the server's config service gives it).</summary>
	public interface IReplicationArchiveProvider
	{
	}
}

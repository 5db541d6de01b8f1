namespace AppServices
{
	/// <summary>The server's event archive (resolved by the server; no member is called there).</summary>
	public interface IEventArchive
	{
	}
}

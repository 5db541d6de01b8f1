namespace AppServices
{
	/// <summary>
	/// The server's archive as its core hands it out (the archive system derives from it).
	/// </summary>
	public abstract class DatabaseInfo
	{
	}
}

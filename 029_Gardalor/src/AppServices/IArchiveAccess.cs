namespace AppServices
{
	/// <summary>The server's access to its archive, handed to the archive engine and the stream statistics.</summary>
	public interface IArchiveAccess
	{
	}
}

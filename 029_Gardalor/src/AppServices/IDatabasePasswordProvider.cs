namespace AppServices
{
	public interface IDatabasePasswordProvider
	{
		/// <summary>False when no database password is set.</summary>
		bool TryGetPassword(out string password);
	}
}

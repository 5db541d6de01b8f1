namespace AppServices
{
	/// <summary>
	/// Tells how this program is installed.
	/// </summary>
	public abstract class InstallationTypeProvider
	{
		public abstract MelteRo.InstallationTypes x1o5ROewIvH();
	}
}

namespace MelteRo
{
	/// <summary>
	/// How the program is installed: as a standalone application.
	/// </summary>
	public enum InstallationTypes
	{
		Application = 0
	}
}

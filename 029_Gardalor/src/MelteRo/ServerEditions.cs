namespace MelteRo
{
	/// <summary>The edition of a server, as update packages are built per edition.</summary>
	public enum ServerEditions
	{
		Free,
		Express,
		Base
	}
}

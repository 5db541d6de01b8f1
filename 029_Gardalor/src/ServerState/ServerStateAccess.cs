namespace Gardalor
{
	/// <summary>
	/// How the saved server state is taken: Writing marks it changed, so it is saved.
	/// </summary>
	public enum ServerStateAccess
	{
		Reading = 0,
		Writing = 1
	}
}

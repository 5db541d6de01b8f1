namespace AppServices
{
	/// <summary>Notifies the connected clients (resolved by the server; no member is called there).</summary>
	public interface IClientNotifier
	{
	}
}

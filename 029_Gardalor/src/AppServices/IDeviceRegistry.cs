namespace AppServices
{
	/// <summary>The registry of the devices the server drives (resolved by the server; no member is called there).</summary>
	public interface IDeviceRegistry
	{
	}
}

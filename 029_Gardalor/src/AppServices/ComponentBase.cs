namespace AppServices
{
	/// <summary>
	/// Base of the components that the service host creates and starts.
	/// </summary>
	public abstract class ComponentBase
	{
	}
}

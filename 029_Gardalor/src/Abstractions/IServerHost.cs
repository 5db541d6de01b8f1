namespace Abstractions
{
	/// <summary>
	/// Marks a component that lives in the video server process.
	/// </summary>
	public interface IServerHost
	{
	}
}

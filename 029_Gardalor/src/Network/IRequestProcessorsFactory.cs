namespace Gardalor.Network
{
	/// <summary>
	/// Gives the network server the processors of client requests.
	/// </summary>
	public interface IRequestProcessorsFactory
	{
	}
}

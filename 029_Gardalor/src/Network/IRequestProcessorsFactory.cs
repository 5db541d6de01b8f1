namespace Gardalor.Network
{
	/// <summary>
	/// Gives the network server the processors of client requests.
	/// </summary>
	public interface IRequestProcessorsFactory
	{
		/// <summary>The request processor types the modules registered.</summary>
		System.Collections.Generic.IReadOnlyList<System.Type> GetRequestProcessorTypes();
	}
}

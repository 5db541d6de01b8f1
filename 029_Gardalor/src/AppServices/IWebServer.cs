using Gardalor.Network;

namespace AppServices
{
	/// <summary>
	/// The server's web front end: serves client requests through the same request processors
	/// factory as the network server.
	/// </summary>
	public interface IWebServer
	{
		void SetRequestHandler(IRequestProcessorsFactory handler);
	}
}

using Gardalor.Network;

namespace AppServices
{
	/// <summary>
	/// The server's network front end: serves client requests through the request processors
	/// factory once started; the plain server can be disabled, or limited to secure connections.
	/// </summary>
	public interface INetworkServer
	{
		void SetRequestProcessorsFactory(IRequestProcessorsFactory value);

		void Start(ServerStartOptions options);

		void Stop();

		void SetServerEnabled(bool enabled);

		void SetOnlySecureConnectionsAllowed(bool onlySecure);
	}
}

/*
 * Immutable holder for database connection values: address, port, user and password, all set once
 * in the constructor.
 */
namespace Gardalor.Config
{
	public class DatabaseConfig
	{
		public string Ip { get; }
		public int Port { get; }
		public string User { get; }
		public string Password { get; }

		public DatabaseConfig(string ip, int port, string user, string password)
		{
			Ip = ip;
			Port = port;
			User = user;
			Password = password;
		}
	}
}

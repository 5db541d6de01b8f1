namespace AppServices
{
	public static class DefaultPorts
	{
		/// <summary>The server's SSL port when its settings give none.</summary>
		public const int SslPort = 443;
	}
}

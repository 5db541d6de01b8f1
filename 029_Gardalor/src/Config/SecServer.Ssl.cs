namespace Gardalor.Config
{
	public partial class SecServer
	{
		/// <summary>The server's HTTPS port.</summary>
		public int SslPort { get; set; }
	}
}

namespace Gardalor.ClientServer
{
	public static class ServerUrlsExtensions
	{
		/// <summary>True when there are no URLs, or neither a local nor an external one is set.</summary>
		public static bool IsUrlsNullOrEmpty(this ServerUrls urls)
		{
			return urls == null || (string.IsNullOrEmpty(urls.LocalUrl) && string.IsNullOrEmpty(urls.ExternalUrl));
		}
	}
}

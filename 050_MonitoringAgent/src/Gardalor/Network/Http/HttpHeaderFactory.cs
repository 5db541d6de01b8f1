using System;

namespace Gardalor.Network
{
	public enum ContentEncoding
	{
		Identity,
		Gzip,
		Deflate
	}
}

namespace Gardalor.Network.Http
{
	public static class HttpHeaderFactory
	{
		/// <summary>
		/// The Content-Encoding header value of the encoding ("gzip", "deflate", "identity").
		/// </summary>
		public static string ConvertEnumToString(ContentEncoding encoding)
		{
			switch (encoding)
			{
				case ContentEncoding.Gzip: return "gzip";
				case ContentEncoding.Deflate: return "deflate";
				case ContentEncoding.Identity: return "identity";
				default: throw new ArgumentOutOfRangeException(nameof(encoding));
			}
		}
	}
}

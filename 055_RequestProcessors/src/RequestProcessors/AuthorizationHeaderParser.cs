/*
 * Pulls a Basic Authorization header out of raw request text and hands it to
 * Authenticator.ParseBasicAuthorization, returning null when no such header is present.
 */
using System;
using System.Text.RegularExpressions;
using Gardalor;
using ServerCore;

using Authenticator = ServerCore.Authenticator;
namespace RequestProcessors
{
	internal class AuthorizationHeaderParser
	{
		/// <summary>
		/// The group captures from Basic up to the CRLF that ends the header line; other schemes,
		/// such as Digest, do not match and lead to null.
		/// </summary>
		private static readonly Regex authorizationHeaderRegex = new Regex ("Authorization: (?<authorizationHeader>Basic .+)\r\n");

        private static String ExtractAuthorizationHeader(String c)
		{
			Match d = authorizationHeaderRegex.Match (c);
			return d.Success ? d.Groups ["authorizationHeader"].Value : null;
		}

        public static AuthInfo ParseAuthorization(String c)
        {
            String authorizationHeader = ExtractAuthorizationHeader(c);
            if (authorizationHeader == null)
            {
                return null;
            }

            return Authenticator.ParseBasicAuthorization(authorizationHeader, null);
        }
    }
}

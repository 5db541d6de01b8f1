/*
 * Turns the value of an authenticate header into an IStringTransformer, which later produces the
 * matching Authorization value. CreateAuthenticator tests for Digest first and Basic second. For
 * Digest, ParseDigestChallenge pulls realm, nonce and qop into a DigestChallenge. That challenge
 * goes to a DigestAuthenticator together with the stored credential and uri. The credential and
 * uri are fixed at construction and shared by every authenticator this instance creates.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Basic.Exceptions;

namespace Mp4Boxes
{
    public class AuthenticationHandler
    {
        private readonly NetworkCredential credential;
        private readonly string uri;

        public NetworkCredential GetCredential()
        {
            return credential;
        }

        public string GetUri()
        {
            return uri;
        }

        public AuthenticationHandler(NetworkCredential networkCredential, string uri)
        {
            this.uri = uri;
            credential = networkCredential;
        }

        public IStringTransformer CreateAuthenticator(string authenticateFieldValue)
        {
            if (authenticateFieldValue == null)
            {
                throw new ArgumentNullException("authenticateFieldValue");
            }
            // string.Contains is ordinal and case-sensitive, and Digest is tested first, so a
            // value that names both schemes gets a DigestAuthenticator.
            if (authenticateFieldValue.Contains("Digest"))
            {
                DigestChallenge digestAuthenticationParams = ParseDigestChallenge(authenticateFieldValue);
                if (!ChunkSizeParser.ContainsIgnoreCase(digestAuthenticationParams.GetQop(), "auth"))
                {
                    throw new Basic.Exceptions.UnsupportedException("Qop value is unsupported. Qop: " + digestAuthenticationParams.GetQop());
                }
                return new DigestAuthenticator(credential, digestAuthenticationParams, uri);
            }
            if (authenticateFieldValue.Contains("Basic"))
            {
                return new BasicAuthenticator(credential);
            }
            throw new Basic.Exceptions.UnsupportedException("Unknown authentication type: " + authenticateFieldValue);
        }

        /// <summary>
        /// Each match fills exactly one of the three named groups. Values must be double-quoted and
        /// cannot contain a quote, while the key names match in any case.
        /// </summary>
        private static readonly Regex challengeRegex = new Regex("realm=\"(?<realm>[^\"]+)\"|nonce=\"(?<nonce>[^\"]+)\"|qop=\"(?<qop>[^\"]+)\"", RegexOptions.IgnoreCase);

        internal static DigestChallenge ParseDigestChallenge(string authenticateFieldValue)
        {
            MatchCollection matchCollection = challengeRegex.Matches(authenticateFieldValue);
            string text = string.Empty;
            string text2 = string.Empty;
            string text3 = string.Empty;
            // Later matches overwrite earlier ones, so a repeated key keeps its last value. For
            // realm="cam", nonce="abc", qop="auth", the three matches give nonce abc, realm cam
            // and qop auth.
            for (int i = 0; i < matchCollection.Count; i++)
            {
                GroupCollection groups = matchCollection[i].Groups;
                Group group = groups["nonce"];
                Group group2 = groups["realm"];
                Group group3 = groups["qop"];
                if (group3.Success)
                {
                    text3 = group3.Value;
                }
                if (group.Success)
                {
                    text = group.Value;
                }
                if (group2.Success)
                {
                    text2 = group2.Value;
                }
            }
            // Nonce and realm are required, while a missing qop stays an empty string.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2))
            {
                throw new ParsingException("Failed to parse digest authentication parameters.");
            }
            return new DigestChallenge(text, text2, text3);
        }
    }
}

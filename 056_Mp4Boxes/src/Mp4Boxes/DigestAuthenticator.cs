/*
 * Builds Digest Authorization values for one challenge. The constructor copies realm, nonce and
 * qop from a DigestChallenge, stores the given uri in the opaque field and draws one random client
 * nonce. Transform passes these to AuthHeaderBuilder for each request method and puts "Digest "
 * before the result. Because the nonce count lives in the instance, successive Transform calls on
 * one instance carry increasing counts.
 */
using System;
using System.Net;

namespace Mp4Boxes
{
    public class DigestAuthenticator : IStringTransformer
    {
        private System.Net.NetworkCredential credential;
        private string opaque;
        private string realm;
        private string nonce;
        private string qop;
        private string cnonce;
        /// <summary>
        /// Counts the Transform calls made with a qop; it starts at 0.
        /// </summary>
        private int nonceCount;

        public NetworkCredential GetCredential()
        {
            return credential;
        }

        private void SetCredential(NetworkCredential value)
        {
            credential = value;
        }

        public string GetOpaque()
        {
            return opaque;
        }

        private void SetOpaque(string value)
        {
            opaque = value;
        }

        public string GetRealm()
        {
            return realm;
        }

        private void SetRealm(string value)
        {
            realm = value;
        }

        public string GetNonce()
        {
            return nonce;
        }

        private void SetNonce(string value)
        {
            nonce = value;
        }

        public string GetQop()
        {
            return qop;
        }

        private void SetQop(string value)
        {
            qop = value;
        }

        public string GetCnonce()
        {
            return cnonce;
        }

        private void SetCnonce(string value)
        {
            cnonce = value;
        }

        public DigestAuthenticator(NetworkCredential _credential, DigestChallenge _authenticationParameters, string _uri)
        {
            SetOpaque(_uri);
            SetCredential(_credential);
            SetQop(_authenticationParameters.GetQop());
            SetNonce(_authenticationParameters.GetNonce());
            SetRealm(_authenticationParameters.GetRealm());
            int num = RandomHelper.NextInt();
            // The x8 format writes the random int as eight lowercase hex digits, negative values
            // included. The value is fixed for the life of the instance.
            SetCnonce(num.ToString("x8"));
        }

        public string Transform(string method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            string s;
            // With no qop, the builder gets neither a count nor the client nonce.
            if (string.IsNullOrEmpty(GetQop()))
            {
                s = AuthHeaderBuilder.BuildDigest(GetCredential().UserName, GetCredential().Password, GetRealm(), GetNonce(), method, GetOpaque(), "");
            }
            else
            {
                string username = GetCredential().UserName;
                string b = GetCredential().Password;
                string realm = GetRealm();
                string nonce = GetNonce();
                // The count is raised before use, so the first header carries 1 and the second
                // carries 2.
                int num = nonceCount + 1;
                nonceCount = num;
                s = AuthHeaderBuilder.znlPhoCvHvp(username, b, realm, nonce, num, GetCnonce(), GetQop(), method, GetOpaque(), "");
            }
            return "Digest " + s;
        }
    }
}

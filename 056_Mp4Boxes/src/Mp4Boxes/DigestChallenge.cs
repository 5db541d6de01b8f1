/*
 * Immutable holder for the realm, nonce and qop parsed from a Digest challenge; qop may be an
 * empty string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Mp4Boxes
{
    public class DigestChallenge
    {
        private readonly string realm;
        private readonly string nonce;
        private readonly string qop;

        /// <summary>
        /// The parameter order is nonce, realm, qop, which differs from the field order.
        /// </summary>
        public DigestChallenge(string _nonce, string _realm, string _qop)
        {
            realm = _realm;
            nonce = _nonce;
            qop = _qop;
        }

        public string GetRealm()
        {
            return realm;
        }

        public string GetNonce()
        {
            return nonce;
        }

        public string GetQop()
        {
            return qop;
        }
    }
}

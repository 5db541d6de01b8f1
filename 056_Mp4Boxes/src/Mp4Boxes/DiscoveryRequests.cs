/*
 * Each discovery request configures DiscoveryRequestBase by calling Initialize with a client and a
 * verifier, then SetCredential with an optional credential.
 */
using System.Net;
using System.Text.RegularExpressions;

using Basic.Device.Discovery.Verificators.RegularExpression;

namespace Mp4Boxes
{
    public class CredentialedDiscoverer : DiscoveryRequestBase
    {
        public CredentialedDiscoverer(IDiscoveryClient client, IDeviceRecord verifier, NetworkCredential credential = null)
        {
            this.Initialize(client, verifier);
            this.SetCredential(credential);
        }

        public CredentialedDiscoverer(IDiscoveryClient client, NetworkCredential credential = null)
        {
            // AcceptingVerifier rates every response StrongCheckPossible, so this overload accepts
            // whatever the client finds.
            this.Initialize(client, new AcceptingVerifier());
            this.SetCredential(credential);
        }
    }

    public class RegexDiscoverer : DiscoveryRequestBase
    {
        public RegexDiscoverer(Regex regex = null, Regex additionalParametersRegex = null, NetworkCredential credential = null)
        {
            // This always discovers through UpnpFinder and verifies with a RegexLengthVerifier
            // that has no flags.
            this.Initialize(new UpnpFinder(),
                            new RegexLengthVerifier(regex, additionalParametersRegex, RegexVerificationFlags.None));
            this.SetCredential(credential);
        }
    }
}

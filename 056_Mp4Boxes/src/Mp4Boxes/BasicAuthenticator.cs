/*
 * Produces a Basic Authorization value from a stored credential. Transform ignores its method
 * argument and puts "Basic " before the AuthHeaderBuilder.BuildBasic output for the user name and
 * password.
 */
using System.Net;

namespace Mp4Boxes
{
    public class BasicAuthenticator : IStringTransformer
    {
        private readonly NetworkCredential credential;

        public BasicAuthenticator(NetworkCredential _credential)
        {
            credential = _credential;
        }

        public NetworkCredential GetCredential()
        {
            return credential;
        }

        public string Transform(string method)
        {
            return "Basic " + AuthHeaderBuilder.BuildBasic(credential.UserName, credential.Password);
        }
    }
}

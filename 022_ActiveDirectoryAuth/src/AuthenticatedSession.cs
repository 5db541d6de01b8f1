/*
 * Builds on ActiveDirectoryUserLookup, passing the given Gardalor.AuthInfo straight to its base
 * constructor.
 */
namespace ActiveDirectoryAuth
{
    internal sealed class AuthenticatedSession : ActiveDirectoryUserLookup
    {
        internal AuthenticatedSession(Gardalor.AuthInfo connectedTo) : base(connectedTo)
        {
        }
    }
}

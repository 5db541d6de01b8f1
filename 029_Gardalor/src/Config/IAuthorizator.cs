using System;

namespace Gardalor.Config
{
    /// <summary>
    /// Checks a caller's credentials against the users of the config, and their rights to channels.
    /// </summary>
    public interface IAuthorizator
    {
        /// <summary>The user the credentials sign in, or null when they are wrong.</summary>
        User TryGetAuthenticatedUser(AuthInfo authInfo);
        bool AuthenticateSuperUser(AuthInfo authInfo);
        bool CanConfigure(AuthInfo authInfo);
        bool CanConfigure(User user);
        bool IsGrantedRtForUser(User user, Guid channelId);
        bool IsGrantedRtForUser(AuthInfo authInfo, Guid channelId);
        bool IsGrantedArchiveForUser(User user, Guid channelId);
        bool IsGrantedArchiveForUser(AuthInfo authInfo, Guid channelId);
    }
}

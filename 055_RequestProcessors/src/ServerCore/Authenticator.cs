using System;
using System.Collections.Concurrent;
using System.Text;
using Gardalor;
using Gardalor.Config;

namespace ServerCore
{
    /// <summary>
    /// Reads Basic credentials, and keeps which user each signed-in HTTP session belongs to (the
    /// network layer registers a session when its user signs in and forgets it when it ends).
    /// </summary>
    public static class Authenticator
    {
        private static readonly ConcurrentDictionary<Guid, User> sessions = new ConcurrentDictionary<Guid, User>();

        /// <summary>
        /// The credentials of an "Authorization: Basic ..." value (the "Basic " prefix is optional); a
        /// malformed value gives null; a value without a password gives the default password.
        /// </summary>
        public static AuthInfo ParseBasicAuthorization(string header, string defaultPassword)
        {
            if (string.IsNullOrWhiteSpace(header))
                return null;
            var value = header.Trim();
            if (value.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                value = value.Substring(6).Trim();
            string text;
            try
            {
                text = Encoding.UTF8.GetString(Convert.FromBase64String(value));
            }
            catch (FormatException)
            {
                return null;
            }
            var colon = text.IndexOf(':');
            return colon < 0
                ? AuthInfo.CreateFromStrings(text, defaultPassword)
                : AuthInfo.CreateFromStrings(text.Substring(0, colon), text.Substring(colon + 1));
        }

        public static void RegisterSession(Guid sessionId, User user) => sessions[sessionId] = user;

        public static void ForgetSession(Guid sessionId) => sessions.TryRemove(sessionId, out _);

        /// <summary>The user of a signed-in session, or null.</summary>
        public static User TryGetAuthenticatedUser(Guid sessionId) => sessions.TryGetValue(sessionId, out var user) ? user : null;
    }

    /// <summary>Well-known server ids.</summary>
    public static class ServerIds
    {
        /// <summary>The default (built-in) video analytics server: a channel bound to it runs its analytics locally.</summary>
        public static readonly Guid DefaultVAServerId = Guid.Empty;
    }
}

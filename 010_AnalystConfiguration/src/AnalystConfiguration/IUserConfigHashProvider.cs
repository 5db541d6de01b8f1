/*
 * Builds one user's configuration hash from a user and a hash string, and has a separate
 * Initialize step.
 */
using Gardalor.Config;

using AccessRules;
using Gardalor.Config.ConfigHash;

namespace AnalystConfiguration
{
    internal interface IUserConfigHashProvider : IAccessRule
    {
        SingleUserConfigHash GetUserConfigHash(User user, string hashString);

        void Initialize();
    }
}

using Gardalor.Config;

using AccessRules;

namespace AnalystConfiguration
{
    internal interface IUserConfigHashProvider : IAccessRule
    {
        /// <summary>
        /// Gives one user's config hash, looked up by user and hash string.
        /// </summary>
        ConfigHash.SingleUserConfigHash GetUserConfigHash(User user, string hashString);

        void Initialize();
    }
}

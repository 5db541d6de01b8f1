using System;
using System.Linq;

namespace Gardalor.Config
{
    /// <summary>
    /// Signs callers in against the common config: a user by name and password hash (blocked users
    /// refused), the super user by the config's super-user name and password.
    /// </summary>
    public class ConfigAuthorizator : IAuthorizator
    {
        private readonly ICommonConfigReader _configReader;

        public ConfigAuthorizator(ICommonConfigReader configReader)
        {
            _configReader = configReader;
        }

        public virtual User TryGetAuthenticatedUser(AuthInfo authInfo)
        {
            var config = _configReader.GetCommonConfig();
            if (config == null || authInfo == null || string.IsNullOrEmpty(authInfo.UserName))
                return null;
            var user = config.Users.FirstOrDefault(u => string.Equals(u.Name, authInfo.UserName, StringComparison.OrdinalIgnoreCase));
            if (user == null || user.IsBlocked || !string.Equals(user.PassHash ?? string.Empty, authInfo.Password ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                return null;
            return user;
        }

        public bool AuthenticateSuperUser(AuthInfo authInfo)
        {
            var config = _configReader.GetCommonConfig();
            return config != null && authInfo != null && !string.IsNullOrEmpty(config.SuperUser)
                   && authInfo.UserName == config.SuperUser && authInfo.Password == config.SuperPass;
        }

        public bool CanConfigure(AuthInfo authInfo) => AuthenticateSuperUser(authInfo) || CanConfigure(TryGetAuthenticatedUser(authInfo));

        public bool CanConfigure(User user) => user?.Group != null && user.Group.CanConfigure;

        public bool IsGrantedRtForUser(User user, Guid channelId)
        {
            var bindings = _configReader.GetCommonConfig()?.TryGetBindings(channelId);
            return user != null && (bindings == null || !bindings.IsRealTimeForbidden(user.Group));
        }

        public bool IsGrantedRtForUser(AuthInfo authInfo, Guid channelId) => IsGrantedRtForUser(TryGetAuthenticatedUser(authInfo), channelId);

        public bool IsGrantedArchiveForUser(User user, Guid channelId)
        {
            var bindings = _configReader.GetCommonConfig()?.TryGetBindings(channelId);
            return user != null && (bindings == null || !bindings.IsArchiveForbidden(user.Group));
        }

        public bool IsGrantedArchiveForUser(AuthInfo authInfo, Guid channelId) => IsGrantedArchiveForUser(TryGetAuthenticatedUser(authInfo), channelId);
    }
}

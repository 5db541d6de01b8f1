/*
 * Answers permission questions for a user by reading the common config from the config provider
 * afresh on every call. A user passes when they match the super user account built from the
 * config's SuperUser and SuperPass, or when GetAuthorizedUser finds them and their group carries
 * the needed flag. IsAuthorized is the only check that logs denials and turns config read failures
 * into a plain refusal; the other checks let such failures reach the caller. CanConfigureServer
 * builds on IsAdmin and then narrows access by the channels bound to the given server.
 */
namespace AnalystConfiguration
{
    using System;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.ConfigProviding;
    using AppEnvironment;

    /// <summary>
    /// Checks user rights against the common config.
    /// </summary>
    internal class AuthorizationChecker
    {
        /// <summary>
        /// Provides the common config
        /// </summary>
        private readonly IConfigDataProvider configStorageReader;

        /// <summary>
        /// Kept as given; unlike the config provider it is not checked for null.
        /// </summary>
        private readonly AppSettings auditService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizationChecker"/> class.
        /// </summary>
        /// <param name="configStorageReader">Provides the common config</param>
        /// <param name="auditService">The Audit Service</param>
        public AuthorizationChecker(IConfigDataProvider configStorageReader, AppSettings auditService)
        {
            // Only the config provider is required, since every check reads the config through it.
            if (configStorageReader == null)
            {
                throw new ArgumentNullException(nameof(configStorageReader));
            }

            this.configStorageReader = configStorageReader;
            this.auditService = auditService;
        }

        /// <summary>
        /// Checks whether the user can log in.
        /// </summary>
        /// <param name="authInfo">User auth info</param>
        /// <param name="request">Name of the request</param>
        /// <returns>True if authorized</returns>
        public bool IsAuthorized(Gardalor.AuthInfo authInfo, string request)
        {
            if (authInfo == null)
            {
                throw new ArgumentNullException(nameof(authInfo));
            }

            Gardalor.Config.CommonConfig config;
            try
            {
                config = configStorageReader.GetCommonConfig();
            }
            catch (Gardalor.ConfigProviding.ConfigStorageCorruptedException)
            {
                // A corrupted storage is not treated as a denial and reaches the caller; any other
                // read failure is logged by the next catch and ends in false.
                throw;
            }
            catch (Exception ex)
            {
                StorageLoggers.LogError(ex, "Auth.It is impossible to authorize: it is impossible to get config.");
                return false;
            }

            // Either a configured user or the super user counts; CheckSuperUser here is the
            // config's own method, separate from the private IsSuperUser of this class.
            var isSuccess = config.GetAuthorizedUser(authInfo) != null || config.CheckSuperUser(authInfo);
            if (!isSuccess)
            {
                // Denials are logged with the request name and user name only; the password is not
                // part of the message.
                StorageLoggers.LogError(null, $"Authorisation Error.Request =. {request}, user: {authInfo.UserName}.");
            }

            return isSuccess;
        }

        /// <summary>
        /// Confirms whether the user has the configuring right.
        /// </summary>
        /// <param name="authInfo">User authinformation</param>
        /// <param name="request">Request</param>
        /// <returns>Whether the user has permission or not</returns>
        public bool CanConfigure(Gardalor.AuthInfo authInfo, string request)
        {
            var config = configStorageReader.GetCommonConfig();
            // The super user needs no group flag and is allowed before any user lookup.
            if (IsSuperUser(authInfo, config))
            {
                return true;
            }

            Gardalor.Config.User user = config.GetAuthorizedUser(authInfo);
            // A user unknown to the config gets false rather than an exception.
            if (user == null)
            {
                return false;
            }

            return user.Group.CanConfigure;
        }

        public bool CanConfigureVideowall(Gardalor.AuthInfo authInfo, string request)
        {
            if (authInfo == null)
            {
                throw new ArgumentNullException(nameof(authInfo));
            }

            var config = configStorageReader.GetCommonConfig();
            if (IsSuperUser(authInfo, config))
            {
                return true;
            }

            Gardalor.Config.User user = config.GetAuthorizedUser(authInfo);
            if (user == null)
            {
                return false;
            }

            return user.Group.CanConfigureVideowall;
        }

        public bool CanBrowseVideowall(Gardalor.AuthInfo authInfo, string request)
        {
            if (authInfo == null)
            {
                throw new ArgumentNullException(nameof(authInfo));
            }

            var config = configStorageReader.GetCommonConfig();
            if (IsSuperUser(authInfo, config))
            {
                return true;
            }

            Gardalor.Config.User user = config.GetAuthorizedUser(authInfo);
            if (user == null)
            {
                return false;
            }

            // Configuring a videowall implies browsing it, so either group flag is enough.
            return user.Group.CanBrowsingVideowall || user.Group.CanConfigureVideowall;
        }

        /// <summary>
        /// Determines whether the user is locked out of software
        /// </summary>
        /// <param name="authInfo">User auth info</param>
        /// <returns>True if user is blocked</returns>
        public bool IsUserBlocked2(Gardalor.AuthInfo authInfo)
        {
            if (authInfo == null)
            {
                throw new ArgumentNullException(nameof(authInfo));
            }

            // A new blocking service is built on each call around a holder of the config as read
            // now, so the answer follows the current config.
            var blockingService = new UserBlockingService(
                new Gardalor.Config.CommonConfigHolder(configStorageReader.GetCommonConfig()),
                new YlpCpC30jGW3GrFD3iyJ(),
                new MDXUE230CxxvLbFuxdbP());
            return blockingService.IsUserBlocked(authInfo);
        }

        /// <summary>
        /// Determines whether the user has administrator rights
        /// </summary>
        /// <param name="authInfo">User auth info</param>
        /// <returns>True if user is administrator</returns>
        public bool IsAdmin(Gardalor.AuthInfo authInfo)
        {
            var config = configStorageReader.GetCommonConfig();
            if (IsSuperUser(authInfo, config))
            {
                return true;
            }

            Gardalor.Config.User user = config.GetAuthorizedUser(authInfo);
            // An unknown user yields false; otherwise the group's IsAdmin flag decides.
            return user != null && user.Group.IsAdmin;
        }

        /// <summary>
        /// Is user the super user
        /// </summary>
        /// <param name="authInfo">auth info</param>
        /// <param name="config">config</param>
        /// <returns>true, if user is the super user</returns>
        private bool IsSuperUser(Gardalor.AuthInfo authInfo, Gardalor.Config.CommonConfig config)
        {
            // The super user credentials are rebuilt from the config strings on each call.
            var superUser = Gardalor.AuthInfo.CreateFromStrings(config.SuperUser, config.SuperPass);
            // User name and user type must match exactly, while the password is compared ordinally
            // ignoring case; for example, passwords "Abc" and "ABC" are treated as equal.
            return authInfo.UserName == superUser.UserName &&
                (authInfo.Password.Equals(superUser.Password, System.StringComparison.OrdinalIgnoreCase)) &&
                authInfo.UserType == superUser.UserType;
        }

        /// <summary>
        /// The user rights are enough to configure the specified physical server (multiserver configs).
        /// </summary>
        /// <param name="authInfo">The user authentication information.</param>
        /// <param name="serverId">Server id.</param>
        /// <returns>True if user has enough rights.</returns>
        public bool CanConfigureServer(Gardalor.AuthInfo authInfo, System.Guid serverId)
        {
            var config = configStorageReader.GetCommonConfig();
            // IsAdmin reads the config again and covers both the super user and admin groups, so
            // either may configure any server.
            if (IsAdmin(authInfo))
            {
                return true;
            }

            Gardalor.Config.User user = config.GetAuthorizedUser(authInfo);
            if (user == null)
            {
                return false;
            }

            // A server is denied if any channel bound to it in any of the four roles is forbidden
            // for the user's group; with no bound channels, any known user is allowed.
            foreach (var pair in config.ChannelsBindings)
            {
                if (pair.Value.ServerId == serverId ||
                           pair.Value.ReplicationServerId == serverId ||
                           pair.Value.ReservedServerId == serverId ||
                           pair.Value.VideoAnalyticsServerId == serverId)
                {
                    // if the channel is bound to the specified server, and the user is not allowed to configure this channel, then it is forbidden for him to configure the specified server
                    if (pair.Value.IsConfigureForbidden(user.Group))
                    {
                        return false;
                    }
                }
            }

            // Reached when no bound channel forbids the user's group.
            return true;
        }
    }
}

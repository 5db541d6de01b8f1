/*
 * Base for processors that act on one channel. It resolves the channel from the URL query through
 * ChannelResolver2 and checks that the channel exists and is enabled. It then checks the current
 * user's view or manage permission on it. The access checks read ChannelId, so they give
 * meaningful results only after ValidateChannel has resolved it; until then it is Guid.Empty. Most
 * failing checks call DenyAccessWithReason and return false, and Stop sets a volatile flag that
 * subclasses can poll.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.Config;
using ServerCore;

using ClientType = Logging.ClientType;
namespace RequestProcessors
{
    public abstract class ChannelProcessorBase : RequestProcessorBase
    {
        /// <summary>
        /// This context answers both permission checks below.
        /// </summary>
        private readonly RequestContext2 _requestContext;

        protected readonly IAuthorizator Authenticator;

        /// <summary>
        /// The resolver stores the selected channel id, and the ChannelId property and GetChannelId
        /// read and write it.
        /// </summary>
        protected readonly ChannelResolver2 _arcParams;
        /// <summary>
        /// Volatile, so a Stop call on another thread becomes visible to a loop that is reading the
        /// flag.
        /// </summary>
        protected volatile bool _stopExecution;

        /// <summary>
        /// Set by ValidateChannel, and stays null until that method succeeds.
        /// </summary>
        protected SecChannel ChannelConfig;

        protected virtual Guid GetChannelId()
        {
            return _arcParams.SelectedChannelId;
        }

        /// <summary>
        /// The same reader feeds the resolver and the FindChannelConfig lookup, so both see the
        /// same channel list.
        /// </summary>
        IChannelsConfigReader _config;

        /// <summary>
        /// When authorization is switched off, this returns a made-up "root" user whose group has
        /// the default permissions. Otherwise it returns whatever the authenticator gives for this
        /// request's AuthInfo.
        /// </summary>
        protected User GetCurrentUser()
        {
            if (AnalyticsFeatureSwitch.IsAuthorizationDisabled())
            {
                var group = new UserGroup();
                group.GrantDefaultPermissions();
                return new User { Name = "root", Group = group };
            }

            return Authenticator.TryGetAuthenticatedUser(AuthInfo);
        }

        public ChannelProcessorBase(
            RequestContext2 requestContext,
            IAuthorizator authorizator,
            IChannelsConfigReader config)
        {
            _requestContext = requestContext;
            Authenticator = authorizator;
            _config = config;
            _arcParams = new ChannelResolver2(config);
        }

        public Guid ChannelId
        {
            get { return _arcParams.SelectedChannelId; }
            set { _arcParams.SelectedChannelId = value; }
        }

        public void Stop()
        {
            _stopExecution = true;
        }

        protected bool CheckInputParameters()
        {
            // Only checks that a '?' appears in the raw URL. A URL ending in a bare '?' still
            // passes.
            if (GetRequest().GetRawUrl().IndexOf('?') == -1)
            {
                DenyAccessWithReason("Input parameters required");
                return false;
            }
            return true;
        }

        protected virtual bool ValidateChannel()
        {
            try
            {
                // An unmatched channel number or name does not throw; it leaves ChannelId
                // unchanged, and the config lookup below then has to reject it.
                _arcParams.ResolveChannel(GetUrlQuery());
            }
            catch (ParameterParseException e)
            {
                DenyAccessWithReason(e.Message);
                return false;
            }
            // The null-conditional means that both a missing config entry and an entry without
            // ChDef produce "Channel is not found".
            ChannelConfig = _config.FindChannelConfig(ChannelId)?.ChDef;
            if (ChannelConfig == null)
            {
                DenyAccessWithReason("Channel is not found");
                return false;
            }
            if (ChannelConfig.IsDisabled)
            {
                DenyAccessWithReason("Channel is disabled. Check your configuration");
                return false;
            }
            return true;
        }

        protected bool CheckViewAccess()
        {
            // Without a request or context description, this returns false without calling
            // DenyAccessWithReason, unlike the permission failure below.
            if (GetRequest() == null || GetRequest().GetContextDescription() == null)
            {
                return false;
            }

            var accessRights = CreateConnectionRequest();

            // The view check looks only at the user's group permission on this channel.
            if (!_requestContext.HasConcreteUserObjectPermission(GetCurrentUser().Group,
                ChannelId, accessRights))
            {
                DenyAccessWithReason("Access denied");
                return false;
            }

            return true;
        }

        protected bool CheckManageAccess()
        {
            if (GetRequest() == null || GetRequest().GetContextDescription() == null)
            {
                return false;
            }

            var accessRights = CreateConnectionRequest();

            // The manage check passes the whole user, so conditions beyond the group can also take
            // part.
            if (!_requestContext.CheckAllConditions(GetCurrentUser(), ChannelId,
                accessRights))
            {
                DenyAccessWithReason("Access denied");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Formats the value as text with the given formatter, then encodes that text as UTF-8
        /// bytes.
        /// </summary>
        protected static byte[] SerializeToUtf8Bytes(object value, ResponseFormatter formatter)
        {
            var serialized = formatter.Serialize(value);
            return System.Text.Encoding.UTF8.GetBytes(serialized);
        }

        private ClientConnectionRequest CreateConnectionRequest()
        {
            // Only the session id comes from the request; every other argument is zero or
            // Guid.Empty.
            return new ClientConnectionRequest(GetRequest().GetSessionId(), 0, Guid.Empty,
                ClientType.few, Guid.Empty);
        }
    }
}

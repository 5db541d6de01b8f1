using AppEnvironment;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using System;
using System.Reflection;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// The server's access checks for requests: each returns null when the request may run, else the
    /// exception to answer with (wrong credentials, or a right the user lacks). The obfuscated
    /// names are the same general check under the names some processors use.
    /// </summary>
    public class RequestContext2
    {
        private readonly IAuthorizator authorizator;
        private readonly IServersConfigReader serversConfigReader;

        public RequestContext2(IAuthorizator authorizator, IServersConfigReader serversConfigReader)
        {
            this.authorizator = authorizator;
            this.serversConfigReader = serversConfigReader;
        }

        /// <summary>The request's credentials must sign a user in.</summary>
        public Exception CheckAuthorization(ServerRequest request, ClientData clientData)
        {
            return authorizator.TryGetAuthenticatedUser(request?.AuthInfo) == null && !authorizator.AuthenticateSuperUser(request?.AuthInfo)
                ? new IncorrectLoginOrPasswordException()
                : null;
        }

        public Exception ValidateRequst(ServerRequest request, ClientData clientData) => CheckAuthorization(request, clientData);
        public Exception ValidatePluginRequest(ServerRequest request, ClientData clientData) => CheckAuthorization(request, clientData);

        /// <summary>
        /// A request for one channel (its ChannelId): the user must see the channel live, or its
        /// archive when the request reads the archive.
        /// </summary>
        public Exception ValidateChannelRequest(ServerRequest request, ClientData clientData)
        {
            var user = authorizator.TryGetAuthenticatedUser(request?.AuthInfo);
            var superUser = authorizator.AuthenticateSuperUser(request?.AuthInfo);
            if (user == null && !superUser)
                return new IncorrectLoginOrPasswordException();
            var channelId = ChannelIdOf(request);
            if (channelId == Guid.Empty || superUser)
                return null;
            bool granted = request.GetType().Name.IndexOf("Archive", StringComparison.OrdinalIgnoreCase) >= 0
                ? authorizator.IsGrantedArchiveForUser(user, channelId)
                : authorizator.IsGrantedRtForUser(user, channelId);
            return granted ? null : new ServerAccessDeniedException(request.GetType().Name);
        }

        /// <summary>A command to a channel: the user must see it live.</summary>
        public Exception ValidateChannelCommand(AuthInfo authInfo, object command, ClientData clientData)
        {
            var user = authorizator.TryGetAuthenticatedUser(authInfo);
            var superUser = authorizator.AuthenticateSuperUser(authInfo);
            if (user == null && !superUser)
                return new IncorrectLoginOrPasswordException();
            var channelId = ChannelIdOf(command);
            if (channelId != Guid.Empty && !superUser && !authorizator.IsGrantedRtForUser(user, channelId))
                return new ServerAccessDeniedException(command?.GetType().Name);
            return null;
        }

        public Exception ValidateCommand(AuthInfo authInfo, object command, ClientData clientData) => ValidateChannelCommand(authInfo, command, clientData);

        /// <summary>Sending sound to a camera needs the group's sound right.</summary>
        public bool CanSendSoundFrames(ServerRequest request, ClientData clientData)
        {
            var user = authorizator.TryGetAuthenticatedUser(request?.AuthInfo);
            return authorizator.AuthenticateSuperUser(request?.AuthInfo) || (user?.Group != null && user.Group.CanTransmitSound);
        }

        /// <summary>The group may view the channel (live).</summary>
        public bool HasConcreteUserObjectPermission(UserGroup group, Guid channelId, ClientConnectionRequest connection)
        {
            var bindings = serversConfigReader.GetConfig()?.ChannelBindings;
            return group != null && bindings != null && bindings.TryGetValue(channelId, out var channelBindings)
                   && !channelBindings.IsRealTimeForbidden(group);
        }

        /// <summary>The user may view and manage the channel.</summary>
        public bool CheckAllConditions(User user, Guid channelId, ClientConnectionRequest connection)
        {
            return user != null && authorizator.CanConfigure(user) && authorizator.IsGrantedRtForUser(user, channelId);
        }

        private static Guid ChannelIdOf(object request)
        {
            var property = request?.GetType().GetProperty("ChannelId", BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.PropertyType == typeof(Guid) ? (Guid)property.GetValue(request) : Guid.Empty;
        }
    }
}

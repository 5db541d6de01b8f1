using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// The /api resources of this part (ChannelRouteResolver, ConfigRouteResolver): the routers the modules register
    /// as db client products (RegisterDbClientProducts), tried in order. 045's /api processor hands it a path one of
    /// them takes; the handler answers as the signed-in user (UserAccessMapper; the config's super user may all).
    /// </summary>
    public class ClientApiRequestProcessor : RestHandlerBase
    {
        private readonly RestRouterRegistry registry;
        private readonly ISingleServerConfigReader configReader;
        private readonly IAuthorizator authorizator;

        public ClientApiRequestProcessor(RestRouterRegistry registry, ISingleServerConfigReader configReader, IAuthorizator authorizator)
        {
            this.registry = registry;
            this.configReader = configReader;
            this.authorizator = authorizator;
        }

        /// <summary>The routers of the running host's db client products, made by its services.</summary>
        public static RestRouterRegistry CreateRegistry(ServiceHosting.ServiceHost host)
        {
            var services = host?.GetServiceProvider();
            IEnumerable<Type> products = host?.GetDbClientProducts().GetProducts() ?? (IEnumerable<Type>)new Type[0];
            return new RestRouterRegistry(products.Where(t => services != null && typeof(IRestMessageUriRouter).IsAssignableFrom(t))
                .Select(t => (IRestMessageUriRouter)services.GetService(t)));
        }

        /// <summary>Whether a router takes the path (one that cannot answer now, e.g. without a config, takes none).</summary>
        public bool Takes(string path)
        {
            return registry.GetRouters().Any(router =>
            {
                try
                {
                    return router.TryResolveRoute(path, out RestHandlerBase handler);
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        public override void ProcessRequest()
        {
            object result;
            try
            {
                RestHandlerBase handler = ResolveResource(registry, Request.RawUrl.Split('?')[0]);
                handler.Attach(Request, Response, ClientData, User, AuthInfo);
                handler.UserAccess = User == null && authorizator != null && authorizator.AuthenticateSuperUser(AuthInfo)
                    ? new UserAccessInfo { UserName = AuthInfo.UserName, Rights = new UserRights { CanConfigure = true, CanEditAnalyticPlugins = true, ForbiddenAnalyticModules = new Guid[0] } }
                    : new UserAccessMapper().GetUserAccessRights(User, configReader.TryGetSingleServerConfig()?.Config);
                result = HandleHttpMethod(handler);
            }
            catch (Exception exception)
            {
                result = HandleException(exception);
            }
            WriteJsonResponse(result);
        }
    }
}

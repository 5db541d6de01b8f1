/*
 * Creates a new ArchiveSocketHandler for each HTTP request by resolving it from the Autofac
 * lifetime scope. The request's HttpContext goes in as a typed parameter, so Autofac fills the
 * handler constructor's HttpContext argument with it and takes every other argument from the
 * container.
 */
using Gardalor.RealTimeFrameProviding;
using Gardalor.ReusableStorages;
using Autofac;
using Microsoft.AspNetCore.Http;

namespace AgentCore
{
    public class RequestScopedResolver : IHttpAuthorizer
    {
        private readonly ILifetimeScope lifetimeScope;
        private readonly IAgentSessionFactory sessionFactory;

        public RequestScopedResolver(ILifetimeScope lifetimeScope, IAgentSessionFactory sessionFactory)
        {
            this.lifetimeScope = lifetimeScope;
            this.sessionFactory = sessionFactory;
        }

        public ArchiveSocketHandler Authorize(HttpContext context)
        {
            var parameters = new Autofac.Core.Parameter[] { new TypedParameter(typeof(HttpContext), context) };
            return lifetimeScope.Resolve<ArchiveSocketHandler>(parameters);
        }
    }
}

/*
 * Configures the agent's web host with WebSockets on a 60-second keep-alive, MVC controllers,
 * AutoMapper profiles from this assembly and two Autofac modules. Configure builds the request
 * pipeline and keeps the Autofac root scope in AutofacContainer.
 */
using System;
using System.Reflection;
using AgentCore;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using AutoMapper;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.WebSockets;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace ArchiveEpisodesAgent
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }
        public ILifetimeScope AutofacContainer { get; private set; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddWebSockets(cfg =>
            {
                cfg.KeepAliveInterval = TimeSpan.FromSeconds(60);
            });
            services.AddControllers();
            services.AddAutoMapper(typeof(Startup).Assembly);
        }

        /// <summary>
        /// Called by the Autofac provider factory set in Program. It runs after ConfigureServices,
        /// and each module adds its registrations to the container.
        /// </summary>
        public void ConfigureContainer(ContainerBuilder builder)
        {
            builder.RegisterModule(new CoreServicesModule());
            builder.RegisterModule(new AgentServicesModule());
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Must come before routing, so WebSocket upgrade requests are accepted before they
            // reach controller endpoints.
            app.UseWebSockets();
            app.UseRouting();
            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });

            AutofacContainer = app.ApplicationServices.GetAutofacRoot();
        }
    }
}

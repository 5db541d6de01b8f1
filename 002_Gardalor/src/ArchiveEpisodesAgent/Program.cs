/*
 * Entry point for the agent. It first publishes a timestamped log directory through an environment
 * variable. It then runs the service installer when any arguments are present, or else builds and
 * runs the web host. The host listens on the port from appsettings.json, uses Autofac for
 * dependency injection and Serilog for logging, and hooks into the Windows service manager or
 * systemd depending on the platform.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using System.Runtime.InteropServices;
using AgentCore;

namespace ArchiveEpisodesAgent
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            ConfigureLogFolder();

            // Any argument takes this path, even one the installer does not recognise, and then
            // the host is never started.
            if (args.Length > 0)
            {
                var argParser = new ServiceInstaller();
                argParser.Run(args);
                return;
            }

            CreateHostBuilder(args).Build().Run();
        }

        private static IHostBuilder CreateHostBuilder(string[] args)
        {
            IConfigurationBuilder builder = new ConfigurationBuilder()
               .AddJsonFile("appsettings.json", optional: false);

            IConfigurationRoot configuration = builder.Build();

            // int.Parse throws if HostingPort is missing or is not a whole number, so the host
            // cannot start without it.
            var port = int.Parse(configuration.GetSection("HostingPort").Value);

            var hostBuilder = Host.CreateDefaultBuilder(args)
                    .ConfigureWebHostDefaults(webBuilder =>
                    {
                         // ListenAnyIP binds the port on every IPv4 and IPv6 interface.
                         webBuilder.ConfigureKestrel(opt => { opt.ListenAnyIP(port);});
                    })
                    .ConfigureWebHostDefaults(webBuilder =>
                    {
                        webBuilder.UseStartup<Startup>();
                    })
                    .UseServiceProviderFactory(new Autofac.Extensions.DependencyInjection.AutofacServiceProviderFactory())
                    .UseSerilog((hostingContext, loggerConfig) => loggerConfig.ReadFrom.Configuration(hostingContext.Configuration));

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                hostBuilder.UseWindowsService();
            } else
            {
                hostBuilder.UseSystemd();
            }

            return hostBuilder;
        }

        /// <summary>
        /// Builds a per-run log folder path under &lt;base&gt;/Brirarel/Logs_PriroLor/&lt;start
        /// time&gt;, with the time formatted as yyyy-MM-dd#HH_mm_ss. It is published only through
        /// the LogsDir environment variable. The folder is not created here.
        /// </summary>
        private static void ConfigureLogFolder()
        {
            var logPrefix = "Logs_";
            var dirTimeFormat = "yyyy-MM-dd#HH_mm_ss";
            var dirTimeFormatParameter = "{0:" + dirTimeFormat + "}";

            // Off Windows the log tree sits beside the executable. On Windows it moves under the
            // shared application-data folder.
            var logDir = AppDomain.CurrentDomain.BaseDirectory;

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                logDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }

            var brirarelDirPath = Path.Combine(logDir, "Brirarel");
            var productDirPath = Path.Combine(brirarelDirPath, logPrefix + "PriroLor");
            // The time format uses # and underscores, so the folder name holds no colons, which
            // Windows path names reject.
            var currTimeDirPath = Path.Combine(productDirPath, String.Format(dirTimeFormatParameter, DateTime.Now));
            Environment.SetEnvironmentVariable("LogsDir", currTimeDirPath);
        }
    }
}

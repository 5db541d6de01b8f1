using System;
using System.Collections.Generic;
using System.Linq;
using AppServices;
using Gardalor;
using Gardalor.ClientServer.RemoteClientControl.Processors;

namespace Gardalor
{
    public static class CommandProcessorRegistratorExtensions
    {
        /// <summary>Registers the processor of a named command (see AppEnvironment.CommandProcessorNames).</summary>
        public static void RegisterCommandProcessor<T>(this IRequestProcessorRegistrator registrator, string name) where T : RemoteCommandProcessor
        {
            AppEnvironment.CommandProcessorNames.Add(name, typeof(T));
        }
    }
}

namespace AppEnvironment
{
    /// <summary>
    /// The named commands the modules register (getprofiles, settime, setgrid...): command name
    /// (case ignored) to its processor type.
    /// </summary>
    public static class CommandProcessorNames
    {
        private static readonly Dictionary<string, Type> Names = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        internal static void Add(string name, Type type)
        {
            lock (Names)
                Names[name] = type;
        }

        /// <summary>The processor type of the command, or null.</summary>
        public static Type Find(string name)
        {
            lock (Names)
                return Names.TryGetValue(name ?? string.Empty, out var type) ? type : null;
        }
    }

    /// <summary>
    /// Builds a new processor for each named command (they hold the request's arguments), its
    /// constructor arguments taken from the host's services. An unknown name throws ServiceResolveException.
    /// </summary>
    public class CommandProcessorLocator : IRequestProcessorLocator
    {
        private readonly ServiceProvider _provider;

        public CommandProcessorLocator(ServiceProvider provider)
        {
            _provider = provider;
        }

        public RemoteCommandProcessor GetCommandProcessor(string commandName)
        {
            var type = CommandProcessorNames.Find(commandName);
            if (type == null)
                throw new ServiceResolveException("No command processor is registered under the name " + commandName + ".");
            var constructor = type.GetConstructors(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length).First();
            return (RemoteCommandProcessor)constructor.Invoke(constructor.GetParameters().Select(p => _provider.GetService(p.ParameterType)).ToArray());
        }
    }
}

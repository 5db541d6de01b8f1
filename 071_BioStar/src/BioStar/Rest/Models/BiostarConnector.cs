/*
 * Registers the plugin with the host and keeps one process-wide logger that other classes reach
 * through the static GetLogger. Initialize replaces that logger with one made by the host's logger
 * factory and registers BiostarRawEvent as an event type. SetLogger lets code running outside the
 * host, such as the console test, install ConsoleLogger instead. Until one of the two runs,
 * GetLogger returns null. ConsoleLogger writes every message to standard output, and its
 * timestamped variants put the UTC time first.
 */
using System;
using System.Runtime.InteropServices;
using PluginSdk;
using PluginContracts;
using PluginBase = PluginContracts.IPluginDescriptor;
using PluginHostContainer = PluginContracts.IPluginRegistrar;

namespace BioStar.Rest.Models
{
    [Guid("92502E08-9E94-4C9A-9E39-01695AD4C7F8")]
    [KeyFreeResource("Plugins.Integration.Biostar2.PluginName")]
    public class BiostarPlugin : PluginBase
    {
        private readonly Guid _id = new Guid("B6F509CB-8B68-4CA0-88EC-C10A1A5C04FA");
        private readonly string _name = "Plugins.Integration.Biostar2.PluginName";
        private readonly string _manufacturer = string.Empty;

        /// <summary>
        /// Static, so it is shared by every instance and by classes that never hold the plugin
        /// object; whichever of Initialize or SetLogger ran last decides where messages go.
        /// </summary>
        private static ILogger _logger;

        public static ILogger GetLogger()
        {
            return _logger;
        }

        public static void SetLogger(ILogger logger)
        {
            _logger = logger;
        }

        public Guid Id { get { return _id; } }
        public string Name { get { return _name; } }
        public string Manufacturer { get { return _manufacturer; } }

        /// <summary>
        /// Callers of GetLogger dereference the result directly, so this or SetLogger must run
        /// before any of them logs.
        /// </summary>
        public void Initialize(PluginHostContainer hostContainer)
        {
            _logger = hostContainer.GetLoggerFactory().CreateLogger("Torvinix.Biostar2");
            hostContainer.RegisterEventType(typeof(Torvinix.Biostar2.BiostarRawEvent));
        }
    }

    internal class ConsoleLogger : ILogger
    {
        public void LogTimestamped(string message)
        {
            // The timestamp is UTC with its fields separated by dashes, and the message starts on
            // the next line.
            var timeStamp = DateTime.UtcNow.ToString(@"yyyy-MM-dd-hh-mm-ss");
            Console.WriteLine(timeStamp + "\r\n" + message);
        }

        public void LogPlain(string message)
        {
            Console.WriteLine(message);
        }

        public void LogExceptionTimestamped(Exception exception, string info)
        {
            var timeStamp = DateTime.UtcNow.ToString(@"yyyy-MM-dd-hh-mm-ss");
            Console.WriteLine($"{timeStamp} \r\nException: \r\n Info: {info}]\r\n {exception}");
        }

        public void LogText(string message)
        {
            Console.WriteLine(message);
        }

        public void LogExceptionDetails(Exception exception, string info)
        {
            Console.WriteLine($"Exception: \r\n Info: {info}]\r\n {exception}");
        }

        public void LogExceptionInfo(Exception exception, string info)
        {
            Console.WriteLine($"Exception: \r\n Info: {info}]\r\n {exception}");
        }

        public string LogPrefix()
        {
            return string.Empty;
        }
    }
}

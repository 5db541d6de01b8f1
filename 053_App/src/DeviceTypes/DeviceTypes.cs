using System;

namespace DeviceTypes
{
    /// <summary>
    /// Marker of the client services that find and reach the servers holding archives, configs and
    /// device data (053's server-facing services carry it).
    /// </summary>
    public interface IArchiveServerLocator
    {
    }

    /// <summary>Marks a type sent as a JSON data-transfer object.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class SerializableDtoAttribute : Attribute
    {
    }

    /// <summary>A named log of the client (the host's component log of that name).</summary>
    public class Logger : Abstractions.ComponentLogger
    {
        public Logger(string name) : base(name)
        {
        }

        /// <summary>Details (the host's logs have no lower level than information).</summary>
        public void Verbose(string message) => Info(message);

        public void Exception(Exception exception, string message) => Error(exception, message);
    }
}

namespace Gardalor.Util.ToStringCustomizing
{
}

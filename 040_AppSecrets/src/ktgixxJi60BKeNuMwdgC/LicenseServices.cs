using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.Config;

namespace ktgixxJi60BKeNuMwdgC
{
    /// <summary>
    /// Gives the licence parameters of this server.
    /// </summary>
    public interface ILicenseProvider
    {
        LicParams LicenseParams();
    }

    /// <summary>
    /// The protection key handles this process has open, by number (0 is never a handle).
    /// </summary>
    public class LicenseStore
    {
        private readonly Dictionary<uint, Guardant.Handle> _handles = new Dictionary<uint, Guardant.Handle>();
        private int _next;

        internal uint Add(Guardant.Handle handle)
        {
            lock (_handles)
            {
                var number = (uint)Interlocked.Increment(ref _next);
                _handles[number] = handle;
                return number;
            }
        }

        internal Guardant.Handle Get(uint number)
        {
            lock (_handles)
            {
                return _handles.TryGetValue(number, out var handle) ? handle : null;
            }
        }

        internal Guardant.Handle Remove(uint number)
        {
            lock (_handles)
            {
                if (!_handles.TryGetValue(number, out var handle))
                    return null;
                _handles.Remove(number);
                return handle;
            }
        }
    }

    /// <summary>
    /// Where each licence parameter stands among the values read from the key: the cell order.
    /// </summary>
    public class LicenseQuery
    {
        public enum Field
        {
            ProductEdition,
            MaxCameras,
            MaxClients,
            MaxSoundChannels,
            MaxPTZChannels,
            MaxPlateRecognChannels,
            MaxAutoMarshalChannels,
            MaxPeopleCntChannels,
            MaxReservedChannels,
            MaxClusterSM
        }

        public IReadOnlyList<Field> Fields { get; } = (Field[])Enum.GetValues(typeof(Field));
    }

    /// <summary>
    /// Reports the licensing errors to the server log, with their code.
    /// </summary>
    public class ErrorReporter
    {
        private static readonly ErrorReporter Default = new ErrorReporter();

        public static ErrorReporter Instance()
        {
            return Default;
        }

        public void Report(Exception exception, string code)
        {
            AppServices.Logger.LogException(exception, code);
        }
    }
}

namespace PluginContracts
{
    /// <summary>
    /// Marker of the services of the real-time analysis core.
    /// </summary>
    public interface IAnalysisService
    {
    }
}

/*
 * Registers the plugin's logging and event type with the host, holds fixed connection settings for
 * two database providers, and grows a batch size and retry delay after repeated failures.
 * AdaptiveBackoff is the only stateful part. Escalate and Reset change a failure count, batch size
 * and delay that GetBatchSize, GetDelay and IsBatchSizeChanged then read.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using InteractiveSearch.Common;
using Gardalor.RealTimeFrameProviding;
using Npgsql;

namespace CrossCameraGrouping
{
    [Guid("85E16CBC-E673-40D1-9D99-CA48784BBC74")]
    internal sealed class PluginDescriptor : PluginContracts.IPluginDescriptor
    {
        public Guid Id => new Guid("85E16CBC-E673-40D1-9D99-CA48784BBC74");
        public string Name => "InteractiveSearch.Common";
        public string Manufacturer => "Northwind Video Ltd";

        public void Initialize(PluginContracts.IPluginRegistrar context)
        {
            InteractiveSearchLogging.Initialize(context);
            context.RegisterEventType(typeof(MotionObjectEvent));
        }
    }

    /// <summary>
    /// Immutable connection settings. Instances come only from the two factories, which differ only
    /// in the provider string, and both timeouts are fixed at 60.
    /// </summary>
    public class DatabaseConnection
    {
        public static DatabaseConnection CreateModbConnection(string host, int port, string userName, string password) =>
            new DatabaseConnection("modb", host, port, userName, password);

        public static DatabaseConnection CreatePostgresConnection(string host, int port, string userName, string password) =>
            new DatabaseConnection("postgres", host, port, userName, password);

        public readonly int ConnectTimeout = 60;
        public readonly int CommandTimeout = 60;
        public readonly string Provider;
        public readonly string Host;
        public readonly int Port;
        public readonly string UserName;
        public readonly string Password;

        private DatabaseConnection(string provider, string host, int port, string userName, string password)
        {
            Host = host;
            Port = port;
            UserName = userName;
            Password = password;
            Provider = provider;
        }
    }

    internal class AdaptiveBackoff
    {
        private readonly TimeSpan _initialDelay = TimeSpan.FromHours(0.5);
        private readonly TimeSpan _maxDelay = TimeSpan.FromHours(8.1);
        private readonly int _initialBatchSize;
        private int _failureCount;
        private int _batchSize;
        private TimeSpan _delay;

        public AdaptiveBackoff(InteractiveSearchParams searchParams)
        {
            _batchSize = _initialBatchSize = GetInitialBatchSize(searchParams);
            _delay = _initialDelay;
        }

        /// <summary>
        /// Only every second call changes anything. It doubles the batch size while it is below
        /// 1024 and the delay while it is below the maximum, then restarts the count. From 128 the
        /// size goes to 256, 512 and 1024 and stops there. The delay goes 0.5, 1, 2, 4 and 8 h, and
        /// since 8 h is still under 8.1 h, one more escalation makes it 16 h.
        /// </summary>
        public void Escalate()
        {
            _failureCount++;
            if (_failureCount < 2)
                return;
            if (_batchSize < 1024) _batchSize *= 2;
            if (_delay < _maxDelay) _delay = TimeSpan.FromTicks(_delay.Ticks * 2);
            _failureCount = 0;
        }

        /// <summary>
        /// Restores the batch size and the failure count but leaves the delay at its escalated
        /// value.
        /// </summary>
        public void Reset()
        {
            _failureCount = 0;
            _batchSize = _initialBatchSize;
        }

        public int GetBatchSize()
        {
            return _batchSize;
        }

        public TimeSpan GetDelay()
        {
            return _delay;
        }

        public bool IsBatchSizeChanged(int batchSize)
        {
            return _batchSize != batchSize;
        }

        /// <summary>
        /// Without indexator parameters the requested object count is the starting batch size; with
        /// them it starts at 128.
        /// </summary>
        private static int GetInitialBatchSize(InteractiveSearchParams searchParams)
        {
            return searchParams.IndexatorParams == null ? searchParams.objectsNum : 128;
        }
    }
}

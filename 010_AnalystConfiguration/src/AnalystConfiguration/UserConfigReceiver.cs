/*
 * Serves per-user configs through a bounded request queue drained by a small pool of worker
 * threads. A caller's request is queued, a worker builds the config for that user from a stored
 * serialized form of the common config, and the caller waits on the request's signal for up to 2
 * or 4 minutes. The stored form is made by clearing secondary channel settings, calling
 * PrepareForHash and serializing. The constructor prepares it in the background, FindAuthConfig
 * prepares it on demand while it is missing, and LoadAuthCertificate replaces it from incoming
 * bytes. Each request deserializes its own copy before ConverttoSingleUserconfig trims it to the
 * user, and Dispose only stops the workers.
 */
namespace AnalystConfiguration
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Threading;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.Config.ConfigHash;
    using Gardalor.ConfigProviding;
    using Gardalor.Util;
    using Gardalor.Util.TaskUtility;
    using AppEnvironment;
    using Serializer = System.Runtime.Serialization.Formatters.Binary.BinaryFormatter;

    /// <summary>
    /// Provides the relevant config of the server for users, processing the requests in background threads.
    /// </summary>
    internal class UserConfigReceiver : IAuthConfigClient, IDisposable
    {
        /// <summary>
        /// How many requests may wait in the queue at the same time
        /// </summary>
        private const int ConcurrentConfigReceiversMaximum = 500;

        private readonly IAppServiceHost serverProvidingService;

        private readonly IVideowallConfigStore configService;

        /// <summary>
        /// Shared between callers that enqueue and worker threads that dequeue.
        /// </summary>
        private readonly ConcurrentQueue<ConfigLoadTask> multiServerClientsInfo;

        /// <summary>
        /// Number of worker threads, between 1 and 4.
        /// </summary>
        private readonly int maxParallelThreadsCount;

        /// <summary>
        /// How long a client can wait for a response
        /// </summary>
        private readonly int clientTimeoutMilliseconds;

        /// <summary>
        /// The serialized prepared config
        /// </summary>
        private byte[] lastHashFromPrimaryServer;

        /// <summary>
        /// Volatile so that worker threads see the flag set by Dispose on their next loop check.
        /// </summary>
        private volatile bool isBeingDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserConfigReceiver"/> class.
        /// </summary>
        /// <param name="serverDiProvider">The server's DI services</param>
        /// <param name="configProvider">The config provider.</param>
        public UserConfigReceiver(IAppServiceHost serverDiProvider, IVideowallConfigStore configProvider)
        {
            this.multiServerClientsInfo = new ConcurrentQueue<ConfigLoadTask>();
            this.serverProvidingService = serverDiProvider;
            this.configService = configProvider;
            Gardalor.Config.CommonConfig config = null;
            try
            {
                config = this.configService.GetConfig();
            }
            catch
            {
                // Any read failure falls back to the normal timeout rather than failing
                // construction.
                config = null;
            }

            // 120000 ms, doubled to 240000 ms when the config asks for increased update intervals.
            this.clientTimeoutMilliseconds = (config?.NeedUseIncreasedUpdateIntervals ?? false) ? 120000 * 2 : 120000;

            // When receiving a client it is not just processor count is used as otherwise the server can "hang"
            this.maxParallelThreadsCount = Math.Min(System.Environment.ProcessorCount / 2, 4);
            // Halving rounds down, so fewer than two processors give 0; for example, 1 processor
            // gives 1 thread, 6 give 3 and 16 give 4.
            if (this.maxParallelThreadsCount == 0)
            {
                this.maxParallelThreadsCount = 1;
            }

            // Workers start before the prepared config is stored; a request served first finds the
            // stored form missing, and FindAuthConfig then prepares it itself.
            this.RunBackgroundThreads();
            TaskLauncher.RunLongRunningTaskAsync(
                () =>
            {
                // The local variable is reused; this fresh copy, not the one read above, becomes
                // the stored form.
                config = this.configService.GetCommonConfigCopy();
                this.StorePreparedConfig(config);
            },
            "Exception during task execution");
        }

        /// <summary>
        /// Queues a request for the user configuration and waits for the result.
        /// </summary>
        /// <param name="authInfo">Authentication information of the user.</param>
        /// <param name="originHash">The hash of the primary server config.</param>
        /// <param name="needsUrgent">Is request urgent or not</param>
        /// <returns>The configuration for the user.</returns>
        public Gardalor.Config.CommonConfig GetAuthConfig(AuthInfo authInfo, string originHash, bool needsUrgent)
        {
            try
            {
                var message = new ConfigLoadTask(authInfo, originHash);
                try
                {
                    // For non-urgent requests a full queue throws here, and the catch below turns
                    // that into null.
                    this.AddMessageOrThrow(message, needsUrgent);
                    // The return value of WaitOne is not checked, so after a timeout the result is
                    // read from the request just as after a signal.
                    message.LoadedSignal().WaitOne(this.clientTimeoutMilliseconds);
                }
                catch (GardalorException)
                {
                    return null;
                }

                if (message.Config() == null)
                {
                    // A worker stores its error and sets the signal, so the caller rethrows that
                    // error instead of returning null.
                    if (message.error != null)
                    {
                        throw message.error;
                    }

                    return null;
                }

                return message.Config();
            }
            catch (AggregateException aggregateException)
            {
                // Only the first inner exception is rethrown; any others are dropped.
                throw aggregateException.InnerExceptions[0];
            }
        }

        /// <summary>
        /// Receives client config. 
        /// </summary>
        /// <param name="authInfo">The user authentication information.</param>
        /// <param name="originHash">The hash of the primary server config.</param>
        /// <returns>The configuration for the user.</returns>
        public Gardalor.Config.CommonConfig FindAuthConfig(AuthInfo authInfo, string originHash)
        {
            var serverId = this.serverProvidingService.ConfigReader().TryGetServerId();
            Gardalor.Config.CommonConfig config;

            // With no stored form yet, the live config copy is prepared, stored and also used for
            // this request.
            if (this.lastHashFromPrimaryServer == null)
            {
                config = this.configService.GetCommonConfigCopy();
                this.StorePreparedConfig(config);
            }
            else
            {
                // Otherwise a new object is deserialized from the stored bytes, so the conversion
                // below changes only this request's copy.
                config = this.GetConfigCopy();
            }

            // Trims the copy to what this user should get, using the origin hash and this server's
            // id.
            CommonConfigExtensions.ConverttoSingleUserconfig(config, authInfo, originHash, serverId);

            return config;
        }

        /// <summary>
        /// Loads the config from the given bytes and stores its prepared serialized form.
        /// </summary>
        /// <param name="hashBytes">Serialized config.</param>
        public void LoadAuthCertificate(byte[] hashBytes)
        {
            // Compares array references, not contents, so only the very instance already stored is
            // skipped.
            if (hashBytes == this.lastHashFromPrimaryServer)
            {
                return;
            }

            // The incoming bytes go through the same steps as StorePreparedConfig before they
            // replace the stored form.
            Gardalor.Config.CommonConfig config = global::AppEnvironment.ConfigSerializer.Deserialize(hashBytes);
            this.PrepareSecChannels(config);
            config = config.PrepareForHash();
            this.lastHashFromPrimaryServer = global::ConfigSerializer.BinarySerializer.SerializeForHash(config);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only stops the worker loops; each one exits after its current pass and sleep.
            this.isBeingDisposed = true;
        }

        /// <summary>
        /// Adds a task to the queue for execution or throws an exception if the queue is full and the request is not urgent.
        /// </summary>
        /// <param name="clientInfo">Information about the client</param>
        /// <param name="needsUrgent">Is request urgent or not</param>
        private void AddMessageOrThrow(ConfigLoadTask clientInfo, bool needsUrgent)
        {
            // Urgent requests bypass the limit; for example, with 500 requests waiting, an urgent
            // one is still queued while a normal one is refused.
            if (this.multiServerClientsInfo.Count < ConcurrentConfigReceiversMaximum || needsUrgent)
            {
                this.multiServerClientsInfo.Enqueue(clientInfo);
                return;
            }

            throw new GardalorException("too many clients config receivers at the same time");
        }

        /// <summary>
        /// Runs the necessary amount of threads
        /// </summary>
        private void RunBackgroundThreads()
        {
            for (int i = 0; i < this.maxParallelThreadsCount; i++)
            {
                // Threads are named with numbers starting at 1.
                ThreadWrapper.Run(this.ProcessClientsInfo, $"MultiServerBackuper_getClientsInfo_{i + 1}", ThreadUtils.ThreadMaxStackSize);
            }
        }

        /// <summary>
        /// Clears the secondary channel settings that are not needed in the prepared config.
        /// </summary>
        /// <param name="config">Config to process</param>
        private void PrepareSecChannels(Gardalor.Config.CommonConfig config)
        {
            // Mutates the given config in place; both callers then serialize the prepared result.
            foreach (var secChannel in config.ChannelsConfig.SecChannels)
            {
                secChannel.SheduledTasksList = null;
                secChannel.EventProcessorsSettings = null;
                secChannel.EventHandlers = null;
                secChannel.ArchiveSheduleWeekIntervals = null;
                secChannel.ExternalDeviceInformation = null;
                secChannel.OnvifSettings = null;
                secChannel.PanoramicMode = null;
                secChannel.WasherParameters = null;
                secChannel.ArchiveThinningSettings = null;
                secChannel.PerspectiveSettings = null;
                secChannel.SoundDetectorSettings = null;
            }
        }

        /// <summary>
        /// Processes client requests in the background.
        /// </summary>
        /// <param name="args">Thread arguments</param>
        private void ProcessClientsInfo(ThreadArgs args)
        {
            // Each thread polls until it is cancelled or Dispose sets the flag.
            while (args.IsNotCanceled && !this.isBeingDisposed)
            {
                ConfigLoadTask current = null;
                try
                {
                    this.multiServerClientsInfo.TryDequeue(out current);
                    if (current == null)
                    {
                        // continue still runs the finally block, so an empty queue is polled every
                        // 100 ms.
                        continue;
                    }

                    // Requests older than the client timeout are dropped without a signal; for
                    // example, with 120000 ms, a request queued 130 s ago is skipped because its
                    // caller has stopped waiting.
                    if ((DateTime.UtcNow - current.CreatedUtc()).TotalMilliseconds > this.clientTimeoutMilliseconds)
                    {
                        // means that the client timeout has been exceeded and there is no point in continuing the request
                        continue;
                    }

                    try
                    {
                        // The request's Name() value is passed as the origin hash.
                        var input = this.FindAuthConfig(current.AuthInfo(), current.Name());
                        if (input != null)
                        {
                            current.SetConfig(input);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Stores the error and wakes the caller early, then rethrows so that the
                        // outer catch logs it.
                        current.error = ex;
                        current.LoadedSignal().Set();
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    // current is null if dequeuing failed, so the user name is read with a null
                    // check.
                    ErrorLog.LogException(ex, $"Error when receiving a single-user configuration for a user: {current?.AuthInfo().UserName}");
                }
                finally
                {
                    // The pause follows every pass, empty or not, so each thread handles at most
                    // about 10 requests per second; for example, 4 threads handle about 40.
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Deserializes the stored config into object.
        /// </summary>
        /// <returns>Common сonfig object.</returns>
        private Gardalor.Config.CommonConfig GetConfigCopy()
        {
            Gardalor.Config.CommonConfig copy;
            var serializer = new Serializer();
            using (var s = new MemoryStream())
            {
                // Expects the stored bytes to exist; FindAuthConfig calls this only when they are
                // not null.
                s.Write(this.lastHashFromPrimaryServer, 0, this.lastHashFromPrimaryServer.Length);
                s.Position = 0;
                // The bytes are read back with BinaryFormatter into a new object on every call.
                copy = (Gardalor.Config.CommonConfig)serializer.Deserialize(s);
            }

            return copy;
        }

        /// <summary>
        /// Prepares the config and stores its serialized form.
        /// </summary>
        /// <param name="config">CommonConfig.</param>
        private void StorePreparedConfig(Gardalor.Config.CommonConfig config)
        {
            // Clears secondary channel settings on the passed config itself before PrepareForHash.
            this.PrepareSecChannels(config);
            config = config.PrepareForHash();
            // Assigning a new array replaces the stored form as a whole for later readers.
            this.lastHashFromPrimaryServer = global::ConfigSerializer.BinarySerializer.SerializeForHash(config);
        }
    }
}

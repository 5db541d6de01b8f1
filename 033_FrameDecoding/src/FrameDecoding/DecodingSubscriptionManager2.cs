/*
 * Manages subscriptions with a decoding server through short-lived command clients over shared
 * memory. TryAddSubscribers sends one attach command per subscriber and opens a DecodedFrameReader
 * for the buffers each response names. It also keeps a single RawFrameWriter, which it replaces
 * whenever a response reports a different writer id. TryDeleteSubscribers sends detach commands.
 * All instances share a static client id and one static keep-alive loop: the first instance
 * created starts it, disposing the last one cancels it, and SyncRoot guards the count. Both public
 * operations log any failure and return false instead of throwing.
 */
using Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.CommandExecuting;
using Gardalor.Util;
using BufferContracts;
using Contracts;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FrameDecoding
{
    class DecodingSubscriptionManager2 : IDisposable
    {
        /// <summary>
        /// Static, so every instance in the process gives the server the same client id in attach,
        /// detach and heartbeat commands.
        /// </summary>
        private static readonly Guid ClientId = System.Guid.NewGuid();

        /// <summary>
        /// Guards instanceCount and the creation and cancellation of keepAliveCancellation across
        /// instances.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private readonly Logger logger;

        private bool disposed;

        /// <summary>
        /// Writer handed to every ReaderBatch from TryAddSubscribers. It is replaced or closed as
        /// attach responses report writer ids, and closed on Dispose.
        /// </summary>
        private RawFrameWriter frameWriter;

        /// <summary>
        /// Id of the open frameWriter, or Guid.Empty when none is open. Each attach response is
        /// compared with it to decide whether the writer must change.
        /// </summary>
        private Guid frameWriterId = Guid.Empty;

        /// <summary>
        /// Shared by all instances. It is created when instanceCount goes from 0 to 1 and cancelled
        /// when the count returns to 0.
        /// </summary>
        private static CancellationTokenSource keepAliveCancellation;

        private static int instanceCount;

        public DecodingSubscriptionManager2(Logger connectionLogger)
        {
            if (connectionLogger == null)
            {
                throw new ArgumentNullException("connectionLogger");
            }
            this.logger = connectionLogger;
            // The post-increment tests the old count, so only the instance that moves it from 0 to
            // 1 starts the loop. The loop then logs through that instance's logger for as long as
            // it runs.
            lock (SyncRoot)
            {
                if (DecodingSubscriptionManager2.instanceCount++ == 0)
                {
                    keepAliveCancellation = new CancellationTokenSource();
                    // The returned task is not awaited. The loop catches and logs its own errors.
                    Task.Run(new Func<Task>(this.RunKeepAliveAsync));
                }
            }
        }

        /// <summary>
        /// On success returns true with a batch that maps each subscriber to its reader, plus the
        /// current writer. On failure returns false with readerBatch null, after closing every
        /// reader opened so far.
        /// </summary>
        public bool TryAddSubscribers(System.Collections.Generic.IEnumerable<SubscriptionParameters> subscribersToAdd, out ReaderBatch readerBatch)
        {
            readerBatch = null;

            try
            {
                // A fresh command client is made for each call and disposed when the call ends.
                using (var commandExecutor = DecodingSubscriptionManager2.CreateCommandClient())
                {
                    var result = new System.Collections.Generic.Dictionary<DecoderSubscriber, DecodedFrameReader>();

                    try
                    {
                        foreach (var subscriber in subscribersToAdd)
                        {
                            AttachSubscriberResponse attachResult;
                            Guid writerId;

                            {
                                this.logger.LogInfo(
                                    string.Format("Adding a subscriber with identifier {0} ", subscriber.GetSubscriber().Identifier) +
                                    string.Format("on the channel with the identifier {0}", subscriber.GetChannelId()));

                                var cmdAttach = new AttachSubscriberCommand(
                                    System.Guid.NewGuid(), DecodingSubscriptionManager2.ClientId, subscriber);

                                attachResult = (AttachSubscriberResponse)commandExecutor.Execute(cmdAttach);

                                writerId = attachResult.GetWriterId();

                                // An empty writer id closes and forgets any open writer. The batch
                                // then carries a null writer unless a later subscriber reports
                                // one.
                                if (writerId == Guid.Empty)
                                {
                                    if (frameWriter != null)
                                    {
                                        frameWriter.Close();
                                        frameWriter = null;
                                        frameWriterId = Guid.Empty;
                                    }
                                }
                                else if (frameWriterId != writerId)
                                {
                                    // An id equal to the current one keeps the existing writer.
                                    // For example, responses A, A, B open A once, then close A and
                                    // open B, and the batch carries B.
                                    this.frameWriter?.Close();

                                    this.frameWriter = DecodingSubscriptionManager2.CreateFrameWriter(writerId);
                                    this.frameWriterId = writerId;
                                }

                                // The reader's pool size comes from the subscriber's own decoding
                                // parameters. The buffer id and size come from the server's
                                // response.
                                var poolSize = subscriber.GetSubscriber().DecodingParameters.PostDecodingParameters.DecodingBuffersCount;

                                var decodedFrameReader = DecodingSubscriptionManager2.CreateFrameReader(
                                    attachResult.GetBuffersId(), attachResult.GetBufferSize(), poolSize);

                                // Dictionary.Add throws on a key already present, and that goes
                                // through the cleanup below like any other failure.
                                result.Add(subscriber.GetSubscriber(), decodedFrameReader);
                            }
                        }
                    }
                    catch
                    {
                        // Readers opened before the failure are closed, so a failed call leaves
                        // none of them open. frameWriter keeps whatever the earlier responses set.
                        foreach (var reader in result.Values)
                        {
                            reader.CloseReader();
                        }
                        throw;
                    }

                    // The batch gets the writer as it stands after the last subscriber.
                    readerBatch = new ReaderBatch(result, this.frameWriter);
                    return true;
                }
            }
            catch (CommandExecutorException exc) when (!ExceptionHelper.MatchType(exc, typeof(OperationCanceledException)))
            {
                // When MatchType matches OperationCanceledException, this clause is skipped and
                // the general handler below logs the error instead. Both paths return false.
                this.logger.LogError(exc, "Error adding a subscriber");
                return false;
            }
            catch (Exception exc)
            {
                this.logger.LogError(exc, "Unforeseen error when adding a subscriber");
                return false;
            }
        }

        public bool TryDeleteSubscribers(System.Collections.Generic.IEnumerable<SubscriptionParameters> subscribersToDelete)
        {
            try
            {
                using (var commandExecutor = DecodingSubscriptionManager2.CreateCommandClient())
                {
                    // Starts true and turns false if any response names a different subscriber id.
                    // Later subscribers are still detached.
                    var result = true;

                    foreach (var subscriber in subscribersToDelete)
                    {
                        this.logger.LogInfo(
                            string.Format("Deleting subscriber with identifier {0} ", subscriber.GetSubscriber().Identifier) +
                            string.Format("From channel with identifier {0}", subscriber.GetChannelId()));

                        var cmdDetachSubscriber = new DetachSubscriberCommand(System.Guid.NewGuid(), DecodingSubscriptionManager2.ClientId, subscriber.GetDecoderId(), subscriber.GetChannelId(), subscriber.GetSubscriber().Identifier);

                        var res = (DetachSubscriberResponse)commandExecutor.Execute(cmdDetachSubscriber);

                        if (res.GetSubscriberId() != subscriber.GetSubscriber().Identifier)
                        {
                            result = false;
                        }
                    }

                    return result;
                }
            }
            catch (CommandExecutorException exc) when (!ExceptionHelper.MatchType(exc, typeof(OperationCanceledException)))
            {
                this.logger.LogError(exc, "Error deleting subscribers");
                return false;
            }
            catch (Exception exc)
            {
                this.logger.LogError(exc, "Unforeseen error when deleting subscribers");
                return false;
            }
        }

        public void Dispose()
        {
            // Repeated calls return here, so each instance decrements the shared count only once.
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;
            this.frameWriter?.Close();
            lock (SyncRoot)
            {
                // The last live instance cancels the shared loop. A later constructor call creates
                // a new source and starts a new loop.
                if (--DecodingSubscriptionManager2.instanceCount == 0)
                {
                    keepAliveCancellation.Cancel();
                }
            }
        }

        /// <summary>
        /// Sends a heartbeat with the shared ClientId after each random wait until the token is
        /// cancelled. Each wait is drawn by RandomHelper between half of MediumTimeout and all of
        /// it. For example, a 10000 ms timeout gives waits between 5000 and 10000 ms.
        /// </summary>
        private async Task KeepAliveLoopAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var delays = (int)ChannelDefaults.MediumTimeout.TotalMilliseconds;
                    await Task.Delay(TimeSpan.FromMilliseconds(RandomHelper.GetRandomNumber(delays / 2, delays)), cancellationToken).ConfigureAwait(false);

                    // The blocking Execute runs on a long-running task that the loop awaits.
                    await System.Threading.Tasks.Task.Factory.StartNew(() => 
                    {
                        using (var commandExecutor = DecodingSubscriptionManager2.CreateCommandClient())
                        {
                            commandExecutor.Execute(
                                new HeartbeatCommand(
                                    System.Guid.NewGuid(),
                                    DecodingSubscriptionManager2.ClientId));
                        }
                    }, TaskCreationOptions.LongRunning);
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                    // Cancellation during the delay ends the loop. Command and other errors are
                    // logged, and the loop carries on.
                    break;
                }
                catch (CommandExecutorException exc)
                {
                    this.logger.LogError(exc, "Error sending Keep-Alive Messages to the decoding server");
                }
                catch (Exception exc)
                {
                    this.logger.LogError(exc, "Unforeseen error when sending Keep-Alive Messages to the decoding server");
                }
            }
        }

        private Task RunKeepAliveAsync()
        {
            // Reads the static source at call time. The constructor assigned it just before
            // Task.Run.
            return this.KeepAliveLoopAsync(keepAliveCancellation.Token);
        }

        private static ISharedMemoryFactory CreateSharedMemoryFactory()
        {
            ISharedMemoryFactory result;
            // Picks SharedMemoryFactory when the named app mutex is found running, otherwise
            // SharedMemoryBuffersFactory. Every writer, reader and command client gets its own
            // factory, so this check repeats each time.
            if (AppMutexChecker.IsAppRunning("DecodingServerAppMutex"))
            {
                result = new SharedMemoryFactory();
            }
            else
            {
                result = new SharedMemoryBuffersFactory();
            }
            return result;
        }

        private static RawFrameWriter CreateFrameWriter(Guid writerId)
        {
            ISharedMemoryFactory factory = DecodingSubscriptionManager2.CreateSharedMemoryFactory();
            return new RawFrameWriter(writerId, 262144, 5, ChannelDefaults.ShortTimeout, factory);
        }

        private static DecodedFrameReader CreateFrameReader(Guid buffersId, int bufferSize, int poolSize)
        {
            ISharedMemoryFactory factory = DecodingSubscriptionManager2.CreateSharedMemoryFactory();
            return new DecodedFrameReader(buffersId, bufferSize, poolSize, factory);
        }

        private static SharedMemoryCommandClient CreateCommandClient()
        {
            ISharedMemoryFactory factory = DecodingSubscriptionManager2.CreateSharedMemoryFactory();
            return new SharedMemoryCommandClient(ChannelDefaults.ReaderId, ChannelDefaults.CommandTimeout, factory);
        }
    }
}

/*
 * Runs a background thread that takes one command at a time from a shared-memory channel, passes
 * it to the request handler and writes back the response, until cancelled. Dispose only requests
 * cancellation and returns. A separate task waits for the loop to signal that it stopped, and only
 * then closes the channel, so the reader and writer are not disposed while a command is in
 * progress.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Util;

namespace FrameDecoding
{
    internal sealed class CommandListener : IDisposable
    {
        private readonly IStreamRequestHandler commandHandler;

        private readonly SharedMemoryCommandChannel commandChannel;

        private readonly FrameGeometry.IErrorsLogger errorsLogger;

        /// <summary>
        /// Checked by the loop condition and also passed into each ProcessNextCommand call.
        /// </summary>
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        /// <summary>
        /// Set by the loop's finally block on every exit path; CloseWhenStoppedAsync waits on it.
        /// </summary>
        private readonly ManualResetEvent listenerStopped = new ManualResetEvent(initialState: false);

        public CommandListener(IStreamRequestHandler commandHandler, ISharedMemoryFactory sharedMemoryBuffersFactory, FrameGeometry.IErrorsLogger errorsLogger)
        {
            if (commandHandler == null)
            {
                throw new ArgumentNullException("commandHandler");
            }
            if (sharedMemoryBuffersFactory == null)
            {
                throw new ArgumentNullException("sharedMemoryBuffersFactory");
            }
            if (errorsLogger == null)
            {
                throw new ArgumentNullException("errorsLogger");
            }
            // If opening the channel fails, the constructor throws before any thread exists.
            commandChannel = new SharedMemoryCommandChannel(ChannelDefaults.ReaderId, ChannelDefaults.CommandTimeout, sharedMemoryBuffersFactory);
            this.commandHandler = commandHandler;
            this.errorsLogger = errorsLogger;
            // The thread starts last, after every field it reads is assigned; as a background
            // thread it does not keep the process alive.
            new Thread(ListenLoop)
            {
                IsBackground = true,
                Name = "SharedMemoryCommandsListener",
                Priority = ThreadPriority.BelowNormal
            }.Start();
        }

        public void Dispose()
        {
            try
            {
                cancellation.Cancel();
                // Not awaited, so Dispose returns before the channel is closed.
                Task.Run(() => CloseWhenStoppedAsync());
            }
            catch (Exception exception)
            {
                errorsLogger.LogError(exception, "CommandSlistener-> Dispose Error");
            }
        }

        private async Task CloseWhenStoppedAsync()
        {
            try
            {
                // If the wait throws, Close is skipped and the exception is only logged.
                await listenerStopped.WaitOneAsync(120000, CancellationToken.None);
                commandChannel.Close();
            }
            catch (Exception exception)
            {
                SupportServices.ErrorLog.WriteException(exception, "ShLis->DisAsync");
            }
        }

        private void ListenLoop()
        {
            try
            {
                while (!cancellation.IsCancellationRequested)
                {
                    try
                    {
                        // A TimeoutException is not logged and the loop simply polls again; other
                        // errors are logged and the loop continues.
                        commandChannel.ProcessNextCommand(commandHandler, cancellation.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation raised inside the read ends the loop.
                        break;
                    }
                    catch (Exception exception)
                    {
                        if (!(exception is TimeoutException))
                        {
                            errorsLogger.LogError(exception, "An unexpected error occurred when reading commands");
                        }
                    }
                }
            }
            catch (Exception exception2)
            {
                SupportServices.ErrorLog.WriteException(exception2, "Shlisten: Unforeseen Error");
            }
            finally
            {
                listenerStopped.Set();
            }
        }
    }
}

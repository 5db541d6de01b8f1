/*
 * Fetches archive fragments for a time range on a background task and reports them through a
 * callback. It also stores archive sub-stream parameters. The first GetFragments request runs on a
 * long-running task, and each later request is attached to that same task as a continuation. Each
 * request has its own CancellationTokenSource, which is returned to the caller, and a cancelled
 * request reports an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.IpDevices.Storage.Archive;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    public class FragmentProvider : ArchiveReadContext.FragmentProviderBase
    {
        private ArchiveSubStreamParameters subStreamParameters;
        private readonly StreamingChannel channel;
        /// <summary>
        /// Assigned only on the first call; every later request continues from this same task.
        /// </summary>
        private Task fragmentsTask;
        private readonly List<CancellationTokenSource> cancellationSources = new List<CancellationTokenSource>();

        public FragmentProvider(StreamingChannel channel)
        {
            this.channel = channel;
        }

        public CancellationTokenSource GetFragments(DateTime startTime, DateTime endTime, ArchiveReadContext.FragmentsReadyHandler onFragmentsReady)
        {
            if (channel.ChannelExtension == null)
            {
                throw new NullReferenceException("There is no archive controller, it is impossible to get fragments");
            }
            var cancelTokenSource = new CancellationTokenSource();

            void FetchFragments()
            {
                try
                {
                    // Retries immediately after each failure until a fetch succeeds or
                    // cancellation is requested. A success reports the result and returns, which
                    // skips the empty-list report below.
                    while (!cancelTokenSource.IsCancellationRequested)
                    {
                        try
                        {
                            var fragments =
                                channel.ChannelExtension.GetFragments(startTime, endTime);
                            onFragmentsReady(startTime, endTime, fragments);
                            return;
                        }
                        catch (Exception ex2)
                        {
                            LogHelper.LogError(ex2, "Error receiving or processing fragments");
                        }
                    }

                    // Reached only after cancellation, so the callback still runs once, with an
                    // empty list.
                    onFragmentsReady(startTime, endTime, new List<ArchiveFragment>(0));
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex, "Error processing fragments");
                }
                finally
                {
                    // Runs on every exit path, so a finished or cancelled request is no longer
                    // tracked.
                    lock (cancellationSources)
                    {
                        cancellationSources.Remove(cancelTokenSource);
                    }
                }
            }

            Action workAction = FetchFragments;

            if (fragmentsTask == null)
            {
                fragmentsTask = new Task(workAction, TaskCreationOptions.LongRunning);
                cancellationSources.Add(cancelTokenSource);
                fragmentsTask.Start();
                return cancelTokenSource;
            }

            var waitResult = false;
            lock (cancellationSources)
            {
                // When four or more sources are tracked, all of them are cancelled and the list is
                // emptied. The caller then blocks for up to 15000 ms while the first task
                // finishes.
                if (cancellationSources.Count > 3)
                {
                    waitResult = true;
                    foreach (var source in cancellationSources)
                    {
                        source.Cancel();
                    }

                    cancellationSources.Clear();
                }
            }

            if (waitResult && !fragmentsTask.Wait(15000))
            {
                throw new TimeoutException("Failed to wait for the completion of previous tasks for fragments");
            }
            // Continuations on the same task all start once it completes; they are not chained to
            // one another. If the token is cancelled before this continuation starts, the
            // continuation is cancelled and neither branch runs.
            fragmentsTask.ContinueWith(task =>
            {
                if (cancelTokenSource.IsCancellationRequested)
                {
                    onFragmentsReady(startTime, endTime, new List<ArchiveFragment>(0));
                    return;
                }
                workAction();
            }, cancelTokenSource.Token);
            return cancelTokenSource;
        }

        public void SetSubStreamParameters(DateTime startTime, DvrSearchMode searchMode, bool? isForward, double speed)
        {
            subStreamParameters = new ArchiveSubStreamParameters(startTime, searchMode, isForward, speed);
        }

        public ArchiveSubStreamParameters GetSubStreamParameters()
        {
            // Without stored parameters, it returns the current UTC time, Nearest search, forward
            // direction and speed 1.
            return subStreamParameters ?? new ArchiveSubStreamParameters(DateTime.UtcNow, DvrSearchMode.Nearest, true, 1d);
        }
    }
}

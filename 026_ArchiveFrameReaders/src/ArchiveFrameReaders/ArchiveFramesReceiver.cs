/*
 * Drives one archive read session on a worker thread. An ArchiveFrameReader2 is handed a local
 * data queue, and Run drains it, pairing each raw video or sound frame with the FrameLink that
 * follows it and holding the pairs in per-kind lists. A ServerTransferDataSplitter in the stream
 * marks a batch boundary: the buffered frames of that kind go to the output queue as one
 * ArchiveStatusMessage, and the lists are emptied. Timeouts, broken frame/link pairs, unrecognised
 * items and exceptions post a status message carrying no frame. Once the try block is entered, the
 * output queue is marked finished on every exit.
 */
namespace ArchiveFrameReaders
{
    using Gardalor;
    using Gardalor.Archiving;
    using Gardalor.ClientServer;
    using Gardalor.NewArchive;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using CommonTools.DataQueue;

    public class ArchiveFramesReceiver : ReceiverBase
    {
        private readonly ArchiveSource _archiveSource;
        /// <summary>
        /// Video frames read since the last video splitter. _videoLinks holds the FrameLink that
        /// arrived right after each one, so the two lists grow in step.
        /// </summary>
        private List<RawFrameWrapper> _videoFrameWrappers;
        private List<FrameLink> _videoLinks;
        /// <summary>
        /// Sound counterparts of the video lists, flushed by a sound splitter.
        /// </summary>
        private List<RawFrameWrapper> _soundFrameWrappers;
        private List<FrameLink> _soundLinks;
        private readonly ArchiveChannelType _archiveChannelType;

        public ArchiveFramesReceiver(ArchiveFramesReceiverParams chanParams, ArchiveJobContext outQueue, 
            int bufferMaxCapacity, ArchiveSource archiveSource, 
            ArchiveChannelType archiveChannelType) :
            base(chanParams, outQueue, bufferMaxCapacity)
        {
            _archiveSource = archiveSource;
            _archiveChannelType = archiveChannelType;
        }

        /// <summary>
        /// Three-valued results steer the loop: null retries the iteration, false ends it, and true
        /// carries on. A parameter of any other type returns before the try, so in that case the
        /// output queue is not marked finished.
        /// </summary>
        protected override void Run(ThreadArgs args)
        {
            var channelParams = args.Parameter as ArchiveFramesReceiverParams;
            if (channelParams == null) return;

            try
            {
                // Frames, links and splitters all arrive here as plain objects, so each dequeued
                // item is type-tested below.
                var dataQueue = new DataQueue<object>(2048, false, false);
                var archiveTypes = GetArchiveType(_archiveChannelType);
                using (var archiveFramesLoader = new ArchiveFrameReader2(_archiveSource, channelParams, 
                    dataQueue, BufferMaxCapacity, archiveTypes))
                {
                    archiveFramesLoader.Start();

                    // The batch lists are recreated here, so each Run starts with empty batches.
                    InitFields();

                    while (args.IsNotCanceled && !IsStopper)
                    {
                        object tempObj = null;
                        bool? res = TryDequeueFromDataQueue(channelParams, dataQueue, 120000,
                            ref tempObj);
                        if (res.HasValue)
                        {
                            if (!res.Value)
                            {
                                break;
                            }

                            // A raw frame must be followed by its FrameLink, and the helpers below
                            // consume that link at once. A wrapper that is neither video nor sound
                            // is skipped without being buffered.
                            var temp = tempObj as RawFrameWrapper;
                            if (temp != null)
                            {
                                if (temp.IsVideoFrame())
                                {
                                    res = TryDequeueFromDataQueueOnNotNullRawFrame(channelParams, dataQueue, 120000,
                                        ref tempObj);
                                    if (!res.HasValue) continue;

                                    if (!res.Value)
                                    {
                                        break;
                                    }
                                }
                                else if (temp.IsSoundFrame())
                                {
                                    res = TryDequeueFromDataQueueOnNunNullRawSoundFrame(channelParams, dataQueue,
                                        120000, ref tempObj);
                                    if (!res.HasValue) continue;

                                    if (!res.Value)
                                    {
                                        break;
                                    }
                                }

                                continue;
                            }

                            // A splitter flushes the pending batch of its kind. A splitter whose
                            // IsVideoData is null is ignored.
                            if (tempObj is ServerTransferDataSplitter splitter)
                            {
                                if (IsStopper)
                                {
                                    break;
                                }

                                if (splitter.IsVideoData == true)
                                {
                                    // Returns false on end of data, or after the first batch is
                                    // sent when OneVideoFrameOnly is set; either one stops the
                                    // loop.
                                    res = TryEnqueueResultNewFrameIntoOutQueueVideoFrames(splitter, channelParams);
                                    if (!res.HasValue)
                                        continue;
                                    if (!res.Value)
                                        break;
                                }
                                else if (splitter.IsVideoData == false)
                                {
                                    res = TryEnqueueResultNewFrameIntoOutQueueSoundFrames(splitter, channelParams);
                                    if (!res.HasValue)
                                        continue;
                                    if (!res.Value)
                                        break;
                                }

                                continue;
                            }

                            // Any other item is unexpected, so an empty status is reported and the
                            // session stops.
                            this.chanOutQueue.EnqueueResult(new ArchiveStatusMessage(channelParams.SessionId, FrameTypes.Frame, null, null, null));
                            return;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorReporter.HandleException(ex, "sdffsdfпрkkgfgdf,dfggf");
                // The same frameless status as the other failure paths is sent, so the consumer
                // learns the read has ended.
                chanOutQueue.EnqueueResult(new ArchiveStatusMessage(channelParams.SessionId, FrameTypes.Frame, null, null, null));
            }
            finally
            {
                // Runs after the reader has been disposed, for every exit from the try, including
                // breaks and returns.
                chanOutQueue.SetFinished(true);
            }
        }

        /// <summary>
        /// Schedule, motion, sound and export recordings are all kept in the main archive, and
        /// unknown channel types fall back to it too.
        /// </summary>
        private static ArchiveTypes GetArchiveType(ArchiveChannelType archiveChannelType)
        {
            var archType = ArchiveTypes.Main;

            if (archiveChannelType == ArchiveChannelType.Schedule)
                archType = ArchiveTypes.Main;
            else if (archiveChannelType == ArchiveChannelType.Motion)
                archType = ArchiveTypes.Main;
            else if (archiveChannelType == ArchiveChannelType.Sound)
                archType = ArchiveTypes.Main;
            else if (archiveChannelType == ArchiveChannelType.Export)
                archType = ArchiveTypes.Main;

            return archType;
        }

        private void InitFields()
        {
            _videoFrameWrappers = new List<RawFrameWrapper>();
            _videoLinks = new List<FrameLink>();
            _soundFrameWrappers = new List<RawFrameWrapper>();
            _soundLinks = new List<FrameLink>();
        }

        /// <summary>
        /// Waits for the output queue to accept data before reading. If WaitOne fails, the method
        /// sleeps WAIT_STATE and returns null so the caller retries without reading. A null dequeue
        /// is treated as end of stream: a frameless status is posted and false is returned.
        /// </summary>
        private bool? TryDequeueFromDataQueue(ArchiveFramesReceiverParams chanParams, DataQueue<object> dataQueue,
            int timeOut, ref object dataObject)
        {
            if (!chanOutQueue.WaitOne())
            {
                Thread.Sleep(WAIT_STATE);
                return null;
            }

            dataObject = dataQueue.Dequeue(timeOut);
            if (dataObject == null)
            {
                chanOutQueue.EnqueueResult(new ArchiveStatusMessage(chanParams.SessionId, FrameTypes.Frame, null, null, null));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Buffers the current video wrapper, then reads the next item, which must be its
        /// FrameLink. Any other item, including a timeout null, posts a frameless status and
        /// returns false. A pending stop returns false without posting anything.
        /// </summary>
        private bool? TryDequeueFromDataQueueOnNotNullRawFrame(ArchiveFramesReceiverParams chanParams,
            DataQueue<object> dataQueue, int timeOut, ref object dataObject)
        {
            if (IsStopper)
            {
                return false;
            }
            _videoFrameWrappers.Add(dataObject as RawFrameWrapper);
            dataObject = dataQueue.Dequeue(timeOut);
            if (dataObject is FrameLink link)
            {
                _videoLinks.Add(link);
            }
            else
            {
                chanOutQueue.EnqueueResult(new ArchiveStatusMessage(chanParams.SessionId, FrameTypes.Frame, null, null, null));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pairing rule as the video helper, but it fills the sound lists.
        /// </summary>
        private bool? TryDequeueFromDataQueueOnNunNullRawSoundFrame(ArchiveFramesReceiverParams chanParams,
            DataQueue<object> dataQueue, int timeOut, ref object dataObject)
        {
            if (IsStopper)
            {
                return false;
            }
            _soundFrameWrappers.Add(dataObject as RawFrameWrapper);
            dataObject = dataQueue.Dequeue(timeOut);
            if (dataObject is FrameLink link)
            {
                _soundLinks.Add(link);
            }
            else
            {
                chanOutQueue.EnqueueResult(new ArchiveStatusMessage(chanParams.SessionId, FrameTypes.Frame, null, null, null));
                return false;
            }
            return true;
        }

        /// <summary>
        /// End of data posts a status whose last argument is true and stops reading. Otherwise the
        /// whole batch goes out as one FrameRef tagged with the last buffered link. For example,
        /// wrappers W1..W3 with links L1..L3 produce one message holding W1..W3 and L3.
        /// </summary>
        private bool? TryEnqueueResultNewFrameIntoOutQueueVideoFrames(ServerTransferDataSplitter serverData, 
            ArchiveFramesReceiverParams chanParams)
        {
            if (serverData.IsEndOfData == true)
            {
                chanOutQueue.EnqueueResult(new ArchiveStatusMessage(chanParams.SessionId, FrameTypes.Frame, null, null, true));
                return false;
            }

            bool frameInQueueAdded = false;
            if (_videoFrameWrappers.Any())
            {
                using (var res = new ArchiveStatusMessage(chanParams.SessionId, FrameTypes.Frame,
                          new FrameRef(_videoFrameWrappers.ToArray(), chanParams.ChannelId), _videoLinks.Last(), null))
                {
                    chanOutQueue.EnqueueResult(res);
                    frameInQueueAdded = true;
                }
            }

            // Cleared even when nothing was sent, so each video splitter starts a fresh video
            // batch.
            DelRawFramesWrappersConsumers();

            if (frameInQueueAdded && chanParams.OneVideoFrameOnly)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the video path, end of data here is ignored and reading continues; a splitter
        /// with no buffered sound frames sends nothing.
        /// </summary>
        private bool? TryEnqueueResultNewFrameIntoOutQueueSoundFrames(ServerTransferDataSplitter serverData,
            ArchiveFramesReceiverParams chanParams)
        {
            // When end of data arrives, buffered sound stays in the lists and goes out with the
            // next non-final sound splitter.
            if (serverData.IsEndOfData != true && _soundFrameWrappers.Any())
            {
                using (var res = new ArchiveStatusMessage(chanParams.SessionId, FrameTypes.Sound,
                          new FrameRef(_soundFrameWrappers.ToArray(), chanParams.ChannelId),
                          _soundLinks.Last(), null))
                {
                    chanOutQueue.EnqueueResult(res);
                }
                DelRawSoundFramesWrappersConsumers();
            }

            return true;
        }

        private void DelRawFramesWrappersConsumers()
        {
            // Consumers are released while the list still holds the wrappers; clearing first would
            // leave nothing to release.
            RawFramesExtensions.DelConsumersForIEnumerable(_videoFrameWrappers);
            _videoFrameWrappers.Clear();
            _videoLinks.Clear();
        }

        private void DelRawSoundFramesWrappersConsumers()
        {
            RawFramesExtensions.DelConsumersForIEnumerable(_soundFrameWrappers);
            _soundFrameWrappers.Clear();
            _soundLinks.Clear();
        }

    }

}

/*
 * Queues media frames for HTTP delivery and thins them on demand for the channel of the most
 * recently enqueued frame. _TryEnqueue records that frame before delegating, so _Shrink judges by
 * the latest arrival. Shrinking copies Items into a list and drops surplus audio for that channel.
 * It also cuts runs of JPEG frames bounded by that channel's key frames, using FindKeyFrameIndex
 * and DeleteIndependentFrames. The queue is replaced only when something was removed.
 */
namespace Gardalor.ClientServer.RawProcessors.Queues
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
    using RequestProcessors;
    using Gardalor;

	/// <summary>
	/// Очередь фреймов для HTTP(Rtp over Http) отдачи. 
	/// Очередь имеет переменную длину и позволяет проигрывать архив с любой скоростью.
	/// </summary>
	class AsyncRawHttpDataWorkerResultQueue : AsyncDataQueue<MediaFrame>
	{
	    /// <summary>
	    /// Set by _TryEnqueue; _Shrink dereferences it, so at least one enqueue must come before
	    /// any shrink.
	    /// </summary>
	    private MediaFrame _lastEnqueuedData;

	    /// <summary>
		/// Создает и инициализирует объект.
		/// </summary>
		public AsyncRawHttpDataWorkerResultQueue(int maxItemsSize, bool needFullDecode = false, bool isVisualizatorQueue = false)
			: base(maxItemsSize, needFullDecode, isVisualizatorQueue)
		{
		}
		
		protected override bool _TryEnqueue(MediaFrame data)
		{
			_lastEnqueuedData = data;
			return base._TryEnqueue(data);
		}

	    protected override bool _Shrink()
	    {
	        if (!_lastEnqueuedData.IsMedia()) return base._Shrink();

            // Media trimming happens only right after a key frame arrives; otherwise nothing is
            // removed and false is returned.
            if (!_lastEnqueuedData.IsKeyFrame())
                return false;

            Guid lastEnqueuedFrameQueryId = this._lastEnqueuedData.ChannelId;
            bool removedItems = false;
            var frames = new List<MediaFrame>(Items);

	        // A true flag means that kind of frame needs no trimming, and the loop ends once both
	        // flags are true.
	        bool needFindVideo = frames.Count(f => f.ChannelId == lastEnqueuedFrameQueryId && f.IsAudio()) <= MaxItemsSize;
	        bool needFindJpeg = frames.Count(f => f.ChannelId == lastEnqueuedFrameQueryId && f.IsJpeg()) <= MaxItemsSize;
	        var maxHalfLen = MaxItemsSize/2;
	        var step = 0;
            while (step < frames.Count && !(needFindJpeg && needFindVideo))
            {
                var step2 = frames.ElementAt(step);

                if (step2 == null || step2.ChannelId != lastEnqueuedFrameQueryId)
                {
                    ++step;
                    continue;
                }

                // Cuts JPEG frames from here up to the channel's next key frame. A key frame at
                // this position is itself removed only if a later one exists, so the last key
                // frame stays.
                if (step2.IsJpeg() && !needFindJpeg)
	            {
                    var videoIndex = frames.FindKeyFrameIndex(step, lastEnqueuedFrameQueryId);
                    if (videoIndex == -1)
                        needFindJpeg = true;
                    else
                    {
                        if (videoIndex == step)
                        {
                          var nextVideoIndex = frames.FindKeyFrameIndex(step + 1, lastEnqueuedFrameQueryId);
                          if (nextVideoIndex != -1)
                          { 
                            frames.RemoveAt(step);
                            removedItems = true;
                            // RemoveAt shifted later items left by one, so the index is lowered to
                            // keep pointing at that next key frame.
                            --nextVideoIndex;
                            DeleteIndependentFrames(step, nextVideoIndex, lastEnqueuedFrameQueryId, frames);
                          }
                          else
                              needFindJpeg = true;
                        }
                        else
                            removedItems |= DeleteIndependentFrames(step, videoIndex, lastEnqueuedFrameQueryId, frames);
                  }
	            }
	            else if (step2.IsAudio() && !needFindVideo && step2.ChannelId == lastEnqueuedFrameQueryId)
	            {
	                frames.RemoveAt(step);
	                removedItems = true;
	            }
	            else
	                ++step;

                // Once trimming starts, audio shrinks to half of MaxItemsSize: with MaxItemsSize
                // 10 and 14 audio frames, the nine earliest are removed, leaving 5.
                if (frames.Count(f => f.ChannelId == lastEnqueuedFrameQueryId && f.IsAudio()) <= maxHalfLen)
                    needFindVideo = true;

                if (frames.Count(f => f.ChannelId == lastEnqueuedFrameQueryId && f.IsJpeg()) <= MaxItemsSize)
                    needFindJpeg = true;
            }
            
            
            if (removedItems)
                Items = new Queue<MediaFrame>(frames);
            return removedItems;
        }

        /// <summary>
        /// Removes null entries and the channel's non-audio frames before the end index, keeping
        /// audio and other channels. The end index drops with each removal so it stays on the key
        /// frame.
        /// </summary>
        private bool DeleteIndependentFrames(int from, int independentVideoFrameIndex, Guid queryId, List<MediaFrame> framesList)
        {
            bool removedItems = false;
            var step = from;
            while (step < independentVideoFrameIndex)
            {
                var item = framesList.ElementAt(step);
                if (item != null)
                {
                    if (item.IsAudio() || item.ChannelId != queryId)
                    {
                        ++step;
                        continue;
                    }
                }

                framesList.RemoveAt(step);
                removedItems = true;
                --independentVideoFrameIndex;
            }

            return removedItems;
        }
    }
}

/*
 * Streams archived video and audio frames for one channel into a shared queue on a background
 * thread, starting at the time in the video link. Start launches ReadThread, which picks the new
 * or old archive and may repeat a forward read with the new archive once the old one ends. Each
 * pass either pulls key frames straight from the old archive's index, when index skipping applies,
 * or initializes a video reader and an audio reader and merges their frames by timestamp. Every
 * frame is queued as the frame, its frame link, and a splitter marker. Stop sets a flag that every
 * loop checks, and clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using m7PtxAxH3O98Jrwsbct;
using CommonTools.DataQueue;

namespace ArchiveFrameReaders
{
	public class ArchiveFrameReader2 : IDisposable
	{
		/// <summary>
		/// Stays true until ReadThread exits, even after an error, so callers can poll it to learn
		/// when reading is over.
		/// </summary>
		public volatile bool IsRunning = true;

		private readonly ArchiveSource source;

		private readonly ArchiveTypes archiveType;

		private readonly ArchiveFramesReceiverParams receiverParams;

		private readonly DataQueue<object> resultQueue;

		private readonly int bufferSize;

		private volatile bool stopRequested;

		/// <summary>
		/// Video frame links fetched from the index, with indexPosition as the next one to read;
		/// only the key-frame path uses them.
		/// </summary>
		private List<FrameLink> indexLinks;

		private int indexPosition;

		public ArchiveFrameReader2(ArchiveSource source, ArchiveFramesReceiverParams receiverParams, DataQueue<object> resultQueue, int bufferSize, ArchiveTypes archiveType = ArchiveTypes.Main)
		{
			if (receiverParams == null)
			{
				throw new ArgumentNullException("receiverParams");
			}
			if (receiverParams.VideoLink == null)
			{
				throw new ArgumentException("receiverParams.VideoLink == null");
			}
			if (resultQueue == null)
			{
				throw new ArgumentNullException("resultQueue");
			}
			this.source = source;
			this.archiveType = archiveType;
			this.receiverParams = receiverParams;
			this.resultQueue = resultQueue;
			this.bufferSize = bufferSize;
		}

		/// <summary>
		/// Dispose and the finalizer only request a stop and clear the queue; they do not wait for
		/// the read thread to end.
		/// </summary>
		~ArchiveFrameReader2()
		{
			Dispose();
		}

		public void Dispose()
		{
			Stop();
		}

		public void Start()
		{
			ThreadWrapper.Run(ReadThread, $"ArchiveReadFramesSyncManager. sessionId={receiverParams.SessionId}, groupId={receiverParams.GroupId}, channelId={receiverParams.ChannelId}, searchTimeUtc={receiverParams.VideoLink.Timestmp:o}");
		}

		public void Stop()
		{
			stopRequested = true;
			// Drops frames already queued; the read loops may still enqueue a little until they
			// next check stopRequested.
			resultQueue.Clear();
		}

		private void ReadThread(ThreadArgs args)
		{
			try
			{
				// The new archive is used when the old one is disabled, the type is not Main, a
				// fallback accessor exists, or the accessor reports new-archive data at the search
				// time.
				bool useNewArchive = receiverParams.DisableOldArchive || archiveType != ArchiveTypes.Main || source.HasFallbackAccessor() || source.Accessor().HasNewArchiveData(receiverParams.ChannelId, receiverParams.VideoLink.Timestmp);
				while (args.IsNotCanceled)
				{
					ReadArchive(useNewArchive);
					if (stopRequested)
					{
						break;
					}
					// Only a forward read over the old archive gets a second pass, switched to the
					// new archive; new-archive and backward reads end after one pass.
					if (useNewArchive || !receiverParams.IsForward)
					{
						break;
					}
					useNewArchive = true;
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Report(ex, "dfsdwegerfidfgkfgkdfdfl");
			}
			finally
			{
				IsRunning = false;
			}
		}

		private void ReadArchive(bool useNewArchive)
		{
			try
			{
				using IArchiveReader videoReader = ArchiveReaderFactory.CreateReader(source, FrameTypes.Video, receiverParams.ChannelId, receiverParams.VideoLink, useNewArchive, archiveType, receiverParams.SearchType);
				using IArchiveReader audioReader = ArchiveReaderFactory.CreateReader(source, FrameTypes.Audio, receiverParams.ChannelId, receiverParams.SoundLink, useNewArchive, archiveType, receiverParams.SearchType);
				// Index skipping applies when the setting is on and either only I-frames from the
				// database are forced, or frames may be skipped at a speed above the threshold.
				bool flag = ArchiveSettings.UseIndexSkipping && (receiverParams.ForceOnlyIfromDb || (receiverParams.CanSkipFrames && receiverParams.Speed > PlaybackSpeeds.SkipFramesThreshold));
				if (!useNewArchive && flag)
				{
					// Links are fetched 256 at a time; a single-frame request takes 1, or 2 for
					// AfterTime/BeforeTime, because the key-frame path drops the first frame in
					// that case.
					int num = 256;
					if (receiverParams.OneVideoFrameOnly)
					{
						num = ((receiverParams.SearchType == SearchTypes.AfterTime || receiverParams.SearchType == SearchTypes.BeforeTime) ? 2 : 1);
					}
					ReadKeyFramesFromIndex(source.Accessor(), num);
				}
				else
				{
					InitializeReaders(source, videoReader, audioReader);
					ReadMergedFrames(source, videoReader, audioReader);
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Report(ex, "dwegerfidfgkfgkdfdfl");
			}
		}

		/// <summary>
		/// Reads one raw frame per index link, in play direction, and queues it. flag records
		/// whether a reload is still worth trying: once a reload leaves fewer than 70% or 80% of
		/// count unread, reloading pauses until the list is used up.
		/// </summary>
		private void ReadKeyFramesFromIndex(ArchiveAccessor accessor, int count = 256)
		{
			indexLinks = accessor.GetIndex().GetFrameLinks(receiverParams.ChannelId, receiverParams.VideoLink.Timestmp, receiverParams.IsForward, count, FrameTypes.Video);
			bool flag = true;
			bool flag2 = receiverParams.SearchType == SearchTypes.AfterTime || receiverParams.SearchType == SearchTypes.BeforeTime;
			if (indexLinks == null || indexLinks.Count <= 0)
			{
				return;
			}
			while (!stopRequested)
			{
				// Backpressure: with over 512 queued items or at least four times bufferSize video
				// frames, the pause is used to top up links if fewer than 70% of count remain
				// (under 179.2 for count 256); otherwise it sleeps 10 ms and checks again.
				if (!receiverParams.OneVideoFrameOnly && (resultQueue.Count > 512 || resultQueue.PositiveConditionCount(delegate(object obj)
				{
					RawFrameWrapper rawFrameWrapper = obj as RawFrameWrapper;
					return rawFrameWrapper != null && rawFrameWrapper.FrameType == FrameTypes.Video;
				}) >= bufferSize * 4))
				{
					int num = indexLinks.Count - indexPosition;
					if (flag && num < (double)count * 0.7)
					{
						LoadMoreFrameLinks(accessor, count);
						num = indexLinks.Count - indexPosition;
						if (num < (double)count * 0.7)
						{
							flag = false;
						}
					}
					else
					{
						Thread.Sleep(10);
						continue;
					}
				}
				RawFrameWrapper[] rawFrames = null;
				FrameLink[] frameLinks = null;
				int num2 = 0;
				int num3 = 0;
				// Up to 30 links are tried until one yields a frame; indexPosition advances on
				// every attempt, successful or not.
				while (num2 <= 0 && num3 < 30)
				{
					num2 = accessor.GetIndex().ReadRawFrames(indexLinks[indexPosition], 0, 1, forward: true, null, null, getLargeRawFrames: true, out var _, out rawFrames, out frameLinks);
					indexPosition++;
					num3++;
					int num = indexLinks.Count - indexPosition;
					if (!receiverParams.OneVideoFrameOnly && flag && num < (double)count * 0.8)
					{
						LoadMoreFrameLinks(accessor, count);
						num = indexLinks.Count - indexPosition;
						if (num < (double)count * 0.8)
						{
							flag = false;
						}
					}
					num = indexLinks.Count - indexPosition;
					// When every link is used, reloading is re-enabled and one more batch is
					// requested; if none arrives the method ends.
					if (!receiverParams.OneVideoFrameOnly && num <= 0)
					{
						flag = true;
						LoadMoreFrameLinks(accessor, count);
						num = indexLinks.Count - indexPosition;
						if (num <= 0)
						{
							return;
						}
					}
				}
				if (num2 <= 0 || rawFrames == null || rawFrames.Length == 0)
				{
					break;
				}
				// For AfterTime/BeforeTime the first frame read is dropped and reading continues
				// with the next link.
				if (!flag2)
				{
					resultQueue.Enqueue(rawFrames[0]);
					resultQueue.Enqueue(frameLinks[0]);
					resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, true, null));
					if (receiverParams.OneVideoFrameOnly)
					{
						break;
					}
					continue;
				}
				flag2 = false;
			}
		}

		private void LoadMoreFrameLinks(ArchiveAccessor accessor, int count)
		{
			// The next batch starts one second past the last known link in play direction, so that
			// link is not fetched again.
			List<FrameLink> list = accessor.GetIndex().GetFrameLinks(receiverParams.ChannelId, indexLinks[indexLinks.Count - 1].Timestmp.AddSeconds(receiverParams.IsForward ? 1 : (-1)), receiverParams.IsForward, count, FrameTypes.Video);
			if (list != null)
			{
				indexLinks.AddRange(list);
			}
			// Trims links already consumed once the list exceeds three times count: with count
			// 256, 800 links and position 500, 300 links remain and the position resets to 0.
			if (indexLinks.Count > count * 3 && indexPosition > 0)
			{
				indexLinks.RemoveRange(0, indexPosition);
				indexPosition = 0;
			}
		}

		/// <summary>
		/// Loads each reader's first sequence and sets its status. Audio is read only with a sound
		/// link, speed at most 2, forward play and not single-frame; otherwise it is Finished at
		/// once.
		/// </summary>
		private void InitializeReaders(ArchiveSource archiveSource, IArchiveReader videoReader, IArchiveReader audioReader)
		{
			videoReader.SetStatus(ArchiveReadFramesStatus.Initializing);
			bool flag = receiverParams.SoundLink != null && receiverParams.Speed <= 2.0 && receiverParams.IsForward && !receiverParams.OneVideoFrameOnly;
			audioReader.SetStatus(flag ? ArchiveReadFramesStatus.Initializing : ArchiveReadFramesStatus.Finished);
			int num = bufferSize;
			if (receiverParams.OneVideoFrameOnly)
			{
				// A single-frame request asks for 2 frames when AfterTime/BeforeTime meets a
				// reader that cannot seek, since ReadMergedFrames withholds the splitter after the
				// first batch then; otherwise 1.
				num = ((receiverParams.SearchType == SearchTypes.AfterTime || receiverParams.SearchType == SearchTypes.BeforeTime) && !videoReader.GetCanSeek() ? 2 : 1);
			}
			videoReader.SetResult(videoReader.ReadFrames(archiveSource, receiverParams.IsForward, receiverParams.Speed, receiverParams.CanSkipFrames, receiverParams.ForceOnlyI, num));
			if (videoReader.GetResult() == null)
			{
				videoReader.SetStatus(ArchiveReadFramesStatus.Finished);
				if (videoReader.GetCanSeek())
				{
					// Whenever a seekable reader has no more frames, a splitter with true as its
					// third argument is queued for that stream.
					resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, true, true));
				}
				if (audioReader.GetStatus() == ArchiveReadFramesStatus.Initializing)
				{
					audioReader.SetStatus(ArchiveReadFramesStatus.Finished);
					if (audioReader.GetCanSeek())
					{
						resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, false, true));
					}
				}
			}
			else
			{
				videoReader.SetStatus(ArchiveReadFramesStatus.Downloading);
			}
			if (audioReader.GetStatus() != ArchiveReadFramesStatus.Initializing)
			{
				return;
			}
			audioReader.SetResult(audioReader.ReadFrames(archiveSource, receiverParams.IsForward, receiverParams.Speed, receiverParams.CanSkipFrames, receiverParams.ForceOnlyI, bufferSize));
			if (audioReader.GetResult() == null)
			{
				audioReader.SetStatus(ArchiveReadFramesStatus.Finished);
				if (audioReader.GetCanSeek())
				{
					resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, false, true));
				}
			}
			else
			{
				audioReader.SetStatus(ArchiveReadFramesStatus.Downloading);
			}
			// Advances audio, reloading when a sequence runs out, until its timestamp reaches the
			// video's, so merging starts aligned; capped at 200 steps.
			int num2 = 0;
			while (audioReader.GetResult() != null && videoReader.GetResult() != null && audioReader.GetStatus() == ArchiveReadFramesStatus.Downloading && !stopRequested && !(audioReader.GetResult().CurrentTimeStamp() >= videoReader.GetResult().CurrentTimeStamp()) && num2 < 200)
			{
				if (!audioReader.GetResult().TryAdvance())
				{
					audioReader.SetResult(audioReader.ReadFrames(archiveSource, receiverParams.IsForward, receiverParams.Speed, receiverParams.CanSkipFrames, receiverParams.ForceOnlyI, bufferSize));
					if (audioReader.GetResult() == null)
					{
						break;
					}
				}
				num2++;
			}
			// If audio ran out or could not catch up within 200 steps, it is marked Finished and
			// only video is merged.
			if (audioReader.GetResult() == null || num2 >= 200)
			{
				audioReader.SetStatus(ArchiveReadFramesStatus.Finished);
				if (audioReader.GetCanSeek())
				{
					resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, false, true));
				}
			}
		}

		/// <summary>
		/// Each iteration picks the downloading reader with the earlier current timestamp (video on
		/// a tie), queues from it, and loads its next sequence when the current one is used up; it
		/// ends when neither reader is downloading.
		/// </summary>
		private void ReadMergedFrames(ArchiveSource archiveSource, IArchiveReader videoReader, IArchiveReader audioReader)
		{
			// For AfterTime/BeforeTime on a video reader that cannot seek, the first queued batch
			// gets no splitter and single-frame mode does not stop on it.
			bool flag = !videoReader.GetCanSeek() && (receiverParams.SearchType == SearchTypes.AfterTime || receiverParams.SearchType == SearchTypes.BeforeTime);
			int num = (receiverParams.OneVideoFrameOnly ? 1 : bufferSize);
			while (!stopRequested)
			{
				IArchiveReader reader;
				if (audioReader.GetStatus() == ArchiveReadFramesStatus.Downloading)
				{
					reader = ((videoReader.GetStatus() != ArchiveReadFramesStatus.Downloading || !(videoReader.GetResult().CurrentTimeStamp() <= audioReader.GetResult().CurrentTimeStamp())) ? audioReader : videoReader);
				}
				else
				{
					if (videoReader.GetStatus() != ArchiveReadFramesStatus.Downloading)
					{
						break;
					}
					reader = videoReader;
				}
				// Unless a single frame is wanted, waits 10 ms while the queue holds over 512
				// items or at least bufferSize video frames.
				if (!receiverParams.OneVideoFrameOnly && (resultQueue.Count > 512 || resultQueue.PositiveConditionCount(delegate(object obj)
				{
					RawFrameWrapper rawFrameWrapper = obj as RawFrameWrapper;
					return rawFrameWrapper != null && rawFrameWrapper.FrameType == FrameTypes.Video;
				}) >= bufferSize))
				{
					Thread.Sleep(10);
					continue;
				}
				FrameSequence frames = reader.GetResult();
				bool flag2 = false;
				// A sequence still initializing is flushed whole under one splitter; afterwards
				// one frame is queued per iteration so the other reader can interleave by
				// timestamp.
				if (frames.IsInitializing())
				{
					do
					{
						resultQueue.Enqueue(frames.CurrentFrame());
						resultQueue.Enqueue(frames.CurrentFrameLink());
					}
					while (frames.TryAdvance());
					if (!flag)
					{
						resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, reader.GetFrameType() == FrameTypes.Video, null));
						if (receiverParams.OneVideoFrameOnly)
						{
							break;
						}
					}
					else
					{
						flag = false;
					}
					flag2 = true;
				}
				else
				{
					resultQueue.Enqueue(frames.CurrentFrame());
					resultQueue.Enqueue(frames.CurrentFrameLink());
					if (!flag)
					{
						resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, reader.GetFrameType() == FrameTypes.Video, null));
						if (receiverParams.OneVideoFrameOnly)
						{
							break;
						}
					}
					else
					{
						flag = false;
					}
					if (!frames.TryAdvance())
					{
						flag2 = true;
					}
				}
				if (!flag2)
				{
					continue;
				}
				// A null next sequence marks this reader Finished, leaving the loop to continue
				// with the other reader.
				FrameSequence nextFrames = reader.ReadFrames(archiveSource, receiverParams.IsForward, receiverParams.Speed, receiverParams.CanSkipFrames, receiverParams.ForceOnlyI, num);
				if (nextFrames == null)
				{
					reader.SetStatus(ArchiveReadFramesStatus.Finished);
					if (videoReader.GetCanSeek())
					{
						resultQueue.Enqueue(new ServerTransferDataSplitter(receiverParams.ChannelId, reader.GetFrameType() == FrameTypes.Video, true));
					}
				}
				else
				{
					reader.SetResult(nextFrames);
				}
			}
		}
	}
}

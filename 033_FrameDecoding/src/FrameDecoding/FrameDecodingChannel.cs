/*
 * Pushes encoded frames through a decoding server and hands the decoded results to subscribers.
 * Callers enqueue frames with Write. A single background thread, started by the constructor,
 * dequeues them, writes them to the raw-frame writer, and then drains every subscriber's
 * DecodedFrameReader into that subscriber's IFrameConsumer. Adding or disposing a subscriber only
 * changes mediaProvidings and bumps mediaProvidingCount; the thread sees the counter and rebuilds
 * its readers and writer through the dispatcher, so rawFramesWriters, rawFrameWriter and
 * dispatcher are used only on that thread. A read or write failure, or a stall past the threshold,
 * drops every reader and retries after one second.
 */
namespace FrameDecoding
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Threading;
	using Gardalor;
	using Gardalor.Config;
	using Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.DecodedFramesReading;
	using Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.RawFramesWriting;
	using Gardalor.IpDevices;
	using Gardalor.RealTimeFrameProviding;
	using Contracts;

	class FrameDecodingChannel : IFrameQueueWriter, IQueueWriter<FrameRef>, IDisposable
	{
		private readonly Contracts.Logger logger;
		private readonly CancellationTokenSource cancelSource = new CancellationTokenSource();
		private readonly DependentFrameQueue sourcesQueue;
		private readonly RotationModes rotationMode;
		private readonly ChannelStreamTypes streamType;

		#region | Писатели |

		/// <summary>
		/// Set when the first subscriber is added; only the first Write waits on it, and nothing
		/// here resets it.
		/// </summary>
		private readonly ManualResetEvent receivingSemaphore = new ManualResetEvent(false);
		private readonly Dictionary<DecoderSubscriber, DecodedFrameReader> rawFramesWriters = new Dictionary<DecoderSubscriber, DecodedFrameReader>();
		/// <summary>
		/// Concurrent because AddMediaSubscriber and the dispose callbacks change it while the
		/// decoding thread enumerates it.
		/// </summary>
		private readonly ConcurrentDictionary<DecoderSubscriber, SubscriberEntry2> mediaProvidings = new ConcurrentDictionary<DecoderSubscriber, SubscriberEntry2>();
		private RawFrameWriter rawFrameWriter;
		private bool isFirstFrame = true;
		private bool isDisposed;

		#endregion

		#region | Читатели |

		private readonly Stopwatch framesReadingSpeedStopwatch = new Stopwatch();
		/// <summary>
		/// Stall limit in milliseconds, twice ChannelDefaults.ShortTimeout; if no decoded frame is
		/// read for longer than this, the connection is reset.
		/// </summary>
		private readonly double framesReadingSpeedThreshold = ChannelDefaults.ShortTimeout.TotalMilliseconds * 2;
		private readonly Guid channelId;
		private DecodingSubscriptionManager2 dispatcher;
		/// <summary>
		/// This is a change counter, not a count: each add and each removal increments it, and the
		/// decoding thread resets it to zero before it reconfigures.
		/// </summary>
		private int mediaProvidingCount;

		#endregion

		public event EventHandler Stopped;
		public event SubscriberStreamChangedHandler ChannelStreamChanged;

		public Guid SubscriberId { get; set; } = Guid.NewGuid();

		public FrameDecodingChannel(ChannelStreamTypes streamType, Guid channelId, int frameSourcesCapacity, RotationModes rotationMode)
		{
			if (channelId == Guid.Empty)
				throw new ArgumentException("srcId");

			this.streamType = streamType;
			this.channelId = channelId;
			this.rotationMode = rotationMode;

			this.sourcesQueue = new DependentFrameQueue(frameSourcesCapacity, 5000, false);
			this.logger = ErrorReporter.P5eRGA8CXg("SharedMemoryDecoding");
			this.dispatcher = new DecodingSubscriptionManager2(this.logger);

			// The decoding thread starts at once and runs until cancellation; as a background
			// thread it does not keep the process alive.
			new Thread(this.RunFrameDecoding) { IsBackground = true, Name = $"RunFrameDecoding: {channelId:D}" }.Start();
		}

		/// <summary>
		/// Отправка кадра в конвейер для декодиования и в подписчиков.
		/// </summary>
		/// <param name="p">Отправляемый кадр.</param>
		public void Write(FrameRef p)
		{
			// Кратковременная блокировка передачи первого кадра до появления подписчика (первоначальный запуск).
			if (this.isFirstFrame)
			{
				// The flag is cleared before waiting, so only the first frame waits, up to 30 ms,
				// for a subscriber; it is enqueued anyway if none arrives.
				this.isFirstFrame = false;
				this.receivingSemaphore.WaitOne(30);
			}

			this.sourcesQueue.Enqueue(p);
		}

		public int GetPendingCount()
		{
			return this.mediaProvidings.Count;
		}

		/// <summary>
		/// Добавляет подписчика на декодированные кадры.
		/// </summary>
		/// <param name="p">Подписчик</param>
		public Contracts.DecodedAsyncDistributor GetSubscriberInfo(DecoderSubscriber p)
		{
			var queue = new DecodedAsyncDistributor(p.Parameters.MaxConcurrentUsedDecodedFrame);
			this.AddMediaSubscriber(queue, p);

			return queue;
		}

		/// <summary>
		/// Добавляет подписчика на декодированные кадры.
		/// </summary>
		/// <param name="p">Подписчик</param>
		public FrameChannel GetSubscriberStatus(DecoderSubscriber p)
		{
			var queue = new DecodedSyncDistributor(p.Parameters.MaxConcurrentUsedDecodedFrame);
			this.AddMediaSubscriber(queue, p);
			return queue;
		}

		public void Dispose()
		{
			if (this.isDisposed)
				return;

			this.isDisposed = true;
			this.cancelSource.Cancel();
			this.sourcesQueue.Clear();
			// The loop skips null frames, and because the token is now cancelled, it leaves its
			// loop and runs its cleanup.
			this.sourcesQueue.Enqueue(null);
		}

		void IQueueWriter<FrameRef>.Enqueue(FrameRef frame) { this.Write(frame); }

		bool IQueueWriter<FrameRef>.IsDisposed => this.isDisposed;

		private void AddMediaSubscriber(DisposableEventHost subscriber, DecoderSubscriber settings)
		{
			void RemoveSubscriber()
			{
				// The counter is bumped only when this call really removed the entry; the
				// stream-changed event is raised either way.
				if (this.mediaProvidings.TryRemove(settings, out var _))
					Interlocked.Increment(ref this.mediaProvidingCount);

				this.ChannelStreamChanged?.Invoke(this.streamType, settings.SubscriberId);
			}

			var tuple = new SubscriberEntry2(settings, (IFrameConsumer)subscriber);

			// Subscribers are keyed by their DecoderSubscriber, so adding the same one twice
			// throws.
			if (!this.mediaProvidings.TryAdd(settings, tuple))
				throw new ArgumentException("Subscriber duplication of the subscriber");

			if (this.mediaProvidings.Count == 1)
				this.receivingSemaphore.Set();

			Interlocked.Increment(ref this.mediaProvidingCount);
			subscriber.AddDisposeCallback(RemoveSubscriber);
		}

		private void RunFrameDecoding()
		{
			try
			{
				this.framesReadingSpeedStopwatch.Start();

				while (!this.cancelSource.IsCancellationRequested)
				{
					this.ReEstablishingWritingOnTimeoutReading();

					// Reconfigure when subscribers changed or no readers exist. The counter is
					// zeroed before reconfiguring, so a change made in the meantime causes another
					// pass.
					if (this.mediaProvidingCount != 0 || this.rawFramesWriters.Count == 0)
					{
						Interlocked.Exchange(ref this.mediaProvidingCount, 0);

						// A failed add or delete through the dispatcher drops all readers and
						// waits one second before the next pass.
						if (!this.ResolveRawFramesWriterConfiguration())
						{
							this.ReEstablishingConnection();
							this.ReEstablishConnectionDelay();
						}

						if (this.rawFramesWriters.Count == 0)
						{
							this.cancelSource.Token.WaitHandle.WaitOne(100);
							continue;
						}
					}

					// Waits up to 100 ms for a frame; each frame is disposed after the write
					// attempt, whether or not the write succeeded.
					using (var frame = this.sourcesQueue.Dequeue(100))
					{
						// Если очередь не пустая, кадры отправляются в конвейер на декодирование
						if (frame != null && this.rawFrameWriter != null)
						{
							try
							{
								this.rawFrameWriter.WriteFrame(frame, this.cancelSource.Token);
							}
							catch (RawFrameWriterException exception)
							{
								this.logger.LogError(exception, "Error writing a raw frame");
								this.ReEstablishingConnection();
								this.ReEstablishConnectionDelay();
							}
						}
					}

					this.TryWriteDecodedFrames();
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception exception)
			{
				//  Любые непредвиденные сюда же исключения
				this.logger.LogError(exception, "Unforeseen error in the frame decoding stream");
			}
			finally
			{
				// With subscribers cleared, GetRemoveReaders lists every remaining reader, so this
				// call closes them all.
				this.mediaProvidings.Clear();
				this.ResolveRawFramesWriterConfiguration();
				this.sourcesQueue.Clear();

				this.dispatcher.Dispose();

				this.framesReadingSpeedStopwatch.Stop();
				this.Stopped?.Invoke(this, EventArgs.Empty);
			}
		}

		private void ReEstablishingWritingOnTimeoutReading()
		{
			// Example: with ShortTimeout at 500 ms the limit is 1000 ms; a reset restarts the
			// stopwatch, so with no frames read it repeats at that interval.
			if (this.framesReadingSpeedStopwatch.ElapsedMilliseconds <= this.framesReadingSpeedThreshold)
				return;

			this.logger.LogInfo("Error when reading a delayed frame - Dyshshko has not been able to read anything for a long time.We are trying to start reading.");

			this.ReEstablishingConnection();
			this.ReEstablishConnectionDelay();
		}

		private void TryWriteDecodedFrames()
		{
			bool maybeHasNextFrame;

			do
			{
				// Each pass reads at most one frame per reader and repeats while any reader
				// returned one, so readers take turns until all are empty.
				maybeHasNextFrame = false;

				// Получить кадр из обработанных очередей и отправить его подписчику
				foreach (var providing in this.rawFramesWriters)
				{
					try
					{
						if (providing.Value.TryRead(out var readedStatus))
						{
							this.framesReadingSpeedStopwatch.Restart();
							maybeHasNextFrame = true;

							// The frame is disposed after the callback, and also when its
							// subscriber is gone and nothing is delivered.
							using (readedStatus.Frame)
							{
								if (this.mediaProvidings.TryGetValue(providing.Key, out var tuple))
									tuple.GetCallback().OnFrameReceived(readedStatus.GetStatus(), readedStatus.Frame);
							}
						}
					}
					catch (DecodedFrameReaderException exception) when (ExceptionChecks.ContainsExceptionOfType(exception, typeof(TimeoutException)))
					{
						// A reader exception caused by a timeout skips only this reader for this
						// pass.
						continue;
					}
					catch (DecodedFrameReaderException exception)
					{
						this.logger.LogError(exception,
							$"Error reading a projected frame, subscriber identifier {providing.Key.SubscriberId}");

						this.ReEstablishingConnection();
						this.ReEstablishConnectionDelay();
						// Return is required because the reset cleared rawFramesWriters while the
						// enclosing foreach is still enumerating it.
						return;
					}
				}
			}
			while (maybeHasNextFrame);
		}

		/// <summary>
		/// Обновляет объекты очереди кадров. Зависит от добавленных/удаленных подписчиков в списке.
		/// </summary>
		private bool ResolveRawFramesWriterConfiguration()
		{
			var addWriters = this.GetAddWriters();

			if (!this.dispatcher.TryAddSubscribers(addWriters, out var config))
			{
				return false;
			}

			this.rawFrameWriter = config.GetWriter();

			// Dictionary.Add throws if the batch holds a subscriber that already has a reader.
			foreach (var reader in config.GetReaders())
				this.rawFramesWriters.Add(reader.Key, reader.Value);

			var removeReaders = this.GetRemoveReaders();
			var removeReadersResult = this.dispatcher.TryDeleteSubscribers(removeReaders);
			// Unregistration readers for each disconnected subscriber
			foreach (var removeReader in removeReaders)
			{
				// Each dropped subscriber's reader is closed before its entry is removed, so the
				// reader is disposed and not just forgotten.
				this.rawFramesWriters[removeReader.GetSubscriber()].CloseReader();
				this.rawFramesWriters.Remove(removeReader.GetSubscriber());
			}

			// Only the deletion result is returned; the additions above are kept even when it is
			// false.
			return removeReadersResult;
		}

		/// <summary>
		/// Собирает параметры подписки для подключенных подписчиков, у которых еще нет считывателя
		/// </summary>
		private List<SubscriptionParameters> GetAddWriters()
		{
			var addWriters = new List<SubscriptionParameters>();

			foreach (var providing in this.mediaProvidings)
				if (!this.rawFramesWriters.ContainsKey(providing.Key))
					addWriters.Add(new SubscriptionParameters(this.streamType, this.channelId, this.rotationMode, providing.Value.GetSubscriberId()));

			return addWriters;
		}

		/// <summary>
		/// Собирает параметры считывателей отключенных подписчиков
		/// </summary>
		/// <returns>Возвращает список с считывателями отключенных подписчиков.</returns>
		private List<SubscriptionParameters> GetRemoveReaders()
		{
			var removeReaders = new List<SubscriptionParameters>();

			foreach (var reader in this.rawFramesWriters)
				if (!this.mediaProvidings.ContainsKey(reader.Key))
					removeReaders.Add(new SubscriptionParameters(this.streamType, this.channelId, this.rotationMode, reader.Key));

			return removeReaders;
		}

		/// <summary>
		/// Перезапускает установку соединения со свежими очередями, закрывает считыватели всех подписчиков
		/// </summary>
		private void ReEstablishingConnection()
		{
			this.logger.LogInfo($"Reset connection to the decoding server, channel with identifier {this.channelId}");

			// The next loop pass sees no readers and rebuilds every subscription from
			// mediaProvidings through the fresh dispatcher.
			foreach (var reader in this.rawFramesWriters.Values)
				reader.CloseReader();

			this.rawFramesWriters.Clear();

			this.dispatcher.Dispose();
			this.dispatcher = new DecodingSubscriptionManager2(this.logger);
			this.framesReadingSpeedStopwatch.Restart();
		}

		private void ReEstablishConnectionDelay()
		{
			// Waits one second but throws OperationCanceledException as soon as Dispose cancels;
			// RunFrameDecoding catches that exception silently and then cleans up.
			if (this.cancelSource.Token.WaitHandle.WaitOne(1000))
				throw new OperationCanceledException();
		}
	}
}

/*
 * Runs PTZ commands either repeatedly on a background worker or once on the caller's thread.
 * Enqueue puts a command into a bounded queue and marks the queue running. The worker started by
 * Initialize then executes that command over and over, switching to any newer queued command, with
 * GetSleepInterval milliseconds between runs. SendCommand stops that cycle, waits for the worker
 * to signal that it has left, clears the queue and executes its own command synchronously.
 * Initialize must run before Enqueue or SendCommand, because it creates the queue.
 */
using System;
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
		public abstract class PtzCommandQueueBase<TCommand>
				: PtzDeviceBase
				where TCommand : class
		{
				private ThreadWorker _ptzThreadDeterminant;

				private QueueBuffer<TCommand> _ptzCommandsQueue;

				protected abstract int GetSleepInterval { get; }

				protected abstract void ExecuteCommand(TCommand command);

				protected virtual int GetQueueCapacity
				{
						get { return 4; }
				}

				/// <summary>
				/// Starts true so SendCommand runs directly until something is enqueued; volatile
				/// because the worker reads it while callers write it.
				/// </summary>
				private volatile bool _isQueueStopped = true;

				/// <summary>
				/// Starts unsignalled; the worker signals it each time it leaves the repeat
				/// cycle.
				/// </summary>
				private readonly AutoResetEvent notingWorkActiveObject = new AutoResetEvent(false);

				protected PtzCommandQueueBase() { }

				protected PtzCommandQueueBase(ConnectionParameters param) : base(param) { }

				protected PtzCommandQueueBase(string ip, string login, string password, Guid camGuid, int? channel = null) :
						base(ip, login, password, camGuid, channel, null, null) { }

				public override void Initialize()
				{
						_ptzCommandsQueue = new QueueBuffer<TCommand>(GetQueueCapacity, false, false);
						_ptzThreadDeterminant = ThreadWorker.Start2(new WorkerThreadDelegate(RunWorkerLoop));
				}

				public override void Shutdown()
				{
						try
						{
								if (_ptzThreadDeterminant != null)
								{
										_ptzThreadDeterminant.Stop();
										_ptzThreadDeterminant = null;
								}
						}
						catch (Exception ex)
						{
								LogHelper.LogError(ex, "51D12FF8-9B65-4A6B-8B34-7EE81E6D92AF");
						}
				}
				protected void RunWorkerLoop(CancellationContext context)
				{
						try
						{
								var cancellationToken = context.Token;
								while (!cancellationToken.IsCancellationRequested)
								{
										// The 3-second timeout lets the loop recheck cancellation
										// even when nothing is queued.
										var it = _ptzCommandsQueue.Wait(3000);
										if (it != null)
										{
												try
												{
														while (!_isQueueStopped)
														{
																RunCommand(it);
																// A null result keeps the current command, so the
																// last command repeats until the cycle is stopped.
																var newItem = _ptzCommandsQueue.Wait();
																if (newItem != null)
																{
																		it = newItem;
																}
																ThreadWorker.SleepMilliseconds(GetSleepInterval);
														}
												}
												catch (Exception exception)
												{
														LogHelper.LogErrorDetailed(exception, "Error performing a PTZ team", "0745AA1E-DA63-486D-9F22-8CA4927692EA");
												}
												finally
												{
														notingWorkActiveObject.Set();
												}
										}
								}
						}
						catch (Exception exception)
						{
								LogHelper.LogErrorDetailed(exception, "Error when performing a PTZ command stream", "3AC0DE0A-8FFF-4818-9D9C-212215EBE9F6");
						}
				}
				private void RunCommand(TCommand command)
				{
						ExecuteCommand(command);
				}
				protected void Enqueue(TCommand command)
				{
						_isQueueStopped = false;
						_ptzCommandsQueue.Write222(command);
				}
				protected virtual void SendCommand(TCommand command)
				{
						if (!_isQueueStopped)
						{
								// Setting the flag first makes the worker's inner loop exit; the
								// 15-second wait then blocks until the worker's finally block
								// signals.
								_isQueueStopped = true;
								if (!notingWorkActiveObject.WaitOne(15 * 1000))
								{
										throw new TimeoutException("Failed to wait for the completion of the internal cycle to execute PTZ commands");
								}
								_ptzCommandsQueue.RemoveAll();
						}
						RunCommand(command);
				}
		}
}

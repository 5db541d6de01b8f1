using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using CommonTools.DataQueue;

namespace ArchiveStorage
{
	/// <summary>
	/// Базовый класс, отвечает за сбор данных в память, формирование пакетов данных и сохранения их в БД
	/// </summary>
	public abstract class DataSaverBase
	{				
		/// <summary>
		/// Очередь данных, ожидающих сохранения в базу
		/// </summary>
		private readonly DataQueue<ArchiveCommon.EventRecord> recordQueue = new DataQueue<ArchiveCommon.EventRecord>(4096, false, false);
		/// <summary>
		/// Очередь команд: сброс буферов в базу и удаление таблиц файлов
		/// </summary>
		private readonly DataQueue<NotificationArgs> commandQueue = new DataQueue<NotificationArgs>(512, false, false);
		/// <summary>
		/// Словарь наборов данных для сохранения в базу
		/// </summary>
		protected Dictionary<Guid, Dictionary<string, RecentFrameQueue>> Buffers = new Dictionary<Guid, Dictionary<string, RecentFrameQueue>>();
		/// <summary>
		/// Рабочий поток, в котором будет выполняться подключение к базе данных и сохранение данных
		/// </summary>
		private Thread saveThread = null;
		/// <summary>
		/// Следует ли прервать работу класса
		/// </summary>
		private volatile bool stopRequested = false;
		/// <summary>
		/// Время последней записи статистики сохранения в лог
		/// </summary>
		private int lastStatisticsTick = 0;
		/// <summary>
		/// Счетчик неудачных сохранений данных в базу подряд
		/// </summary>
		private int failureCount = 0;
		/// <summary>
		/// Счетчик удачных сохранений данных в базу подряд
		/// </summary>
		private int successCount = 0;
		/// <summary>
		/// Служба логических дисков
		/// </summary>
		protected readonly ILogicDriveService logicDriveService;
		/// <summary>
		/// Строка подключения
		/// </summary>
		protected string connectionString;
		/// <summary>
		/// Отметка времени, проверяемая в IdleTimeoutExpired
		/// </summary>
		protected int IdleTimeout;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="logicDriveService">
		/// Служба логических дисков
		/// </param>
		/// <param name="connectionString">
		/// Строка подключения
		/// </param>
        protected DataSaverBase(ILogicDriveService logicDriveService, string connectionString)
		{
			this.logicDriveService = logicDriveService;
			this.connectionString = connectionString;
		}

		/// <summary>
		/// Количество данных, ожидающих в очереди на сохранение в базу
		/// </summary>
		public int PendingCount
		{
			get
			{
				return recordQueue.Count;
			}
		}


        #region События

        #region FailureHandler

		/// <summary>
		/// Событие: сохранение данных в базу не удаётся
		/// </summary>
		public event CompletionCallback FailureHandler;

		/// <summary>
		/// Сообщает всем подписчикам о том, что сохранение данных в базу не удаётся
		/// </summary>
		private void RaiseFailure()
		{
			FailureHandler?.Invoke();
		}

        #endregion

        #endregion

        #region Реализация

        /// <summary>
		/// Добавить Дата-Сет в очередь сохранения в базу
		/// </summary>
		public void EnqueueRecord(ArchiveCommon.EventRecord a)
		{
			recordQueue.Enqueue(a);
		}
		/// <summary>
		/// Добавить команду в очередь команд
		/// </summary>
		public void EnqueueCommand(NotificationArgs a)
		{
			commandQueue.Enqueue(a);
		}
		/// <summary>
		/// Запросить сохранение всех буферов в базу и дождаться его не дольше заданного времени
		/// </summary>
		public bool FlushWithTimeout(int a)
		{
			// The event is set by the worker only after SaveAllTablesData(true) has run, so a true
			// result means every non-empty buffer had a save attempt, not that every save
			// succeeded.
			System.Threading.ManualResetEvent b = new System.Threading.ManualResetEvent(false);
			commandQueue.Enqueue(new CompletionArgs(b));
			return b.WaitOne(a);
		}
		/// <summary>
		/// Запросить сохранение всех буферов в базу; возвращает событие, которое будет установлено по завершении
		/// </summary>
		public System.Threading.ManualResetEvent RequestFlush()
		{
			System.Threading.ManualResetEvent a = new System.Threading.ManualResetEvent(false);
			commandQueue.Enqueue(new CompletionArgs(a));
			return a;
		}

		/// <summary>
		/// Абстрактный метод удаляет таблицу файла из бд
		/// </summary>
		protected abstract void DeleteTable(string a, Guid b);

		/// <summary>
		/// Абстрактный метод сохраняет данные в буфере в бд
		/// </summary>
		protected abstract bool SaveTable(Guid a, string b);

		/// <summary>
		/// Поиск событий единого журнала
		/// </summary>
		public abstract int FindUnifiedLogEvents(Guid a, FindUnifiedLogEventsOptions b, out List<CoreEvent> c);

		/// <summary>
		/// Поиск специальных событий
		/// </summary>
		public abstract int FindSpecialEvents(Guid a, FindSpecialEventsOptions b, out List<CoreEvent> c);

		/// <summary>
		/// Интерактивный поиск частей кадров
		/// </summary>
		public abstract int SearchFrameParts(Guid a, InteractiveSearchParams b, out List<FramePartLink> c);

		/// <summary>
		/// Интерактивный поиск частей кадров с результатом в виде массива
		/// </summary>
		public abstract int SearchFramePartsToArray(Guid a, InteractiveSearchParams b, out FramePartLink[] c);

		/// <summary>
		/// Поиск части кадра
		/// </summary>
		public abstract int FindFramePart(Guid a, Guid b, Guid c, DateTime d, bool e, bool f, out FramePartLink g);

		/// <summary>
		/// Запускает менеджер для работы с БД
		/// </summary>
		/// <exception cref="DbManagerAlreadyStartedException">Менеджер 
		/// уже запущен</exception>
		public void Start()
		{
			// Start throws only while the worker exists and no stop was requested; after
			// RequestStop it may be called again, and it starts a new thread only when the previous
			// one has ended.
			if ((!stopRequested) && (saveThread != null))
			{
				throw new DbManagerAlreadyStartedException();
			}
			stopRequested = false;

			try
			{
				if ((saveThread == null) || (!saveThread.IsAlive))
				{
					saveThread = new System.Threading.Thread(SaveLoop);
					saveThread.Name = String.Format("Save2Db ({0})"
						, this.connectionString);
					// A background thread does not keep the process alive, so records still in the
					// queue are lost if the process exits before WaitForStop returns.
					saveThread.IsBackground = true;
					saveThread.Start();
				}
			}
			catch (DatabaseException)
			{
				throw;
			}
			catch (Exception exc)
			{
				// Marks the manager as stopped so that a later Start call is not rejected as
				// already started.
				stopRequested = true;
				throw new DatabaseException("Failed to run"
					+ " the manager to work with Postgres."
					, exc);
			}
		}
		/// <summary>
		/// Останавливает работу менеджера для работы с данными
		/// </summary>
		public void RequestStop()
		{
			stopRequested = true;
		}
		/// <summary>
		/// Останавливает менеджер и ожидает завершения рабочего потока
		/// </summary>
		public bool WaitForStop(int a)
		{
			stopRequested = true;
			bool b = true;
			if (saveThread != null)
			{
				b = saveThread.Join(a);
				// The reference is cleared only when Join succeeded, so a thread that is still
				// running stays tracked and Start does not create a second one.
				if (b)
				{
					saveThread = null;
				}
			}

			return b;
		}

		/// <summary>
		/// Результат последних сохранений в базу: true - повторяющиеся ошибки, false - успешные сохранения
		/// </summary>
		private Nullable<bool> saveResult = null;
		/// <summary>
		/// Результат последних сохранений в базу: true - повторяющиеся ошибки, false - успешные сохранения
		/// </summary>
		public Nullable<bool> SaveResult
		{
			get
			{
				lock (this)
				{
					return saveResult;
				}
			}
			set
			{
				lock (this)
				{
					saveResult = value;
				}
			}
		}

		/// <summary>
		/// Через сколько секунд после последней очистки буфера его данные сохраняются в базу
		/// </summary>
		public Double FlushIntervalSeconds = 10;

		/// <summary>
		/// Статистика сохранения по таблицам
		/// </summary>
		public Dictionary<string, SaveStatistics> Statistics = new Dictionary<string, SaveStatistics>();
		public class SaveStatistics
		{
			public string TableName = null;
			public Int32 SaveCount = 0;
			public Int32 TransactionCount = 0;
			public Int32 SaveTime = 0;
			public Int32 LastResetTick = 0;
		}

		/// <summary>
		/// Проверяет IdleTimeout и при срабатывании сообщает подписчикам о сбое
		/// </summary>
		public Nullable<bool> IdleTimeoutExpired
		{
			get
			{
				lock (this)
				{
					if (IdleTimeout > 0)
					{
						// The failure is raised on each read while the check fails, so a
						// subscriber can be called repeatedly; a value of 0 or below disables the
						// check.
						if (!ArchiveCommon.TimeHelper.HasElapsed(IdleTimeout, 300000))
						{
							RaiseFailure();
							return true;
						}
					}

					return false;
				}
			}
		}
		/// <summary>
		/// Пауза после попытки сохранения, мс
		/// </summary>
		public static Int32 RetryDelayMs = 30;

		/// <summary>
		/// Обработка очереди всех сохранений
		/// </summary>
		protected void SaveLoop()
		{
			try
			{
				lastStatisticsTick = Environment.TickCount;

				while (!stopRequested)
				{
					try
					{
						#region Прерывающие запросы

						// Commands are handled before records so that a flush request or a table
						// deletion is not delayed behind buffered data.
						if (commandQueue.Count > 0)
						{
							NotificationArgs cmd = null;
							do
							{
								cmd = commandQueue.Dequeue();
								if (cmd != null)
								{
									if (cmd is CompletionArgs)
									{
										SaveAllTablesData(true);
										CompletionArgs cmdR = cmd as CompletionArgs;
										if (cmdR.completionEvent != null)
										{
                                            cmdR.completionEvent.Set();
										}
									}
									else if (cmd is FileNotificationArgs)
									{
										// The file's buffers are dropped before its table is
										// deleted, so records not yet saved for that file are
										// discarded rather than written to a table that is about
										// to go away.
										if (Buffers.ContainsKey((cmd as FileNotificationArgs).fileId))
										{
											Buffers.Remove((cmd as FileNotificationArgs).fileId);
										}

										DeleteTable((cmd as FileNotificationArgs).fileName
											, (cmd as FileNotificationArgs).fileId);
									}
								}
							} while ((cmd != null) && (commandQueue.Count > 0));
						}
                        #endregion

                        #region Обычное сохранение данных

                        // The 500 ms wait bounds how long the loop blocks, so stop requests,
                        // commands and time-based flushes are still checked while no records
                        // arrive.
                        ArchiveCommon.EventRecord aa = recordQueue.Dequeue(500);
						if (aa != null)
						{
							if (Buffers.ContainsKey(aa.LogicDriveId) == false)
							{
								Buffers.Add(aa.LogicDriveId, new Dictionary<string, RecentFrameQueue>(64));
							}
							if (Buffers[aa.LogicDriveId].ContainsKey(aa.GetTnName()) == false)
							{
								RecentFrameQueue lab = new RecentFrameQueue(4096);
								lab.Reset();
								Buffers[aa.LogicDriveId].Add(aa.GetTnName(), lab);
							}

							Buffers[aa.LogicDriveId][aa.GetTnName()].AddFrame(aa);
						}

						// Runs after every wait, even with no new record, so interval-based
						// flushes happen on an idle queue.
						SaveAllTablesData(false);
						#endregion
					}
					catch (Exception exp)
					{
						ArchiveCommon.LogManager.LogException(exp, "Error while saving data in database.");
					}
				}
				try
				{
                    #region Прерывающие запросы

                    // The saved result is cleared on shutdown, so callers no longer see a failure
                    // or success state from before the stop.
                    SaveResult = null;
					if (commandQueue.Count > 0)
					{
						NotificationArgs cmd = null;
						do
						{
							cmd = commandQueue.Dequeue();
							if (cmd != null)
							{
								if (cmd is CompletionArgs)
								{
									SaveAllTablesData(true);
									CompletionArgs cmdR = cmd as CompletionArgs;
									if (cmdR.completionEvent != null)
									{
                                        cmdR.completionEvent.Set();
									}
								}
								else if (cmd is FileNotificationArgs)
								{
									if (Buffers.ContainsKey((cmd as FileNotificationArgs).fileId))
									{
										Buffers.Remove((cmd as FileNotificationArgs).fileId);
									}

									DeleteTable((cmd as FileNotificationArgs).fileName
										, (cmd as FileNotificationArgs).fileId);
								}
							}
						} while ((cmd != null) && (commandQueue.Count > 0));
					}
                    #endregion

                    #region Обычное сохранение данных
                    // The drain is capped at twice the count seen at stop, so producers that keep
                    // enqueuing cannot hold the thread forever; with 1000 records queued at most
                    // 2000 are taken.
                    Int32 liA = recordQueue.Count * 2;
					Int32 ibA = 0;
					ArchiveCommon.EventRecord aa = recordQueue.Dequeue();
					while ((aa != null) && (ibA < liA))
					{
						try
						{
							if (Buffers.ContainsKey(aa.LogicDriveId) == false)
							{
								Buffers.Add(aa.LogicDriveId, new Dictionary<string, RecentFrameQueue>(64));
							}
							if (Buffers[aa.LogicDriveId].ContainsKey(aa.GetTnName()) == false)
							{
								RecentFrameQueue lab = new RecentFrameQueue(4096);
								lab.Reset();
								Buffers[aa.LogicDriveId].Add(aa.GetTnName(), lab);
							}

							Buffers[aa.LogicDriveId][aa.GetTnName()].AddFrame(aa);
						}
						catch (Exception exp)
						{
							ArchiveCommon.LogManager.LogException(exp, "Error while saving data in database.");
						}
						aa = recordQueue.Dequeue();
						ibA++;
					}

					// Saves every non-empty buffer regardless of age or size as the final step
					// before the thread ends.
					SaveAllTablesData(true);
                    #endregion
                }
				catch (Exception exp)
				{
					ArchiveCommon.LogManager.LogException(exp, "Error when the flow is completed, which is saved by data in the database.");
				}

			}
			catch (Exception exp)
			{
				ArchiveCommon.LogManager.LogException(exp, "");
			}

		}

		/// <summary>
		/// Записывает в базу данные, накопленные в буферах
		/// </summary>
		private void SaveAllTablesData(Boolean isIgnoreTime)
		{
			foreach (Guid aa in Buffers.Keys)
			{
				foreach (string db in Buffers[aa].Keys)
				{
					// A buffer is saved on request, when it is older than FlushIntervalSeconds
					// since its last clear, or when it holds more than 500 records; with the
					// default of 10 seconds a quiet table is written at least every 10 seconds.
					if ((isIgnoreTime)
						|| ((DateTime.UtcNow - Buffers[aa][db].GetLastClearedAt()).TotalSeconds > FlushIntervalSeconds)
						|| (Buffers[aa][db].GetCount() > 500))
					{
						if (Buffers[aa][db].GetCount() > 0)
						{
							if (!SaveTable(aa, db))
							{
								successCount = 0;

								// Failures are counted across all tables, not per table; the third
								// one in a row sets SaveResult to true, raises the failure event
								// and restarts the count.
								failureCount++;
								if (failureCount > 2)
								{
									SaveResult = true;
									failureCount = 0;
									ArchiveCommon.LogManager.LogErrorMessage("SaveAllTablesData.IsErrorInDbSaving_1 " + aa.ToString("N") + " " + db);

									RaiseFailure();
								}
								if (RetryDelayMs > 0)
								{
									System.Threading.Thread.Sleep(RetryDelayMs);
								}
								// A single retry after the delay; if it also fails the buffer is
								// reset, so those records are dropped rather than retried on the
								// next pass.
								if (!SaveTable(aa, db))
								{
									successCount = 0;

									failureCount++;
									if (failureCount > 2)
									{
										SaveResult = true;
										failureCount = 0;
										ArchiveCommon.LogManager.LogErrorMessage("SaveAllTablesData.IsErrorInDbSaving_2 " + aa.ToString("N") + " " + db);

										RaiseFailure();
									}

									Buffers[aa][db].Reset();
									ArchiveCommon.LogManager.LogErrorMessage("SaveALTABLesData.We produce complete queue cleaning "
										+ aa.ToString("N") + " " + db);
								}
								else
								{
									failureCount = 0;

									successCount++;
									// Three successes in a row set SaveResult back to false, so
									// one good save after a failure does not clear the error
									// state.
									if (successCount > 2)
									{
										SaveResult = false;
										successCount = 0;
									}
                                    // The delay after each successful save spaces out database
                                    // writes; with 30 ms and 10 tables a forced flush takes at
                                    // least 300 ms.
                                    if (RetryDelayMs > 0)
                                    {
                                        System.Threading.Thread.Sleep(RetryDelayMs);
                                    }
                                }
                            }
							else
							{
								failureCount = 0;

								successCount++;
								if (successCount > 2)
								{
									SaveResult = false;
									successCount = 0;
								}
                                if (RetryDelayMs > 0)
                                {
                                    System.Threading.Thread.Sleep(RetryDelayMs);
                                }
                            }

							//Раз в минуту пишем статистику сохранения
							if (ArchiveCommon.TimeHelper.HasElapsed(lastStatisticsTick, 60000))
							{
								try
								{
		                            ArchiveKeys.ActivityLogger perf = ArchiveCommon.LogManager.GetLogger("ArchiveDb");
		                            String line = String.Empty;
									lastStatisticsTick = Environment.TickCount;
									foreach (KeyValuePair<String, SaveStatistics> key in Statistics)
									{
										if (!String.IsNullOrEmpty(line))
										{
											line += Environment.NewLine;
										}
										line += String.Format("{0} saveTime={1} saveCnt={2} transCnt={3} durat={4}"
											, key.Value.TableName, key.Value.SaveTime, key.Value.SaveCount
											, key.Value.TransactionCount, lastStatisticsTick - key.Value.LastResetTick);

										key.Value.SaveCount = 0;
										key.Value.SaveTime = 0;
										key.Value.TransactionCount = 0;
										// Every counter is reset to the same tick, so on the next
										// report durat is the time in ms covered by the figures.
										key.Value.LastResetTick = lastStatisticsTick;
									}
		                            perf.LogInfo(line);
								}
								catch (Exception exp)
								{
									ArchiveCommon.LogManager.LogException(exp, "dfkdfkgmdudfuidfkk");
								}
							}
						}
					}
				}
			}
		}
		#endregion
	}


}

/*
 * Tracks one encoded frame through several kinds of decoding and owns the pooled buffers that hold
 * its data. Each kind is a slot in fixed six-entry arrays indexed by its byte value. Subclasses
 * call RegisterDecoder in their constructors, and callers attach a decoder context with
 * SetDecodeContext. DecodeFrame then serializes work on a shared context, blocks through
 * BeginDecoding/EndDecoding while the same kind or a route depending on it runs, and calls
 * InvokeDecoder, which runs the handler and marks the route's outputs as done. A pending counter,
 * changed by Increment/DecrementPendingCount, frees the buffers once it reaches zero; counters,
 * slots and events change under lock(this).
 */
using System;
using System.Threading;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Frames;
using BufferContracts;
using Contracts;
using ImageMath;

namespace FrameDecoding
{
   public abstract class FrameDecoderCore: IFrameDecoding, ILoggable
   {
      #region Поля и константы
      private static Logger sLoggerInstanceL;

      /// <summary>
      /// Runs once before first use: throws if a Guid does not serialize to 16 bytes, then caches
      /// the logger that every instance exposes through ILoggable and uses for repeated-decoding
      /// warnings.
      /// </summary>
      static FrameDecoderCore()
      {
         // Проверяем согласованность типов платформы.
         if (System.Guid.NewGuid().ToByteArray().Length != 16)
         {
            throw new GardalorException("Kav.Platform error.Type inconsistencies.");
         }
         
         sLoggerInstanceL = ErrorReporter.GetLogger("Frame");
      }

      /// <summary>
      /// Идентификатор кадра.
      /// </summary>
      public FrameId FrameIdentity;

      /// <summary>
      /// Идентификатор источника.
      /// </summary>
      public Guid SourceId;

      /// <summary>
      /// Штамп времени, полученный от видеокамеры.
      /// </summary>
      public DateTime TimeStamp;

      /// <summary>
      /// Время получения кадра.
      /// </summary>
      public DateTime ReceivedTime;

      /// <summary>
      /// Количество объектов, от которых зависит текущий объект.
      /// </summary>
      public int DependenciesCount;

      /// <summary>
      /// Результат декодирования кадра.
      /// </summary>
      [NonSerialized]
      protected Object DecodedPayload;

      /// <summary>
      /// Raw encoded input given to the public constructor; it stays null when the protected
      /// constructor is used, which GetFormattedLogStr reports as length 0.
      /// </summary>
      [NonSerialized] protected UndecodedData Source;

      /// <summary>
      /// Becomes true after the first successful decode that updates the data buffer; any later
      /// such success logs a repeated-decoding warning unless SuppressRepeatWarning is set.
      /// </summary>
      private volatile bool _repeatedDecodingError;
      
      public volatile bool SuppressRepeatWarning;

      /// <summary>
      /// Буфер для оригинального кадра.
      /// </summary>
      [NonSerialized] private ItemDataBuffer<object> _dataBuffer;

      /// <summary>
      /// Four byte pools, each disposed in ReleaseBuffers together with StreamBytes, ExtraBytes,
      /// AuxiliaryBytes and MetaBytes respectively.
      /// </summary>
      [NonSerialized] private ItemDataBuffer<byte[]> _firstBuffer;

      [NonSerialized] private ItemDataBuffer<byte[]> _secondBuffer;

      [NonSerialized] private ItemDataBuffer<byte[]> _thirdBuffer;

      [NonSerialized] private ItemDataBuffer<byte[]> _fourthBuffer;

      /// <summary>
      /// Count of referers, which use data from this frame.
      /// When reference count equals zero, buffer is destroyed and deleted from memory.
      /// </summary>
      [NonSerialized] private volatile int _referenceCountL;

      /// <summary>
      /// Byte fields filled by subclasses; ReleaseBuffers nulls them, and DestructBuffers checks
      /// them to decide whether a negative counter still has something to free.
      /// </summary>
      protected byte[] StreamBytes;

      protected McPixelFormats PixelFormat;

      protected byte[] ExtraBytes;

      protected byte[] AuxiliaryBytes;

      protected byte[] MetaBytes;

      /// <summary>
      /// When false, Increment/DecrementPendingCount and DestructBuffers do nothing and
      /// InvokeDecoder's final release step is skipped.
      /// </summary>
      public volatile bool IsEnabled = true;

      /// <summary>
      /// Both arrays are indexed by (byte)FrameDecodings, so every kind passed in must cast below 6
      /// or indexing throws IndexOutOfRangeException; an entry stays null until RegisterDecoder
      /// fills it.
      /// </summary>
      protected DecodingRoute[] DecodingRules = new DecodingRoute[6];

      protected DecodingState[] DecodingStates = new DecodingState[6];

      protected Ipp_JPEG_SAMPLING JpegSampling = Ipp_JPEG_SAMPLING.JS_OTHER;

      protected int ChannelCount = 3;
      #endregion

      #region Свойства

      /// <summary>
      /// Тип кадра.
      /// </summary>
      public virtual FrameTypes FrameType
      {
         get { return FrameTypes.Undefined; }
      }

      /// <summary>
      /// Формат кода кадра.
      /// </summary>
      public virtual FrameEncodingFormats EncodingFormat
      {
         get { return FrameEncodingFormats.Undefined; }
      }
      #endregion

      #region Методы доступа
      /// <summary>
      /// Установить контекст для заданного вида декодирования.
      /// </summary>
      /// <param name="typeOfDecoding">Вид обработки кадра.</param>
      /// <param name="context">Значение для установки.</param>
      /// <returns>Установка произведена.</returns>
      public bool SetDecodeContext(FrameDecodings typeOfDecoding, DecoderBase context)
      {
         // Returns false, not an exception, when no decoder was registered for this kind, because
         // the context lives on the state object that RegisterDecoder creates.
         lock (this)
         {
            if (DecodingStates[(byte)typeOfDecoding] == null)
            {
               return false;
            }

            DecodingStates[(byte)typeOfDecoding].Context = context;
            return true;
         }
      }

      /// <summary>
      /// Returns null both for an unregistered kind and for a registered kind with no context yet;
      /// DecodeFrame treats either as failure.
      /// </summary>
      public DecoderBase GetDecodeContext(FrameDecodings typeOfDecoding)
      {
         lock (this)
         {
            if (DecodingStates[(byte)typeOfDecoding] == null)
            {
               return null;
            }

            return DecodingStates[(byte)typeOfDecoding].Context;
         }
      }

      #endregion

      #region Свойства

      /// <summary>
      /// Буфер оригинального кадра.
      /// </summary>
      public ItemDataBuffer<object> GetDataBuffer()
      {
         return _dataBuffer;
      }

      private void SetDataBuffer(ItemDataBuffer<object> value)
      {
         _dataBuffer = value;
      }

      public ItemDataBuffer<byte[]> GetFirstBuffer()
      {
         return _firstBuffer;
      }

      public void SetFirstBuffer(ItemDataBuffer<byte[]> value)
      {
         _firstBuffer = value;
      }

      public ItemDataBuffer<byte[]> GetSecondBuffer()
      {
         return _secondBuffer;
      }

      public void SetSecondBuffer(ItemDataBuffer<byte[]> value)
      {
         _secondBuffer = value;
      }

      public ItemDataBuffer<byte[]> GetThirdBuffer()
      {
         return _thirdBuffer;
      }

      public void SetThirdBuffer(ItemDataBuffer<byte[]> value)
      {
         _thirdBuffer = value;
      }

      public ItemDataBuffer<byte[]> GetFourthBuffer()
      {
         return _fourthBuffer;
      }

      public void SetFourthBuffer(ItemDataBuffer<byte[]> value)
      {
         _fourthBuffer = value;
      }

      /// <summary>
      /// Reads and writes of the count go through lock(this), so they serialize with
      /// Increment/Decrement and with DestructBuffers, which sets the count to -1 after releasing.
      /// </summary>
      public int GetPendingCount()
      {
         lock (this)
         {
            return _referenceCountL;
         }
      }

      public void SetPendingCount(int value)
      {
         lock (this)
         {
            _referenceCountL = value;
         }
      }

      /// <summary>
      /// Увеличивает счетчик ссылок фрейма на count. Синхронизированный метод, можно вызывать из разных потоков.
      /// </summary>
      public virtual void IncrementPendingCount(int count)
      {
         // Ignored entirely when IsEnabled is false, so the count then stays as it was.
         if (IsEnabled)
         {
            lock (this)
            {
               _referenceCountL += count;
            }
         }
      }

      /// <summary>
      /// Уменьшает счетчик ссылок фрейма на count. Синхронизированный метод, можно вызывать из разных потоков.
      /// При обнулении счетчика буферы освобождаются.
      /// </summary>
      public virtual void DecrementPendingCount(int count)
      {
         if (IsEnabled)
         {
            lock (this)
            {
               // Subtraction happens only from a positive count, so after a release (count -1)
               // further decrements change nothing. Example: with a count of 2, Decrement(1) gives
               // 1 and keeps the buffers; another Decrement(1) gives 0, releases them, and
               // DestructBuffers sets -1. A count of 1 decremented by 2 gives -1 and skips the
               // release.
               if (_referenceCountL > 0)
               {
                  _referenceCountL -= count;
               }
               if (_referenceCountL == 0)
               {
                  // Called while already holding lock(this); Monitor locks are reentrant, so the
                  // nested locks in DestructBuffersUpdated and DestructBuffers do not block.
                  DestructBuffersUpdated();
               }
            }
         }
      }

      /// <summary>
      /// Shortcut for the full colour decoding kind; the "Completely" methods below use the same
      /// key.
      /// </summary>
      public DecoderBase GetFullDecodeContext()
      {
         return GetDecodeContext(ColorDecodingKeys.ColorDecoding);
      }

      /// <summary>
      /// Зарегистрировать декодер для вида декодирования.
      /// </summary>
      /// <param name="route">Описание вида декодирования.</param>
      /// <param name="decoder">Декодер.</param>
      /// <returns>Регистрация произведена.</returns>
      protected bool RegisterDecoder(DecodingRoute route, DecodeHandler decoder)
      {
         // The first registration for a kind wins: a second call with the same route.Decoding
         // returns false and leaves both the route and its state unchanged. A fresh DecodingState
         // is created here, so any context must be set afterwards.
         lock (this)
         {
            int index = (byte)route.Decoding;
            if (DecodingRules[index] != null)
            {
               return false;
            }

            DecodingRules[index] = route;
            DecodingState state = new DecodingState() { Decoder = decoder };
            DecodingStates[index] = state;
            return true;
         }
      }

      /// <summary>
      /// Reads the state without locking, relying on the volatile flags; the kind must have been
      /// registered, since its state entry is otherwise null.
      /// </summary>
      public bool IsDecoded(FrameDecodings typeOfDecoding)
      {
         return DecodingStates[(byte)typeOfDecoding].IsDecoded;
      }

      public bool IsCompletelyDecoded()
      {
         return IsDecoded(ColorDecodingKeys.ColorDecoding);
      }

      public bool IsFailed(FrameDecodings typeOfDecoding)
      {
         return DecodingStates[(byte)typeOfDecoding].Failed;
      }

      public bool IsCompletelyFailed()
      {
         return IsFailed(ColorDecodingKeys.ColorDecoding);
      }
      #endregion

      #region Конструкторы и деструкторы

      /// <summary>
      /// Создание кадра и задание источника его данных.
      /// </summary>
      /// <param name="undecodedStreamArr">Буфер сырого кадра.</param>
      public FrameDecoderCore(UndecodedData undecodedStreamArr)
      {
         Source = undecodedStreamArr;
      }

      /// <summary>
      /// Использование в наследниках.
      /// </summary>
      protected FrameDecoderCore()
      {
      }
      #endregion

      #region Методы декодирования

      /// <summary>
      /// Получить результат декодирования полного кадра.
      /// </summary>
      /// <returns>Результат декодирования полного кадра</returns>
      public object GetDecodedData()
      {
         // Returns the payload only while the colour decoding is marked decoded; ReleaseBuffers
         // clears that flag, so after a release this returns null.
         if (DecodingStates[(byte)ColorDecodingKeys.ColorDecoding].IsDecoded)
         {
            return DecodedPayload;
         }

         return null;
      }

      public UndecodedData GetSource()
      {
         return Source;
      }

      /// <summary>
      /// Собственно декодирование кадра.
      /// </summary>
      /// <param name="typeOfDecoding">Тип декодирования.</param>
      /// <returns>Результат декодирования.</returns>
      protected DecodeStatus InvokeDecoder(FrameDecodings typeOfDecoding)
      {
         // Takes an item from the data pool into DecodedPayload before the handler runs; without a
         // pool DecodedPayload keeps its current value.
         if (GetDataBuffer() != null)
         {
            DecodedPayload = GetDataBuffer().Acquire();
         }

         DecodingState decodingInfo = DecodingStates[(byte)typeOfDecoding];
         // Раскодируем кадр.
         var result = decodingInfo.Decoder(decodingInfo.Context);
         if (result == DecodeStatus.Success)
         {
            decodingInfo.IsDecoded = true;

            // Отмечаем, что зависимые виды декодирования тоже выполнены.
            DecodingRoute route = DecodingRules[(byte)typeOfDecoding];
            // A successful route also marks every kind in its OutputDecodings as decoded, so later
            // DecodeFrame calls for those kinds return Success without decoding again.
            for (int i = 0; i < route.OutputDecodings.Length; i++)
            {
               DecodingStates[(byte)route.OutputDecodings[i]].IsDecoded = true;
            }

            // Если сурс существует, то вызываем Update.
            if (GetDataBuffer() != null)
            {
               if (_repeatedDecodingError && !SuppressRepeatWarning)
               {
                  sLoggerInstanceL.Warn(string.Format("*** Repeated frame decoding: NUMINSEQ ={0}, srcId={1}", FrameIdentity.NumInSeq, SourceId));
               }
               // Hands the payload back to the pool with Update; the flag set just before makes a
               // second successful update of the same frame log a warning.
               _repeatedDecodingError = true;
               GetDataBuffer().Update(DecodedPayload);
            }
         }
         else
         {
            decodingInfo.Failed = true;
            ErrorReporter.GetLogger("ErrorDecoder").Warn("Failed to proceed the frame " + FrameIdentity.NumInSeq + ".");
            
            // On failure the acquired pool item is disposed at once, and the Failed flag makes
            // every later DecodeFrame for this kind return Fail early.
            if (GetDataBuffer() != null)
            {
               GetDataBuffer().Dispose();
               SetDataBuffer(null);
            }
         }

         // If nothing holds the frame (pending count zero or below), the pool item is released
         // right after decoding instead of waiting for DecrementPendingCount.
         if (GetDataBuffer() != null && IsEnabled && GetPendingCount() <= 0)
         {
            GetDataBuffer().Dispose();
            SetDataBuffer(null);
         }
         return result;
      }

      protected void BeginDecoding(FrameDecodings typeOfDecoding)
      {
         // Waits until neither this kind nor any route using it as input is in progress, then
         // claims it. Under lock(this), a zero LockCount means free: that count and each input
         // kind's LockCount are raised and their ReadyEvents reset so others block. Otherwise a
         // ReadyEvent is created if missing, and the thread waits on it outside the lock and then
         // retries, since another waiter may win. Example: while the colour route with input
         // Partly runs, Partly's LockCount is 1, so a Partly request waits until EndDecoding sets
         // its event.
         bool enterFromL = false;
         while (!enterFromL)
         {
            DecodingState decodingInfo = DecodingStates[(byte)typeOfDecoding];
            lock (this)
            {
               if (decodingInfo.LockCount == 0)
               {
                  decodingInfo.LockCount++;

                  DecodingRoute route = DecodingRules[(byte)typeOfDecoding];
                  FrameDecodings[] summoningFrameDecodingArr = route.InputDecodings;
                  for (int i = 0; i < summoningFrameDecodingArr.Length; i++)
                  {
                     DecodingStates[(byte)summoningFrameDecodingArr[i]].LockCount++;
                  }

                  enterFromL = true;

                  if (decodingInfo.ReadyEvent != null)
                  {
                     decodingInfo.ReadyEvent.Reset();
                  }

                  for (int i = 0; i < DecodingRules[(byte)typeOfDecoding].InputDecodings.Length; i++)
                  {
                     if (DecodingStates[(byte)route.InputDecodings[i]].ReadyEvent != null)
                     {
                        DecodingStates[(byte)route.InputDecodings[i]].ReadyEvent.Reset();
                     }
                  }
                  break;
               }

               if (decodingInfo.ReadyEvent == null)
               {
                  decodingInfo.ReadyEvent = new ManualResetEvent(false);
               }
            }

            if (!enterFromL)
            {
               // Ожидаем окончания декодирования объекта, от которого зависит данный кадр.
               decodingInfo.ReadyEvent.WaitOne();
            }
         }
      }

      /// <summary>
      /// Undoes BeginDecoding: it lowers the kind's and each input's LockCount and sets their
      /// ReadyEvents so every waiter wakes and re-checks in BeginDecoding. It must be paired with
      /// exactly one prior BeginDecoding.
      /// </summary>
      protected void EndDecoding(FrameDecodings typeOfDecoding)
      {
         lock (this)
         {
            DecodingState decodingInfo = DecodingStates[(byte)typeOfDecoding];
            decodingInfo.LockCount--;

            DecodingRoute route = DecodingRules[(byte)typeOfDecoding];
            for (int i = 0; i < route.InputDecodings.Length; i++)
            {
               DecodingState sumDecodingInfo = DecodingStates[(byte)route.InputDecodings[i]];
               sumDecodingInfo.LockCount--;
               if (sumDecodingInfo.ReadyEvent != null)
               {
                  sumDecodingInfo.ReadyEvent.Set();
               }
            }

            if (decodingInfo.ReadyEvent != null)
            {
               decodingInfo.ReadyEvent.Set();
            }
         }
      }

      /// <summary>
      /// Returns Fail without decoding when the kind has no route, has no context or has already
      /// failed. If the context has NeedLock, only one frame at a time may use it: InDecoding is
      /// claimed under lock(decoder), and other threads wait on CanDecodeWakeEvent. After
      /// BeginDecoding the decoded and failed flags are checked again, because another thread may
      /// have finished this kind while this one waited. Only then is the handler invoked, with
      /// OnFrameDecoded raised on success.
      /// </summary>
      public DecodeStatus DecodeFrame(FrameDecodings typeOfDecoding)
      {
         DecodeStatus result = DecodeStatus.Fail;
         try
         {
            if (DecodingRules[(byte)typeOfDecoding] == null)
            {
               return DecodeStatus.Fail;
            }

            DecoderBase decoder = DecodingStates[(byte)typeOfDecoding].Context;
            if (decoder == null)
            {
               return DecodeStatus.Fail;
            }

            if (IsFailed(typeOfDecoding))
            {
               return DecodeStatus.Fail;
            }

            if (decoder.NeedLock)
            {
               bool enteredL = false;
               while (!enteredL)
               {
                  lock (decoder)
                  {
                     if (!decoder.InDecoding)
                     {
                        decoder.InDecoding = true;
                        enteredL = true;
                        if (decoder.CanDecodeWakeEvent != null)
                           decoder.CanDecodeWakeEvent.Reset();
                     }
                     else
                     {
                        if (decoder.CanDecodeWakeEvent == null)
                           decoder.CanDecodeWakeEvent = new ManualResetEvent(false);
                     }
                  }

                  if (!enteredL)
                  {
                     decoder.CanDecodeWakeEvent.WaitOne();
                  }
               }
            }
            try
            {
               // A context being deleted is not used; the finally below still releases InDecoding.
               if (decoder.Deleting)
               {
                  return DecodeStatus.Fail;
               }

               // Входим в критическую секцию
               BeginDecoding(typeOfDecoding);
               try
               {
                  if (IsDecoded(typeOfDecoding)) // Успешно закончен
                  {
                     result = DecodeStatus.Success;
                  }
                  else if (IsFailed(typeOfDecoding))
                  {
                     result = DecodeStatus.Fail;
                  }
                  else
                  {
                     // Deleting is checked again after the wait in BeginDecoding; returning here
                     // still runs EndDecoding and the context release in the finally blocks.
                     if (decoder.Deleting)
                     {
                        return DecodeStatus.Fail;
                     }
                     result = InvokeDecoder(typeOfDecoding);
                     if (result == DecodeStatus.Success)
                     {
                        OnFrameDecoded(typeOfDecoding);
                     }
                  }
               }
               finally
               {
                  // Выходим из критической секции
                  EndDecoding(typeOfDecoding);
               }
            }
            finally
            {
               // Clears InDecoding and wakes threads waiting for this context, even when decoding
               // threw.
               if (decoder.NeedLock)
               {
                  lock (decoder)
                  {
                     decoder.InDecoding = false;

                     if (decoder.CanDecodeWakeEvent != null)
                     {
                        decoder.CanDecodeWakeEvent.Set();
                     }
                  }
               }
            }
         }
         catch (ThreadAbortException)
         {
            throw;
         }
         catch (OutOfMemoryException theException)
         {
            // Out of memory is logged, but the kind is not marked failed, so a later call may try
            // again; result keeps whatever value it had.
            ErrorReporter.LogException(theException, "Reset.");
         }
         catch (FrameException theException)
         {
            // This and any other exception mark the kind failed, so later calls return Fail
            // without decoding.
            result = DecodeStatus.Fail;
            DecodingStates[(byte)typeOfDecoding].Failed = true;
            ErrorHandler.WriteError(this, theException, "");
         }
         catch (Exception theException)
         {
            result = DecodeStatus.Fail;
            DecodingStates[(byte)typeOfDecoding].Failed = true;
            ErrorHandler.WriteError(this, theException, "Unknown error when decoding a frame.");
         }
         return result;
      }

      /// <summary>
      /// Hook for subclasses, called after a successful decode while the BeginDecoding claim is
      /// still held.
      /// </summary>
      protected virtual void OnFrameDecoded(FrameDecodings typeOfDecoding)
      {
      }
      #endregion
      
      #region Методы разрушения

      private void DestructBuffers()
      {
         lock (this)
         {         
            if (IsEnabled)
            {
               // Reads as count == 0, or a negative count with some buffer still set, because &&
               // binds tighter than ||. Setting -1 marks the frame released, so
               // DecrementPendingCount no longer subtracts from it.
               if (_referenceCountL == 0 || _referenceCountL < 0 && (DecodedPayload != null || StreamBytes != null || ExtraBytes != null || AuxiliaryBytes != null || MetaBytes != null))
               {
                  _referenceCountL = -1;
                  ReleaseBuffers();
               }
            }
         }
      }

      /// <summary>
      /// Disposes and nulls each pool wrapper that is set, and nulls its paired field. It also
      /// clears the colour decoding's decoded flag so GetDecodedData no longer returns the released
      /// payload. An override that skips the base leaves these buffers in place.
      /// </summary>
      protected virtual void ReleaseBuffers()
      {
         if (GetDataBuffer() != null)
         {
            GetDataBuffer().Dispose();
            SetDataBuffer(null);
         }

         DecodedPayload = null;

         DecodingStates[(byte)ColorDecodingKeys.ColorDecoding].IsDecoded = false;

         if (GetFirstBuffer() != null)
         {
            GetFirstBuffer().Dispose();
            SetFirstBuffer(null);
         }

         StreamBytes = null;

         if (GetSecondBuffer() != null)
         {
            GetSecondBuffer().Dispose();
            SetSecondBuffer(null);
         }

         ExtraBytes = null;

         if (GetThirdBuffer() != null)
         {
            GetThirdBuffer().Dispose();
            SetThirdBuffer(null);
         }

         AuxiliaryBytes = null;
         
         if (GetFourthBuffer() != null)
         {
            GetFourthBuffer().Dispose();
            SetFourthBuffer(null);
         }

         MetaBytes = null;
      }

      public void DestructBuffersUpdated()
      {
         lock (this)
         {
            DestructBuffers();
         }
      }

      string ILoggable.GetFormattedLogStr(string msg)
      {
         // Prefixes each log message with the source, the concrete type name, the raw length (0
         // without a source) and the sequence ids.
         int length = Source == null ? 0: Source.Length;
         return string.Format("SrcId = {0}, FrameType = {1}, UndecodedLength = {2} SeqId = {3} NumInSeq = {4}\n{5}", 
            SourceId, GetType().Name, length, FrameIdentity.SeqId, FrameIdentity.NumInSeq, msg);
      }

      Logger ILoggable.LoggerInstance
      {
         get { return sLoggerInstanceL; }
      }
      #endregion

      #region Заполнение кадра

      /// <summary>
      /// Задать сведения о кадре.
      /// </summary>
      /// <param name="rawFrame">Сырой кадр.</param>
      public void SetFrameInfo(RawFrameWrapper rawFrame)
      {
         // Copies identity, timestamps and dependency count from the raw frame; FrameIdentity is
         // assigned field by field.
         FrameIdentity.SeqId = rawFrame.Id.SeqId;
         FrameIdentity.NumInSeq = rawFrame.Id.NumInSeq;
         TimeStamp = rawFrame.TimeStamp;
         ReceivedTime = rawFrame.ReceivedTime;
         DependenciesCount = rawFrame.DependenciesCount;
      }

      /// <summary>
      /// Задать буферы кадра.
      /// </summary>
      public void SetBuffers(DataBuffers<object> dataBuffers, BytesBuffers firstBuffers, BytesBuffers secondBuffers, BytesBuffers thirdBuffers, BytesBuffers fourthBuffers)
      {
         // Wraps each pool in a new ItemDataBuffer, replacing the wrappers this frame held before.
         SetDataBuffer(new ItemDataBuffer<object>(dataBuffers));
         SetFirstBuffer(new ItemDataBuffer<byte[]>(firstBuffers));
         SetSecondBuffer(new ItemDataBuffer<byte[]>(secondBuffers));
         SetThirdBuffer(new ItemDataBuffer<byte[]>(thirdBuffers));
         SetFourthBuffer(new ItemDataBuffer<byte[]>(fourthBuffers));
      }
      #endregion

      /// <summary>
      /// Состояние одного вида декодирования.
      /// </summary>
      public class DecodingState
      {
         /// <summary>
         /// Decoder context set by SetDecodeContext and passed to Decoder; DecodeFrame also uses it
         /// to serialize frames that share it.
         /// </summary>
         public DecoderBase Context;

         public volatile bool IsDecoded;

         public volatile bool Failed;

         /// <summary>
         /// Number of in-progress decodings that use this kind as target or input; changed only
         /// under the frame's lock in BeginDecoding and EndDecoding.
         /// </summary>
         public int LockCount;

         /// <summary>
         /// Created lazily by the first thread that has to wait; reset when a decoding claims the
         /// kind and set when it ends.
         /// </summary>
         public ManualResetEvent ReadyEvent;

         public DecodeHandler Decoder;
      }
   }
}

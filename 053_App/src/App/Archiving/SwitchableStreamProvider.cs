/*
 * Lets a derived class swap the frame source behind a running stream provider. SetActive only
 * records a pending source under a lock and raises a volatile flag; RunReadLoop sees the flag and
 * returns, and the next ConnectActiveSource installs the pending source before connecting. Frames
 * read from the current source are passed on as video or sound frames, and the derived class hooks
 * in after each read attempt and after each failed connect.
 */
namespace App.Archiving
{
    using System.Threading;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Frames.Video;
    using Gardalor.Frames.Sound;
    using AppServices;

    /// <summary>
    /// Базовый класс для мостов.
    /// </summary>
    public abstract class SwitchableStreamProvider : StreamProviderBase
    {
        /// <summary>
        /// Set by SetActive and cleared on swap; volatile so the read loop sees it without taking
        /// the lock.
        /// </summary>
        private volatile bool _isStrategyChanged;
        /// <summary>
        /// Null until the first ConnectActiveSource installs a pending source, so SetActive must
        /// run before the first connect.
        /// </summary>
        private IFrameSource _strategy;
        private IFrameSource _newStrategyToUse;

        /// <summary>
        /// Метод, вызываемый после каждой попытки чтения кадра.
        /// </summary>
        /// <param name="origin">Объект, в котором произошло событие.</param>
        protected abstract void OnBeforeFrameRead(IFrameSource origin);

        /// <summary>
        /// Метод, срабатывающий при неудачной попытке подключения к потоку.
        /// </summary>
        /// <param name="origin">Объект, в котором произошло событие.</param>
        protected abstract void OnConnectFailed(IFrameSource origin);

        private readonly object _newStrategyLock = new object();

        /// <summary>
        /// Создает объект моста.
        /// </summary>
        /// <param name="connectionParams">Параметры подключения.</param>
        /// <param name="subStreamParams">Параметры Видеопотока.</param>
        protected SwitchableStreamProvider(ConnectionParameters connectionParams, SubStreamParameters subStreamParams) : base(connectionParams, subStreamParams)
        {
            _isStrategyChanged = false;
        }

        /// <inheritdoc/>
        protected override bool ConnectActiveSource()
        {
            lock (_newStrategyLock)
            {
                if (_isStrategyChanged)
                {
                    // The swap happens only here, at connect time, so the source being read is not
                    // replaced in the middle of RunReadLoop.
                    _strategy = _newStrategyToUse;
                    _newStrategyToUse = null;
                    _isStrategyChanged = false;
                }
            }

            var result = _strategy.IsRecording();
            if (!result)
            {
                // The derived class may call SetActive here, and the new source is used on the
                // next connect attempt.
                OnConnectFailed(_strategy);
            }

            return result;
        }

        /// <inheritdoc/>
        protected override void DisconnectActiveSource()
        {
            _strategy.Reset();
        }

        /// <inheritdoc/>
        protected override void RunReadLoop(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested && !_isStrategyChanged)
            {
                var wrappedFrame = _strategy.GetCurrentFrame();
                // GetCurrentFrame can block, so cancellation is checked again before the frame is
                // dispatched.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                // Called even when no frame arrived, so switching checks keep running while a
                // source is silent.
                OnBeforeFrameRead(_strategy);

                if (wrappedFrame == null)
                {
                    // A 5 ms pause keeps an empty source from spinning the loop.
                    Thread.Sleep(5);
                    continue;
                }

                // Frames that are neither video nor sound are dropped.
                if (wrappedFrame.IsVideoFrame())
                {
                    OnVideoFrameReadComplete((RawVideoFrame)wrappedFrame.Frame);
                }
                else if (wrappedFrame.IsSoundFrame())
                {
                    OnSoundFrameReadComplete((RawSoundFrame)wrappedFrame.Frame);
                }
            }
        }

        /// <inheritdoc/>
        protected override string GetEndpointAddress()
        {
            return _strategy.GetName();
        }

        /// <summary>
        /// Устанавливает стратегию, которая станет активной при следующем подключении.
        /// </summary>
        /// <param name="strategy">Активная стратегия.</param>
        protected void SetActive(IFrameSource strategy)
        {
            lock (_newStrategyLock)
            {
                _newStrategyToUse = strategy;
                _isStrategyChanged = true;
            }
        }
    }
}

using Gardalor.Frames.Sound;
using Gardalor.RealTimeFrameProviding;
using System.Threading;

namespace Mp4Boxes
{
    /// <summary>
    ///     Класс общей реализации плеера аудио
    /// </summary>
    public abstract class SoundFrameReceiverBase : CameraStreamBase
    {
        #region Переменные

        /// <summary>
        ///     Объект синхронизации для вывода звука
        /// </summary>
        protected readonly FrameQueue soundFrameBuffer = new FrameQueue(2);

        #endregion
        #region Методы, предназначенные для переопределения в наследниках

        /// <summary>
        ///     Обработать звуковой кадр из буфера
        /// </summary>
        protected abstract void OnSoundFrame2(RawSoundFrame frame);

        #endregion
        #region Конструкторы

        /// <summary>
        ///     Класс общей реализации плеера аудио
        /// </summary>
        protected SoundFrameReceiverBase(ConnectionParameters connectionParameters, SubStreamParameters parameters) : base(connectionParameters, parameters)
        {
        }

        #endregion
        #region Переопределенные методы

        /// <summary>
        ///     Получить аудио кадры с устройства
        /// </summary>
        protected override void _ReceiveFrames(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested && !StopRequested)
            {
                // If no frame arrives within 1000 ms, null is returned and the receive loop ends.
                RawSoundFrame rawSoundFrame = soundFrameBuffer.Wait(1000);
                if (rawSoundFrame == null)
                {
                    break;
                }

                OnSoundFrame2(rawSoundFrame);
            }
        }

        /// <summary>
        ///     Отправить фрейм для вывода
        /// </summary>
        protected override void OnSoundFrame(RawSoundFrame frame)
        {
            // Incoming frames are queued here and handed to OnSoundFrame2 on the receive loop's
            // thread.
            soundFrameBuffer.Write222(frame);
        }

        #endregion
        #region Методы

        /// <summary>
        ///     Очистить буфер звуковых кадров
        /// </summary>
        protected void ClearSoundBuffer()
        {
            soundFrameBuffer.Reset();
        }
        #endregion
    }
}

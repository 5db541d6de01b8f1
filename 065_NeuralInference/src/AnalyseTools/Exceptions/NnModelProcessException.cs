using System;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;

namespace AnalyseTools.Exceptions
{
    /// <summary>
    /// Класс, описывающий исключение при обработке выходов нейросети
    /// </summary>
    [Serializable]
    [DiagnosticInfo]
    public class NnModelProcessException : Exception
    {
        /// <summary>
        /// Инициализация класса <see cref="NnModelProcessException"/>.
        /// </summary>
        public NnModelProcessException()
        {
            // ignored
        }

        /// <summary>
        /// Инициализация класса <see cref="NnModelProcessException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public NnModelProcessException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализация класса <see cref="NnModelProcessException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Исключение, вызвавшее текущее исключение.</param>
        public NnModelProcessException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

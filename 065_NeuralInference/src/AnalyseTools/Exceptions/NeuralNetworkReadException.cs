using System;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;

namespace AnalyseTools.Exceptions
{
    /// <summary>
    /// Класс, описывающий исключение при загрузке нейросети
    /// </summary>
    [Serializable]
    [DiagnosticInfo]
    public class NeuralNetworkReadException : Exception
    {
        /// <summary>
        /// Инициализация класса <see cref="NeuralNetworkReadException"/>.
        /// </summary>
        public NeuralNetworkReadException()
        {
            // ignored
        }

        /// <summary>
        /// Инициализация класса <see cref="NeuralNetworkReadException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public NeuralNetworkReadException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализация класса <see cref="NeuralNetworkReadException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Исключение, вызвавшее текущее исключение.</param>
        public NeuralNetworkReadException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

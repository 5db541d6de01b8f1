using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    ///   Исключение для случая ошибки отправки пакетов.
    /// </summary>
    [Serializable]
    class UdpSendException : Exception
    {
        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="UdpSendException"/>
        ///   с указанным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public UdpSendException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="UdpSendException"/>
        ///   с указанным сообщением об ошибке и внутренним исключением.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутреннее исключение.</param>
        public UdpSendException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="UdpSendException"/>
        ///   с сериализованными данными.
        /// </summary>
        /// <param name="info">
        ///   Объект <see cref="SerializationInfo"/>, содержащий сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        ///   Объект <see cref="StreamingContext"/>, содержащий контекстные сведения об источнике или получателе.
        /// </param>
        protected UdpSendException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}

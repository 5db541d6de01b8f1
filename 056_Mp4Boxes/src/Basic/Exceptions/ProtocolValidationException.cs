using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    ///   Исключение для случая отсутствия протокола.
    /// </summary>
    [Serializable]
    public class ProtocolValidationException : ApplicationException
    {
        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ProtocolValidationException"/>
        ///   с указанным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public ProtocolValidationException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ProtocolValidationException"/>
        ///   с указанным сообщением об ошибке и внутренним исключением.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутреннее исключение.</param>
        public ProtocolValidationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ProtocolValidationException"/>
        ///   с сериализованными данными.
        /// </summary>
        /// <param name="info">
        ///   Объект <see cref="SerializationInfo"/>, содержащий сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        ///   Объект <see cref="StreamingContext"/>, содержащий контекстные сведения об источнике или получателе.
        /// </param>
        protected ProtocolValidationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}

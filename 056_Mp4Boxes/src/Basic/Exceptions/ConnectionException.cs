using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    ///   Исключение для процедуры установки соединения.
    /// </summary>
    [Serializable]
    public class ConnectionException : ApplicationException
    {
        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ConnectionException" />
        ///   с указанным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public ConnectionException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ConnectionException" />
        ///   и указанными сообщением об ошибке и внутренней ошибкой.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутренняя ошибка.</param>
        public ConnectionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ConnectionException" />
        ///   с сериализованными данными.
        /// </summary>
        /// <param name="info">
        ///   Объект <see cref="SerializationInfo" />, содержащий сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        ///   Объект <see cref="StreamingContext" />, содержащий контекстные сведения об источнике или получателе.
        /// </param>
        protected ConnectionException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}

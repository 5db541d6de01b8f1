using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    ///   Исключение для процедуры парсинга для заданного формата.
    /// </summary>
    [Serializable]
    public class ParsingException : ApplicationException
    {
        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ParsingException"/>
        ///   с указанным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public ParsingException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ParsingException"/>
        ///   с указанным сообщением об ошибке и внутренним исключением.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутренее исключение.</param>
        public ParsingException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="ParsingException"/>
        ///   с сериализатором данных.
        /// </summary>
        /// <param name="info">
        ///   Объект <see cref="SerializationInfo"/>, содержащий сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        ///   Объект <see cref="StreamingContext"/>, содержащий контекстные сведения об источнике или получателе.
        /// </param>
        protected ParsingException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}

using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    ///   Исключение для процедуры поиска следующего элемента
    ///   последовательности.
    /// </summary>
    [Serializable]
    public class EmptySequenceException : ApplicationException
    {
        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="EmptySequenceException" />
        ///   с указанным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public EmptySequenceException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="EmptySequenceException" />
        ///   и указанными сообщением об ошибке и внутренней ошибкой.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутренняя ошибка.</param>
        public EmptySequenceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="EmptySequenceException" />
        ///   с сериализованными данными.
        /// </summary>
        /// <param name="info">
        ///   Объект <see cref="SerializationInfo" />, содержащий сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        ///   Объект <see cref="StreamingContext" />, содержащий контекстные сведения об источнике или получателе.
        /// </param>
        protected EmptySequenceException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}

using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    ///   Исключение для ошибки превышения размера данных.
    /// </summary>
    [Serializable]
    public class DataSizeOutOfRangeException : ApplicationException
    {
        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="DataSizeOutOfRangeException" />
        ///   с указанным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Ссобщение об ошибке.</param>
        public DataSizeOutOfRangeException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="DataSizeOutOfRangeException" />
        ///   и указанными сообщением об ошибке и внутренней ошибкой.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутренняя ошибка.</param>
        public DataSizeOutOfRangeException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="DataSizeOutOfRangeException" />
        ///   с сериализованными данными.
        /// </summary>
        /// <param name="info">
        ///   Объект <see cref="SerializationInfo" />, содержащий сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        ///   Объект <see cref="StreamingContext" />, содержащий контекстные сведения об источнике или получателе.
        /// </param>
        protected DataSizeOutOfRangeException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}

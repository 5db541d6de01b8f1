using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    ///   Исключение для процедуры загрузки файла.
    /// </summary>
    [Serializable]
    public class HttpFileDownloaderException : ApplicationException
    {
        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="HttpFileDownloaderException" />
        ///   с указанным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public HttpFileDownloaderException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="HttpFileDownloaderException" />
        ///   с указанным сообщением об ошибке и сообщением внутреннего исключения.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Внутреннее исключение.</param>
        public HttpFileDownloaderException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///   Инициализирует новый экземпляр класса <see cref="HttpFileDownloaderException" />
        ///   с сериализованными данными.
        /// </summary>
        /// <param name="info">
        ///   Объект <see cref="SerializationInfo" />, содержащий сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        ///   Объект <see cref="StreamingContext" />, содержащий контекстные сведения об источнике или получателе.
        /// </param>
        protected HttpFileDownloaderException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}

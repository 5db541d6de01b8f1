using Basic.Parsing.TransportLevel.Custom;

namespace Mp4Boxes
{
    /// <summary>
    /// Кастомный заголовок
    /// </summary>
    public class CustomHeaderContext
    {
        /// <summary>
        /// Кастомный заголовок
        /// </summary>
        CustomHeaderBase _dataHeader;

        /// <summary>
        /// Буфер, содержащий кастомный заголовок в виде массива байт
        /// </summary>
        ByteBuffer _buffer;

        /// <summary>
        /// The header and buffer are stored by reference, not copied.
        /// </summary>
        public CustomHeaderContext(CustomHeaderBase dataHeader, ByteBuffer buffer)
        {
            SetHeader(dataHeader);
            SetData(buffer);
        }

        /// <summary>
        /// Получить данные кастомного заголовка.
        /// </summary>
        public CustomHeaderBase GetHeader()
        {
            return _dataHeader;
        }

        /// <summary>
        /// Установить данные кастомного заголовка
        /// </summary>
        public void SetHeader(CustomHeaderBase dataHeader)
        {
            _dataHeader = dataHeader;
        }

        /// <summary>
        /// Получить буфер кастомного заголовка
        /// </summary>
        public ByteBuffer GetData()
        {
            return _buffer;
        }

        /// <summary>
        /// Установить буфер кастомного заголовка
        /// </summary>
        public void SetData(ByteBuffer buffer)
        {
            _buffer = buffer;
        }
    }
}

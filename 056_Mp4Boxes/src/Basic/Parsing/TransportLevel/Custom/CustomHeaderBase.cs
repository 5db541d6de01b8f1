using System;

namespace Basic.Parsing.TransportLevel.Custom
{
    [Serializable]
    public abstract class CustomHeaderBase
    {
        /// <summary>
        /// Минимальное количество байт для определения корректности заголовка
        /// </summary>
        public abstract int MinRecievedBytes { get; }

        /// <summary>
        /// Байты сигнатуры
        /// </summary>
        public abstract byte[] Signature { get; }

        /// <summary>
        /// Возвращает флаг, корректен ли заголовок
        /// </summary>
        public abstract bool IsCorrect();

        /// <summary>
        /// Идентификатор канала
        /// </summary>
        public int ChannelIndex { get; protected set; }

        /// <summary>
        /// Устарело от 03.12.2014, оставлено для совместимости. Используй поле Signature
        /// </summary>
        [Obsolete("Устарело от 03.12.2014, оставлено для совместимости. Используй поле Signature")]
        public byte[] HeaderId { get; protected set; }

        /// <summary>
        /// Длина заголовка
        /// </summary>
        public int HeaderLength { get; protected set; }

        /// <summary>
        /// Длина полезной нагрузки
        /// </summary>
        public int PayloadLength { get; protected set; }

        /// <summary>
        /// Длина пакета (Общая длина заголовка и полезной нагрузки)
        /// </summary>
        public int PacketLength { get; protected set; }

        /// <summary>
        /// Этот пакет первый в кадре
        /// </summary>
        public bool IsFirstPacketInFrame { get; protected set; }

        /// <summary>
        /// Длина кадра, к которому принадлежит пакет
        /// </summary>
        public int FrameLength { get; protected set; }

        /// <summary>
        /// Номер кадра к которому привадлежит пакет
        /// </summary>
        public UInt32 FrameIndex { get; protected set; }

        /// <summary>
        /// Переводит заголовок в корректное (определяет ли в данном массиве байт первый пакет)
        /// Должен быть определен для переопределенного потомка
        /// </summary>
        public void Initialize(byte[] buff, int offset)
        {
            // Fields are reset first, so any value a subclass leaves unset reads as zero or null
            // rather than keeping a value from the previous packet.
            CleanHeader();
            _Initialize(buff, offset);
        }

        /// <summary>
        /// Fills the header fields from buff at offset. Callers then check IsCorrect before
        /// trusting them.
        /// </summary>
        protected abstract void _Initialize(byte[] buff, int offset);

        /// <summary>
        /// Resets every field read from a packet. Subclasses that add their own fields can override
        /// this to clear those as well.
        /// </summary>
        protected virtual void CleanHeader()
        {
            ChannelIndex = 0;
            HeaderId = null;
            HeaderLength = 0;
            PayloadLength = 0;
            PacketLength = 0;
            IsFirstPacketInFrame = false;
            FrameLength = 0;
            FrameIndex = 0;
        }
    }
}

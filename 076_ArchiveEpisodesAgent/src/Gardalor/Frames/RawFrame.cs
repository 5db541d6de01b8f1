using System;

namespace Gardalor.Frames {
    /// <summary>
    /// Сырой кадр.
    /// Абстрактный класс родитель для всех необработанных кадров в системе.
    /// Необходим для механизма передачи "сырых" данных по потокам и по архиву.
    /// Все методы, отвечающие за обработку "сырых" фреймов, должны со-здавать
    /// экземпляры наследников данного класса.
    /// Структура наследников "сырых" кадров телодления, звука и событий описана
    /// в соответствующих файлах.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public abstract class RawFrame {
        /// <summary>
        /// Время захвата кадра
        /// </summary>
        public DateTime TimeStamp;
        
        /// <summary>
        /// Возвращает и устанавливает ссылку на необработанные данные.
        /// </summary>
        public IReferencedBytes UndecodedRefData { get; set; }
    }
}

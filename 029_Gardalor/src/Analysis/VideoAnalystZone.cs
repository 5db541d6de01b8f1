using Gardalor.Common;
using System;

namespace Gardalor.Analysis
{
    /// <summary>
    /// Представляет запись зоны работы видеоаналитика.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class VideoAnalystZone
    {
        /// <summary>
        /// Инициализирует класс самой маленькой возможной зоной работы видеоаналитика.
        /// </summary>
        /// <param name="id">GUID зоны.</param>
        /// <param name="name">Название зоны.</param>
        public VideoAnalystZone(Guid id, string name)
        {
            // Neither argument is checked, so the name may be null or empty.
            _id = id;
            _name = name;
        }

        /// <summary>
        /// Возвращает GUID зоны работы видеоаналитика.
        /// </summary>
        public Guid Id
        {
            get
            {
                return _id;
            }
        }

        private readonly Guid _id;

        /// <summary>
        /// Возвращает название зоны.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        private readonly string _name;

        /// <summary>
        /// Returns Name as is. It can be null when the zone was built with a null name.
        /// </summary>
        public override string ToString() { return Name; }
    }
}

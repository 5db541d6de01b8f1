namespace Gardalor.NewArchive
{
    /// <summary>
    /// Способ поиска кадров в архиве
    /// </summary>
    public enum SearchTypes
    {
        /// <summary>
        /// поиск ближайшего по времени кадра
        /// </summary>
        Nearest = 0,

        /// <summary>
        /// поиск кадра с временем большим, чем на входе
        /// </summary>
        Greater = 1,

        /// <summary>
        /// поиск кадра с временем меньшим, чем на входе
        /// </summary>
        Less = 2,

        /// <summary>
        /// поиск кадра с временем большим или равным, чем на входе
        /// </summary>
        GreaterOrEqual = 4,

        /// <summary>
        /// поиск кадра с временем меньшим или равным, чем на входе
        /// </summary>
        LessOrEqual = 8,

        /// <summary>
        /// поиск ближайшего ключевого видеокадра по времени
        /// </summary>
        NearestIFrame = 16
    }
}

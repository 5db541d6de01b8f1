namespace Gardalor
{
    /// <summary>
    /// Фабрика буфера, который можно переиспользовать после обработки
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IReusableStorage<T>
    {
        /// <summary>
        /// Получить буфер
        /// </summary>
        /// <param name="size">Размер</param>
        /// <returns>Данные</returns>
        T[] AcquireData(int size);

        /// <summary>
        /// Освободить буфер
        /// </summary>
        /// <param name="array">Данные</param>
        void ReleaseData(T[] array);
    }
}

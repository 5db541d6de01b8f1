using System.Collections.Generic;

namespace ArchiveStorage
{
    /// <summary>
    /// Обеспечивает под разделения объема архива между несколькими доступными дисками в соответствии с указанными
    /// ограничениями.
    /// </summary>
    internal class UsageTally
    {
        /// <summary>
        /// All access to the dictionary goes through this lock, because Dictionary is not safe for
        /// concurrent writers.
        /// </summary>
        private readonly object syncLock = new object();

        /// <summary>
        /// Формат: индекс хранилища - фактический размер записанных данных.
        /// </summary>
        private readonly Dictionary<IArchiveStorage, long> usageByStorage = new Dictionary<IArchiveStorage, long>();

        /// <summary>
        /// Добавляет в хранилище информацию об объеме записанных данных.
        /// </summary>
        /// <param name="fileIndex">Указатель на файл с информацией о его размере и привязке к хранилищу архива.</param>
        /// <param name="length">Размер файла.</param>
        public void AddUsage(IArchiveStorage fileIndex, long length)
        {
            lock (syncLock)
            {
                // A null key is ignored rather than allowed to make the dictionary throw.
                if (fileIndex == null)
                {
                    return;
                }

                if (usageByStorage.ContainsKey(fileIndex))
                {
                    // Repeated calls for the same storage add up, so the value is a running total
                    // and not the last length.
                    usageByStorage[fileIndex] += length;
                    return;
                }

                usageByStorage.Add(fileIndex, length);
            }
        }

        /// <summary>
        /// Возвращает итератор на первый элемент в пары потока записи-размер последней записанной группы кадров
        /// (для адаптации размера группы кадров в потоке записи).
        /// </summary>
        public Dictionary<IArchiveStorage, long>.Enumerator GetUsageEnumerator()
        {
            lock (syncLock)
            {
                // The enumerator walks a copy taken under the lock, so AddUsage running on
                // another thread does not change it during iteration.
                return new Dictionary<IArchiveStorage, long>(usageByStorage).GetEnumerator();
            }
        }

        /// <summary>
        /// Возвращает размер последней записанной группы кадров для указанного потока записи. Если размер получить невозможно,
        /// <paramref name="size"/> будет указывать на 0.
        /// </summary>
        /// <param name="fileIndex">Указатель на поток записи для определения размера.</param>
        /// <param name="size">Размер последней записанной группы кадров. Определяется, если <paramref name="fileIndex"/> - значение из ключа
        /// хранилища</param>
        public bool TryGetUsage(IArchiveStorage fileIndex, out long size)
        {
            lock (syncLock)
            {
                // Returns false with size 0 when nothing has been recorded for this storage.
                return usageByStorage.TryGetValue(fileIndex, out size);
            }
        }
    }
}

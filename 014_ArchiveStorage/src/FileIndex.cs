/*
 * Keeps one value per file in three nested dictionaries keyed by archive key, folder id and file
 * id, so a lookup walks the three levels and fails at the first missing key. Store creates the
 * inner buckets on demand and replaces an existing value for the same file. Remove deletes the
 * file and drops a folder bucket once it is empty, which lets CountFiles report 0 for that folder.
 * Enumerate walks all three levels lazily and yields each stored location with its value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    /// <summary>
    /// Индекс значений по ключу архива, папке и файлу.
    /// </summary>
    class FileIndex<TValue>
    {
        /// <summary>
        /// Ключ архива
        /// </summary>
        readonly Dictionary<ArchiveKey, DescriptionBucket<TValue>> Caches = new Dictionary<ArchiveKey, DescriptionBucket<TValue>>();

        /// <summary>
        /// Группировка
        /// </summary>
        /// <typeparam name="TBucketValue"></typeparam>
        class DescriptionBucket<TBucketValue>
        {
            /// <summary>
            /// folderId
            /// </summary>
            public readonly Dictionary<Guid, FolderBucket<TBucketValue>> folders = new Dictionary<Guid, FolderBucket<TBucketValue>>();
        }

        /// <summary>
        /// Группировка
        /// </summary>
        /// <typeparam name="TFileValue"></typeparam>
        class FolderBucket<TFileValue>
        {
            /// <summary>
            /// fileId
            /// </summary>
            public readonly Dictionary<Guid, KeyValuePair<FileLocation, TFileValue>> files = new Dictionary<Guid, KeyValuePair<FileLocation, TFileValue>>();
        }

        /// <summary>
        /// Регистрация
        /// </summary>
        /// <param name="location"></param>
        /// <param name="value"></param>
        public void Store(IItemLocation location, TValue value)
        {
            // The archive-key and folder buckets are created the first time a file under them is
            // stored.
            if (!Caches.TryGetValue(location.Description, out DescriptionBucket<TValue> bucket))
            {
                bucket = new DescriptionBucket<TValue>();
                Caches.Add(location.Description, bucket);
            }

            if (!bucket.folders.TryGetValue(location.FolderId, out FolderBucket<TValue> folder))
            {
                folder = new FolderBucket<TValue>();
                bucket.folders.Add(location.FolderId, folder);
            }

            // The indexer replaces any value already stored for this file id, so storing the same
            // location twice keeps only the latest value. The cast requires location to be a
            // FileLocation, and it is kept so Enumerate can return it.
            folder.files[location.FileId] = new KeyValuePair<FileLocation, TValue>((FileLocation)location, value);
        }

        /// <summary>
        /// Выдача
        /// </summary>
        /// <param name="location"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryRetrieve(IItemLocation location, out TValue value)
        {
            // value is the type's default whenever any of the three levels has no entry.
            value = default;
            if (!Caches.TryGetValue(location.Description, out DescriptionBucket<TValue> bucket))
            {
                return false;
            }

            if (!bucket.folders.TryGetValue(location.FolderId, out FolderBucket<TValue> folder))
            {
                return false;
            }

            if (!folder.files.TryGetValue(location.FileId, out var entry))
            {
                return false;
            }

            value = entry.Value;
            return true;
        }

        /// <summary>
        /// Удаление
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public bool Remove(IItemLocation location)
        {
            if (!Caches.TryGetValue(location.Description, out DescriptionBucket<TValue> bucket))
            {
                return false;
            }

            if (!bucket.folders.TryGetValue(location.FolderId, out FolderBucket<TValue> folder))
            {
                return false;
            }

            if (!folder.files.TryGetValue(location.FileId, out _))
            {
                return false;
            }

            // The entry is known to exist here, so result is true. An emptied folder bucket is
            // then dropped, while an archive-key bucket left with no folders stays in Caches and
            // yields nothing in Enumerate.
            bool result = folder.files.Remove(location.FileId);
            if (folder.files.Count == 0)
            {
                bucket.folders.Remove(location.FolderId);
            }

            return result;
        }

        /// <summary>
        /// Перебор
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<FileLocation, TValue>> Enumerate()
        {
            // The iterator runs only as the caller enumerates it. A Store or Remove during that
            // time changes the dictionaries being walked, and Dictionary's enumerator then throws
            // InvalidOperationException. The order follows the dictionaries and is not sorted.
            foreach (KeyValuePair<ArchiveKey, DescriptionBucket<TValue>> item in Caches)
            {
                foreach (KeyValuePair<Guid, FolderBucket<TValue>> folderCach in item.Value.folders)
                {
                    foreach (KeyValuePair<Guid, KeyValuePair<FileLocation, TValue>> header in folderCach.Value.files)
                    {
                        yield return new KeyValuePair<FileLocation, TValue>(header.Value.Key, header.Value.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Количество файлов для указанного ключа архива и папки.
        /// </summary>
        /// <param name="description">Ключ архива</param>
        /// <param name="folderId">Идентификатор папки файла</param>
        /// <returns>Количество файлов, 0 - если информация не найдена</returns>
        public int CountFiles(ArchiveKey description, Guid folderId)
        {
            if (!Caches.TryGetValue(description, out DescriptionBucket<TValue> bucket))
            {
                return 0;
            }

            if (!bucket.folders.TryGetValue(folderId, out FolderBucket<TValue> folder))
            {
                return 0;
            }

            // A folder whose last file was removed has no bucket, so it gives 0 through the
            // earlier return rather than through an empty count.
            return folder.files.Count;
        }
    }
}

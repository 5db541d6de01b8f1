using Gardalor.NewArchive;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ArchiveStorage
{
    /// <summary>
    /// Содержит методы для управления дисковым хранилищем архива в соответствии с дисковой архитектурой.
    /// </summary>
    internal class HddArchiveDrive : IArchiveStorage
    {
        private readonly Gardalor.NewArchive.StorageDriveInfo storageDriveInfo;
        private readonly IDriveUsageProvider driveUsage;
        private readonly bool isReadonly;
        private readonly ArchiveCommon.ArchiveSettings storageContext;
        private readonly int recordingBufferSize;

        /// <summary>
        /// Информация о хранилище.
        /// </summary>
        public StorageDriveInfo Drive()
        {
            return storageDriveInfo;
        }

        /// <summary>
        /// Объект, вычисляющий сколько места занимает архив на диске.
        /// </summary>
        public IDriveUsageProvider DriveUsage()
        {
            return driveUsage;
        }

        /// <summary>
        /// Работать с диском исключительно в "чтении"
        /// </summary>
        public bool IsStorageAvailable()
        {
            // Returns the read-only flag, not whether the storage is reachable.
            return isReadonly;
        }

        /// <summary>
        /// Конструктор для экземпляров объекта, работающих одновременно на запись и на чтение.
        /// </summary>
        /// <param name="storageDriveInfo">Информация о хранилище.</param>
        /// <param name="occupiedSpace">Объект, вычисляющий сколько места занимает архив на диске</param>
        /// <param name="storageOccupanceCalculator">Объект асинхронного вычисления занятого на диске хранилища места</param>
        /// <param name="recordingBufferSize">Размер буфера записи</param>
        /// <param name="readonly">Работать с диском исключительно в "чтении"</param>
        /// <exception cref="System.ArgumentNullException">Пустой указатель на любой параметр.</exception>
        public HddArchiveDrive(StorageDriveInfo storageDriveInfo, IDriveUsageProvider occupiedSpace,
            ArchiveCommon.ArchiveSettings storageOccupanceCalculator, int recordingBufferSize, bool @readonly = false)
        {
            if (storageDriveInfo == null)
            {
                throw new ArgumentNullException(nameof(storageDriveInfo));
            }
            if (occupiedSpace == null)
            {
                // The name given to the exception differs from the parameter name occupiedSpace.
                throw new ArgumentNullException("externalArchiveOccupiedSpace");
            }
            this.storageDriveInfo = storageDriveInfo;
            driveUsage = occupiedSpace;
            // storageContext is not checked for null; TryGetAvailableSpaceInBytes then fails and
            // logs instead.
            storageContext = storageOccupanceCalculator;
            isReadonly = @readonly;
            this.recordingBufferSize = recordingBufferSize;
        }

        /// <summary>
        /// Возвращает время создания файла.
        /// </summary>
        /// <param name="fileId">Уникальный идентификатор файла.</param>
        public DateTime GetLastModifiedTime(IItemLocation fileId)
        {
            try
            {
                var fileInfo = new FileInfo(StoragePathBuilder
                    .GetArchiveFilePath(fileId, storageDriveInfo.StoragePath));
                // Reports the creation time, not the last write time; any error gives MinValue as
                // an "unknown" marker.
                return fileInfo.CreationTimeUtc;
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Открывает файл на чтение.
        /// </summary>
        /// <param name="fileId">Уникальный идентификатор файла.</param>
        public IArchiveStream GetFileState(IItemLocation fileId)
        {
            return ReadWriteFileStream.OpenRead(StoragePathBuilder.GetArchiveFilePath(fileId, storageDriveInfo.StoragePath),
                4096);
        }

        /// <summary>
        /// Открывает файл на чтение.
        /// </summary>
        /// <param name="fileId">Уникальный идентификатор файла.</param>
        public IArchiveStream GetFileState(IndexKey fileId)
        {
            return ReadWriteFileStream.OpenRead(StoragePathBuilder.GetArchiveIndexPath(fileId, storageDriveInfo.StoragePath),
                4096);
        }

        /// <summary>
        /// Открывает файл на запись. Если <paramref name="truncate"/> истинна, то файл создается заново.
        /// </summary>
        /// <param name="fileId">Уникальный идентификатор файла.</param>
        /// <param name="initialSize">Начальный размер файла в байтах.</param>
        /// <param name="truncate">Создать файл заново.</param>
        /// <exception cref="NewArchive.ArchiveInternalException">Поток записи был запущен в
        /// режиме "только чтение".</exception>
        public IArchiveWriter OpenWriteStream(IItemLocation fileId, long initialSize, bool truncate)
        {
            // Times only the path building and logs it when it exceeds the 1500 threshold passed
            // here.
            var watch = new SlowOperationLogger(1500);
            watch.Start("");
            var fullBBK = StoragePathBuilder.GetArchiveFilePath(fileId, storageDriveInfo.StoragePath);
            watch.Stop("StorageDriveHddUtils.GetFullName");
            // The read-only check comes after path building so that the error message can include
            // the full path.
            if (isReadonly)
            {
                throw new Gardalor.NewArchive.ArchiveInternalException(
                    $"Attempt to create a file stream for an archive file in Readonly mode, on the way {fullBBK}");
            }
            // truncate is passed through, so the caller chooses between recreating and reopening
            // an existing file.
            return ReadWriteFileStream.CreateWrite(fullBBK, initialSize, truncate, recordingBufferSize);
        }

        /// <summary>
        /// Открывает на запись файл индекса.
        /// </summary>
        /// <param name="fileId">Описание записи.</param>
        /// <param name="initialSize">Начальный размер индекса в байтах.</param>
        /// <exception cref="NewArchive.ArchiveInternalException">Поток записи был запущен в
        /// режиме "только чтение".</exception>
        public IArchiveWriter OpenWriteStream(IndexKey fileId, long initialSize)
        {
            var fullBBK = StoragePathBuilder.GetArchiveIndexPath(fileId, storageDriveInfo.StoragePath);
            if (isReadonly)
            {
                throw new Gardalor.NewArchive.ArchiveInternalException(
                    $"Attempt to create a file stream to write for an archive index in Readonly mode, on the way {fullBBK}");
            }

            return ReadWriteFileStream.CreateWrite(fullBBK, initialSize, false, recordingBufferSize);
        }

        /// <summary>
        /// Открывает на запись файл индекса папки с файлами.
        /// </summary>
        /// <param name="fileId">Описание записи.</param>
        /// <param name="initialSize">Начальный размер индекса в байтах.</param>
        /// <exception cref="NewArchive.ArchiveInternalException">Поток записи был запущен в
        /// режиме "только чтение".</exception>
        public IArchiveWriter OpenWriteStream(FolderLocation fileId, long initialSize)
        {
            var fullBBK = StoragePathBuilder.GetFolderIndexPath(fileId, storageDriveInfo.StoragePath);
            if (isReadonly)
            {
                throw new Gardalor.NewArchive.ArchiveInternalException(
                    $"Attempt to create a file stream to write to the folder index with archive files in Readonly mode, on the way {fullBBK}");
            }

            return ReadWriteFileStream.CreateWrite(fullBBK, initialSize, false, recordingBufferSize);
        }

        /// <summary>
        /// Открывает на чтение файл индекса папки с файлами.
        /// </summary>
        /// <param name="fileId">Описание записи.</param>
        private IArchiveStream OpenFolderIndexRead(FolderLocation fileId)
        {
            return ReadWriteFileStream.OpenRead(StoragePathBuilder.GetFolderIndexPath(fileId, storageDriveInfo.StoragePath),
                4096);
        }

        /// <summary>
        /// Пытается удалить файл. Может помочь при реализации логики перезаписи файла,
        /// т.к. при создании файла truncate=true можно закрыть существующий перезаписываемый файл
        /// и открыть его заново.
        /// </summary>
        /// <param name="fileId">Уникальный идентификатор файла.</param>
        /// <param name="removed">Статус выполнения операции, удален ли файл с диска.</param>
        public bool TryIsFileClosed(IItemLocation fileId, out bool removed)
        {
            // removed stays false both when the file was already missing and when deletion failed;
            // only the return value tells them apart.
            removed = false;
            if (isReadonly)
            {
                return false;
            }
            var fullBBK = string.Empty;
            try
            {
                var watch = new SlowOperationLogger(1500);
                watch.Start("");
                fullBBK = StoragePathBuilder.GetArchiveFilePath(fileId, storageDriveInfo.StoragePath);
                if (!File.Exists(fullBBK))
                {
                    // A missing file counts as success, so repeated deletes are harmless.
                    return true;
                }
                File.Delete(fullBBK);
                removed = true;
                watch.Stop("StorageDriveHdd.TryDeleteFile");
                return true;
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(
                    ex, $"Could not delete the archive file on the way {fullBBK}");
                return false;
            }
        }

        /// <summary>
        /// Попытка удалить индексный файл, записанный одновременно с файлом.
        /// </summary>
        /// <param name="fileId">Описание записи.</param>
        public bool CanRemoveFolder(IndexKey fileId)
        {
            // In read-only mode deletion is refused with false, unlike a missing file, which still
            // returns true.
            if (isReadonly)
            {
                return false;
            }
            var fullBBK = string.Empty;
            try
            {
                fullBBK = StoragePathBuilder.GetArchiveIndexPath(fileId, storageDriveInfo.StoragePath);

                if (File.Exists(fullBBK))
                {
                    File.Delete(fullBBK);
                }
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(
                    ex, $"Unable to delete archive index on the way {fullBBK}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Попытка удалить индекс папки с архивными файлами.
        /// </summary>
        /// <param name="fileId">Описание записи.</param>
        public bool RemoveFolderIndex(FolderLocation fileId)
        {
            if (isReadonly)
            {
                return false;
            }
            try
            {
                var fullBBK = StoragePathBuilder.GetFolderIndexPath(fileId, storageDriveInfo.StoragePath);

                if (!File.Exists(fullBBK))
                {
                    return true;
                }

                File.Delete(fullBBK);
                return true;
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, "Unable to remove the index for the archive file folder.");
                return false;
            }
        }

        /// <summary>
        /// Определяет объем доступного места на хранилище.
        /// </summary>
        /// <param name="result">Количестов свободного места в байтах.</param>
        public bool TryGetAvailableSpaceInBytes(out long result)
        {
            result = 0;
            try
            {
                // Free space comes from the drive that holds StoragePath, not from the archive's
                // own usage.
                result = storageContext.GetDriveInfo(Drive().StoragePath).AvailableFreeSpace;
                return true;
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, $"Could not find out free space for disk {Drive().StoragePath}");
                return false;
            }
        }


        /// <summary>
        /// Попытка удалить папку с архивом.
        /// </summary>
        /// <param name="t">Тип архива.</param>
        /// <param name="folderId">Идентификатор папки с архивом.</param>
        public bool HasFolderEntry(ArchiveKey t, Guid folderId)
        {
            // Despite its name this deletes the folder; Directory.Delete without recursion fails
            // on a non-empty folder, which is only logged.
            if (isReadonly)
            {
                return false;
            }
            var path = string.Empty;
            try
            {
                path = StoragePathBuilder.GetFolderPath(t, folderId, storageDriveInfo.StoragePath);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path);
                }
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, $"Failed to delete the folder {path}.");
            }
            // Returns true even when deletion failed, so callers cannot detect a failure here.
            return true;
        }

        /// <summary>
        /// Возвращает идентификаторы архивов с записями, хранящимися на указанном диском хранилище.
        /// </summary>
        public IEnumerable<Guid> GetFolderIds()
        {
            var result = new List<Guid>();
            string[] dirs;
            var path = String.Empty;
            try
            {
                path = storageDriveInfo.StoragePath;
                if (!Directory.Exists(path))
                {
                    return result;
                }
                dirs = Directory.GetDirectories(path);
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, $"Could not get a list of channel folders on the way {path}");
                return result;
            }
            foreach (var folder in dirs)
            {
                try
                {
                    // The shared index folder is also GUID-named, so it must be excluded before
                    // parsing, or it would be listed as an archive.
                    var isSourcesFolder = String.Equals(Path.GetFileName(folder),
                        "22228fe590fd4280850d55e218b34ebf", StringComparison.InvariantCultureIgnoreCase);
                    // Весь каталог "22228fe590fd4280850d55e218b34ebf" содержит общую информацию 
                    // по архивам, пропускаем его
                    Guid archiveUid;
                    if (!isSourcesFolder
                        && StoragePathBuilder.TryParseGuidFromFileName(folder, out archiveUid))
                    {
                        result.Add(archiveUid);
                    }
                }
                catch (ArgumentException ex)
                {
                    ArchiveLogs.ErrorLog.Error(ex, $"Incorrect path {folder}");
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает типы архивов для данного архива.
        /// </summary>
        /// <param name="archiveUid">Идентификатор требуемого архива</param>
        public IEnumerable<ArchiveTypes> GetArchiveTypes(Guid archiveUid)
        {
            var result = new List<ArchiveTypes>();
            string[] dirs;
            var path = String.Empty;
            try
            {
                path = Path.Combine(storageDriveInfo.StoragePath, archiveUid.ToString("N"));
                if (!Directory.Exists(path))
                {
                    return result;
                }
                dirs = Directory.GetDirectories(path);
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, $"Could not get a list of folders on the way {path}");
                return result;
            }
            foreach (var dir in dirs)
            {
                int archiveType;
                // Folder names must be integers that match a defined ArchiveTypes value; other
                // folders are skipped silently.
                if (StoragePathBuilder.TryParseIntFromFileName(dir, out archiveType)
                    && Enum.IsDefined(typeof(ArchiveTypes), archiveType))
                {
                    var mediaType = (ArchiveTypes)archiveType;
                    result.Add(mediaType);
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает список тип медиа плюс дополнительный код записей, хранящихся в указанном архиве и типе медиа.
        /// </summary>
        /// <param name="archiveUid">Идентификатор архива, для которого требуется определить существующие медиа-типы.</param>
        /// <param name="archiveType">Тип требуемого архива.</param>
        public IEnumerable<MediaKey> GetArchiveFiles(Guid archiveUid, ArchiveTypes archiveType)
        {
            var result = new List<MediaKey>();
            string[] dirs;
            var path = String.Empty;
            try
            {
                path = Path.Combine(storageDriveInfo.StoragePath, archiveUid.ToString("N"),
                    ((int)archiveType).ToString(CultureInfo.InvariantCulture));
                if (!Directory.Exists(path))
                {
                    return result;
                }
                dirs = Directory.GetDirectories(path);
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, $"Could not get a list of folders on the way {path}");
                return result;
            }
            foreach (var dir in dirs)
            {
                int mediaType;
                // A media folder is named "type" or "type.variant"; a bare type means variant 0.
                var splitext = Path.GetFileName(dir).Split('.');
                if (StoragePathBuilder.TryParseIntFromFileName(splitext[0], out mediaType)
                    && Enum.IsDefined(typeof(MediaTypes), mediaType))
                {
                    var resultMediaType = (MediaTypes)mediaType;
                    if (splitext.Length > 1)
                    {
                        int partition;
                        // A folder whose variant part is not an integer is skipped entirely
                        // instead of being treated as variant 0.
                        if (int.TryParse(splitext[1], out partition))
                        {
                            result.Add(new MediaKey(resultMediaType, partition));
                        }
                    }
                    else
                    {
                        result.Add(new MediaKey(resultMediaType, 0));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает идентификаторы источников, которые были записаны в указанный архив.
        /// </summary>
        /// <param name="archiveUid">Идентификатор архива, к которому относятся запрашиваемые источники.</param>
        /// <param name="archiveType">Тип требуемого архива.</param>
        /// <param name="mediaType">Тип медиа-данных, с которым работает папка.</param>
        public IEnumerable<Guid> GetArchiveIdsByFile(Guid archiveUid, ArchiveTypes archiveType, MediaKey mediaType)
        {
            var result = new List<Guid>();
            string[] dirs;
            var path = String.Empty;
            try
            {
                path = Path.Combine(Drive().StoragePath, archiveUid.ToString("N"),
                    ((int)archiveType).ToString(CultureInfo.InvariantCulture),
                    mediaType.FormatKey);
                if (!Directory.Exists(path))
                {
                    return result;
                }
                dirs = Directory.GetDirectories(path);
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, $"Could not get a list of folders on the way {path}");
                return result;
            }
            foreach (var dir in dirs)
            {
                Guid sourceUid;
                if (StoragePathBuilder.TryParseGuidFromFileName(dir, out sourceUid))
                {
                    result.Add(sourceUid);
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает идентификаторы архивных файлов, записанных для указанного источника в эту папку.
        /// </summary>
        /// <param name="archiveUid">Идентификатор архива.</param>
        /// <param name="archiveType">Тип архива.</param>
        /// <param name="mediaType">Тип медиа-данных, с которым работает папка.</param>
        /// <param name="sourceId">Идентификатор источника.</param>
        public IEnumerable<Guid> GetArchiveIdsInRange(Guid archiveUid, ArchiveTypes archiveType, MediaKey mediaType, Guid sourceId)
        {
            var fidxpath = string.Empty;
            try
            {
                fidxpath = Path.Combine(Drive().StoragePath, archiveUid.ToString("N"),
                    ((int)archiveType).ToString(CultureInfo.InvariantCulture),
                    mediaType.FormatKey,
                    sourceId.ToString("N") + ".fidx");
                // The folder index is tried first; if it is missing or unreadable, the code falls
                // back to scanning files in the source folder below.
                if (File.Exists(fidxpath))
                {
                    var folderLocation = new FolderLocation(
                        new ArchiveKey(archiveType, mediaType.MediaType, archiveUid, mediaType.Variant), sourceId);
                    using (var file = OpenFolderIndexRead(folderLocation))
                    {
                        FolderIndex indexBuilder;
                        // The whole index is read in one call, so its length must fit in int.
                        BinarySerializer.ReadArchiveIndex(
                            file.ReadBytes((int)file.Capacity()), 0, out indexBuilder);
                        return indexBuilder.FileIds;
                    }
                }
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(
                    ex, $"Could not read the index for the archive file folder on the way {fidxpath}.");
            }

            // The directory scan lists every file name that parses as a GUID, whether or not the
            // index knows about it.
            var result = new List<Guid>();
            var path = string.Empty;

            try
            {
                path = Path.Combine(Drive().StoragePath, archiveUid.ToString("N"),
                    ((int)archiveType).ToString(CultureInfo.InvariantCulture),
                    mediaType.FormatKey,
                    sourceId.ToString("N"));

                if (!Directory.Exists(path))
                {
                    return result;
                }
                var files = Directory.GetFiles(path);
                foreach (var file in files)
                {
                    Guid fileUid;
                    if (StoragePathBuilder.TryParseGuidFromFileName(file, out fileUid))
                    {
                        result.Add(fileUid);
                    }
                }
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, $"Could not get a list of files on the way {path}");
            }
            return result;
        }

        /// <summary>
        /// Возвращает идентификаторы файлов индексов (Guid.Empty - идексы по папкам источников)
        /// </summary>
        public IEnumerable<Guid> GetAllIndexes()
        {
            // Guid.Empty is always included and stands for the index files kept directly in the
            // shared index folder.
            var result = new List<Guid>
            {
                Guid.Empty
            };
            string[] dirs;
            var path = string.Empty;
            try
            {
                path = Path.Combine(storageDriveInfo.StoragePath, "22228fe590fd4280850d55e218b34ebf");
                if (!Directory.Exists(path))
                {
                    return result;
                }
                dirs = Directory.GetDirectories(path);
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(
                    ex, $"Failed to get a list of folders indexes on the way {path}");
                return result;
            }
            foreach (var folder in dirs)
            {
                Guid sourceUid;
                if (StoragePathBuilder.TryParseGuidFromFileName(folder, out sourceUid))
                {
                    result.Add(sourceUid);
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает идентификаторы файлов индексов указанной папки источника(папки архивов)
        /// </summary>
        /// <param name="folderId">Идентификатор.</param>
        public IEnumerable<Guid> GetIndexes(Guid folderId)
        {
            var stopwatch = new SlowOperationLogger(1000);
            stopwatch.Start(string.Empty);
            var result = new List<Guid>();
            string[] files;
            var path = string.Empty;
            try
            {
                path = Path.Combine(storageDriveInfo.StoragePath, "22228fe590fd4280850d55e218b34ebf",
                    folderId == Guid.Empty ? string.Empty : folderId.ToString("N"));
                if (!Directory.Exists(path))
                {
                    return result;
                }
                // Only .idx files are counted; the GUID is taken from the file name without its
                // extension.
                files = Directory.GetFiles(path, "*.idx");
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(
                    ex, $"Could not get a list of indexes on the way {path}");
                return result;
            }
            foreach (var file in files)
            {
                Guid sourceUid;
                if (StoragePathBuilder.TryParseGuidFromFileName(file, out sourceUid))
                {
                    result.Add(sourceUid);
                }
            }
            // On the early-return paths above, Stop is not called, so those calls are not timed.
            stopwatch.Stop("GetIndexes");
            return result;
        }
    }
}

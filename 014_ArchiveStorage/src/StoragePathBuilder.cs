using System;
using System.Globalization;
using System.IO;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    /// <summary>
    /// Формирует и разбирает пути к файлам и папкам дискового хранилища архива.
    /// </summary>
    internal static class StoragePathBuilder
    {
        /// <summary>
        /// Конвертирует идентификаторы источника и архивного файла в строку пути к файлу индекса.
        /// </summary>
        /// <param name="id">Идентификатор источника и архивного файла.</param>
        /// <param name="path">Путь к корневой папки хранилища.</param>
        public static string GetArchiveIndexPath(IndexKey id, string path)
        {
            var dir = path;
            const string indexFolder = "22228fe590fd4280850d55e218b34ebf";
            // An empty folder id puts the index directly under the shared index folder;
            // Path.Combine skips the empty segment.
            var folderIdInTail = id.folderId != Guid.Empty ? id.folderId.ToString("N") : String.Empty;

            return Path.Combine(dir, indexFolder, folderIdInTail, id.indexId.ToString("N") + ".idx");
        }

        /// <summary>
        /// Конвертирует идентификаторы источника и архивного файла в строку полного пути к файлу
        /// </summary>
        /// <param name="fileId">Идентификаторы источника и архивного файла.</param>
        /// <param name="path">Путь к каталогу архива.</param>
        public static string GetArchiveFilePath(IItemLocation fileId, string path)
        {
            var sourceDesc = fileId.Description.Media;
            // Layout: root/archive/type number/media key/folder/file, with GUIDs in "N" format and
            // numbers in invariant culture, so the listing methods can parse the names back.
            return Path.Combine(
                path,
                sourceDesc.Id.ToString("N"),
                ((int)sourceDesc.ArchiveType).ToString(CultureInfo.InvariantCulture),
                new MediaKey(sourceDesc.MediaType, fileId.Description.Index).FormatKey,
                fileId.FolderId.ToString("N"),
                fileId.FileId.ToString("N")
                );
        }

        /// <summary>
        /// Конвертирует идентификатор описания записи файла индекса в строку пути к файлу индекса.
        /// </summary>
        /// <param name="fileId">Идентификатор описания записи.</param>
        /// <param name="path">Путь к корневой папки хранилища.</param>
        public static string GetFolderIndexPath(FolderLocation fileId, string path)
        {
            // The folder index lies beside its folder, named after the folder id with ".fidx";
            // GetArchiveIdsInRange builds the same path by hand.
            var sourceDesc = fileId.Drive.Media;
            return Path.Combine(
                path,
                sourceDesc.Id.ToString("N"),
                ((int)sourceDesc.ArchiveType).ToString(CultureInfo.InvariantCulture),
                new MediaKey(sourceDesc.MediaType, fileId.Drive.Index).FormatKey,
                fileId.FolderId.ToString("N") + ".fidx"
                );
        }

        /// <summary>
        /// Конвертирует строку, содержащую путь к файлу, в его идентификатор (кроме типа архива и медиа).
        /// </summary>
        /// <param name="fileName">Строка, содержащая пути к файлу, в том числе имя файла (формат GUID).</param>
        /// <param name="b">Идентификатор файла.</param>
        public static bool TryParseGuidFromFileName(string fileName, out Guid b)
        {
            try
            {
                // Any extension is removed before parsing, so both "x.idx" and a bare "x" yield
                // the GUID.
                return Guid.TryParse(Path.GetFileNameWithoutExtension(fileName), out b);
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, "Error calling the Path.GetFileNameWithoutExtension function.");
                b = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Конвертирует строку, содержащую путь к файлу, в число из имени файла.
        /// </summary>
        /// <param name="fileName">Строка, содержащая пути к файлу, в том числе имя файла (число).</param>
        /// <param name="result">Число из имени файла.</param>
        public static bool TryParseIntFromFileName(string fileName, out int result)
        {
            try
            {
                // Integer names are parsed with the current culture, while paths are built with
                // the invariant culture.
                return int.TryParse(Path.GetFileNameWithoutExtension(fileName), out result);
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, "Error calling the Path.GetFileNameWithoutExtension function.");
                result = 0;
                return false;
            }
        }

        /// <summary>
        /// Возвращает строку пути к папке с архивом, хранящейся на диске.
        /// </summary>
        /// <param name="t">Тип архива.</param>
        /// <param name="folderId">Идентификатор папки с архивом.</param>
        /// <param name="path">Путь к папке содержащей корень хранилища.</param>
        public static string GetFolderPath(ArchiveKey t, Guid folderId, string path)
        {
            var dtype = t.Media;
            // Must produce the same prefix as GetArchiveFilePath, because files are placed under
            // this folder.
            return Path.Combine(
                path,
                dtype.Id.ToString("N"),
                ((int)dtype.ArchiveType).ToString(CultureInfo.InvariantCulture),
                new MediaKey(dtype.MediaType, t.Index).FormatKey,
                folderId.ToString("N")
                );
        }
    }
}

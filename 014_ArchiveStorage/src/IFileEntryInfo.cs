/*
 * Declares a public read-only view of a file entry. It offers string and boolean properties,
 * permission checks that each take an optional integer flag, and getters for tags, revision,
 * version, modified time, size, type, offset and path.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.Generic;

   public interface IFileEntryInfo
   {
      string Name { get; }

      string Path { get; }

      string Owner { get; }

      string Checksum { get; }

      bool IsFolder { get; }

      bool IsDeleted { get; }

      bool IsShared { get; }

      bool IsEncrypted { get; }

      bool IsCompressed { get; }

      bool HasChildren();

      /// <summary>
      /// Each flags parameter defaults to 0, so callers may omit it; the meaning of any flag value
      /// rests with the implementer.
      /// </summary>
      bool IsVisible(int flags = 0);

      bool CanRead(int flags = 0);

      bool CanWrite(int flags = 0);

      bool CanDelete(int flags = 0);

      bool CanShare(int flags = 0);
      List<string> GetTags();

      int GetRevision();

      int GetVersion();

      DateTime GetModifiedTime();

      long GetSize();

      string GetMimeType();

      string GetNextLevelPath();

      long GetOffset();

      bool IsPending();

      bool IsLinked();
   }
}

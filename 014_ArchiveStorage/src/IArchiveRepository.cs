/*
 * Declares internal archive storage operations over ArchiveKey and ArchivePointer. They cover
 * lookups, inserts, removals, size updates, copies and next-file steps, queries against a list of
 * storages, and range, fragment and interval listings. Compaction, purge and per-key timestamp
 * reads are also declared.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.Generic;

   internal interface IArchiveRepository
   {
      ArchivePointer GetItem(ArchiveKey key);

      List<ArchivePointer> Query(long limit, List<IArchiveStorage> storages);

      void Remove(ArchivePointer pointer);

      void Insert(ArchivePointer pointer);

      void SetSize(ArchivePointer pointer, long size);

      ArchivePointer FindOrCreate(ArchiveKey key, DateTime time, Gardalor.NewArchive.SearchTypes searchType);
      ArchivePointer Copy(ArchivePointer pointer);

      ArchivePointer TryNextFile(ArchivePointer pointer);

      IEnumerable<ArchiveCommon.ArchiveRange> Enumerate();

      List<ArchivePointer> GetFilesForDeleteByMaxDeepness();

      List<Gardalor.NewArchive.RecordFragment> GetRecordFragments(ArchiveKey key, DateTime from);

      List<Gardalor.Archiving.ArchiveDateTimeInterval> GetIntervals(ArchiveKey key, DateTime from, DateTime to);

      void Compact();

      void Purge(ArchiveKey key);

      void RemoveLastFile(ArchiveKey key);

      /// <summary>
      /// In this try pattern the bool result reports success. C# requires the implementer to assign
      /// the out value on every return, including a false one.
      /// </summary>
      bool TryGetTimestamp(Guid itemId, out DateTime timestamp);

      bool TryGetLastModified(ArchiveKey key, out DateTime lastModified);
   }
}

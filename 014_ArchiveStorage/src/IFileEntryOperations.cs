namespace ArchiveStorage
{
   /// <summary>
   /// Every operation takes an optional flags value that defaults to zero.
   /// </summary>
   public interface IFileEntryOperations
   {
      /// <summary>
      /// Activate and Deactivate are a pair, and so are ReleaseLock and Unlock; callers should keep each
      /// pair balanced.
      /// </summary>
      void Activate(IFileEntryInfo entry, int flags = 0);

      void Deactivate(IFileEntryInfo entry, int flags = 0);

      void ReleaseLock(IFileEntryInfo entry, int flags = 0);

      void Unlock(IFileEntryInfo entry, int flags = 0);

      bool IsLocked(IFileEntryInfo entry);

      bool IsReadOnly(IFileEntryInfo entry);
      bool Exists(IFileEntryInfo entry);

      /// <summary>
      /// Uses the Try pattern, so path is meaningful only when the result is true.
      /// </summary>
      bool TryGetPath(string name, out string path);

      bool IsHidden(IFileEntryInfo entry);

      bool CanOpen(IFileEntryInfo entry);

      void DeleteStaleBackups(IFileEntryInfo entry);
   }
}

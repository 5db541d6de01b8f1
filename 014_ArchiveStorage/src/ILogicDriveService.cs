/*
 * Declares a public service over logical drives. It offers a running check and per-drive size,
 * configuration and last-sync lookups. It also has rate, cutoff and reset calls, archive creation
 * that returns a Guid, and listings of drive parts.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.Generic;

   public interface ILogicDriveService
   {
      bool IsRunning();

      /// <summary>
      /// In this try pattern the bool result says whether the out size can be used.
      /// </summary>
      bool TryGetSize(Guid driveId, out long size);

      void SetRate(double rate);

      void Reset();

      Guid CreateArchive(DateTime time, bool isActive, Gardalor.NewArchive.ArchiveTypes archiveType);

      void SetCutoff(DateTime cutoff);
      /// <summary>
      /// This overload takes no argument; the next one takes an archive type.
      /// </summary>
      List<Gardalor.Archiving.ArchiveLogicDrivePart> ListDriveParts();

      List<Gardalor.Archiving.ArchiveLogicDrivePart> ListDriveParts(Gardalor.NewArchive.ArchiveTypes archiveType);

      Gardalor.Archiving.ArchiveLogicDriveConfig GetDriveConfig(Guid driveId);

      DateTime? GetLastSyncTime(Guid driveId);

      bool TryGetFirstDataTime(Guid logicDriveId, out DateTime firstTime);
   }
}

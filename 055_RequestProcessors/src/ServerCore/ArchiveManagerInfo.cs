using System;

namespace ServerCore
{
    /// <summary>
    /// The archive engine's figures under the names the server-info code reads (and their obfuscated forms):
    /// 014's ArchiveManager gives them as IsErrorIn...(), GetWriteSpeed(), GetTotalSizeMb() and its archive
    /// collection's last time. Video and sound frame rates and the writing drives' types the engine does not
    /// tell apart: read as 0 / none.
    /// </summary>
    public static class ArchiveManagerInfo
    {
        public static DateTime? GetServerLatestRecordTime(this ArchiveManager archive) => archive.GetArchiveCollection()?.GetMaxTime();
        public static long GetTotalArchiveSizeInMb(this ArchiveManager archive) => archive.GetTotalSizeMb();
        public static double GetArchiveWriteBytesPerSecond(this ArchiveManager archive) => archive.GetWriteSpeed();
        public static double GetArchiveWriteVideoFramesPerSecond(this ArchiveManager archive) => 0;
        public static double GetArchiveWriteSoundFramesPerSecond(this ArchiveManager archive) => 0;
        public static bool GetIsErrorInFramesSaving(this ArchiveManager archive) => archive.IsErrorInFramesSaving() ?? false;
        public static bool GetIsErrorInDbSaving(this ArchiveManager archive) => archive.IsErrorInDbSaving() ?? false;
        public static bool GetIsErrorInAllDrivesCorrupted(this ArchiveManager archive) => archive.IsErrorInAllDrivesCorrupted() ?? false;
        public static object GetArchiveWritingDriveTypes(this ArchiveManager archive) => null;
        /// <summary>The engine keeps no real-time cache of JPEG/MP4 archives: no cache, its interval starts nowhere.</summary>
        public static bool IsCacheEnabled(this ArchiveManager archive) => false;
        public static DateTime GetCacheIntervalStart(this ArchiveManager archive) => DateTime.MaxValue;

        public static DateTime? oA95r8fLJIi(this ArchiveManager archive) => archive.GetServerLatestRecordTime();
    }

    /// <summary>Whether this build is a special (customer) version: one whose version file says so.</summary>
    public static class SpecialVersionChecker
    {
        public static bool IsSpecialVersion() =>
            System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SpecialVersion"));
    }

    /// <summary>Deep copies of the settings lists a server info carries.</summary>
    public static class LogicDriveListHelper
    {
        public static T Clone<T>(T value) => (T)Gardalor.Util.SerializationHelper.Deserialize(Gardalor.Util.SerializationHelper.Serialize(value));
        public static T DeepCopy<T>(T value) => Clone(value);
    }

    /// <summary>The licences a config uses on a server.</summary>
    public static class LicenseCheckHelper
    {
        /// <summary>The enabled channels the config binds to the server, counted as cameras.</summary>
        public static Gardalor.Config.LicParams GetUsedLicParams(Gardalor.Config.CommonConfig config, Guid serverId) =>
            new Gardalor.Config.LicParams { MaxCameras = config.GetServerChannels(serverId).FindAll(c => !c.IsDisabled).Count };
    }
}

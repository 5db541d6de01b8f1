using Localization;

namespace ArchiveStorage
{
    /// <summary>
    /// Texts of the archive's drive log, in the server's language; {0} is the drive name, {1} its
    /// id.
    /// </summary>
    internal static class ArchiveMessages
    {
        private static string Text(string key) => LocalizationStore.GetInstance().GetString("Archive.LogicDrive." + key);

        public static string LoadingArchiveLogicDriveDriveNoExistStatus() => Text("DriveNoExist");

        public static string LoadingArchiveLogicDriveDublicateDriveId() => Text("DublicateDriveId");

        public static string LoadingArchiveLogicDriveHddNotRespondingStatus() => Text("HddNotResponding");

        public static string LoadingArchiveLogicDriveNoDeserializeStatus() => Text("NoDeserialize");

        public static string LoadingArchiveLogicDriveNoEqualArchiveIdentificatorStatus() => Text("NoEqualArchiveIdentificator");

        public static string LoadingArchiveLogicDriveNoSrtingLogicDriveStatus() => Text("NoStartingLogicDrive");
    }
}

using System;
using System.Globalization;
using System.Linq;
using System.Net;
using FirebirdSql.Data.FirebirdClient;
using Localization;
using PlateRecognition.Settings;

namespace PlateDatabase
{
    /// <summary>
    /// What the connector and initializer read of a database's connection besides its fields.
    /// </summary>
    internal partial class FirebirdConnectionInfo
    {
        /// <summary>
        /// The server port.
        /// </summary>
        public int ServerPort => Port;

        /// <summary>
        /// The database file is on this machine: its server is the local one, so the folder can be made and the
        /// file checked directly.
        /// </summary>
        public bool IsLocalFile => string.IsNullOrEmpty(Host) || Host == "localhost" ||
                                   (IPAddress.TryParse(Host, out var address) && IPAddress.IsLoopback(address));

        /// <summary>
        /// An empty database shipped with the program ("Databases/<file name>"), copied instead of creating one.
        /// </summary>
        public string GetTemplateDatabasePath() => DatabaseFilePath();
    }

    internal partial class ConnectionSettingsPair
    {
        /// <summary>
        /// A dedicated database server gets the module's own database replicated to it.
        /// </summary>
        public bool IsReplicationEnabled => IsDedicated;

        /// <summary>
        /// A database only this server writes is loaded once; a dedicated one, which other servers write too,
        /// is reloaded periodically.
        /// </summary>
        public bool StartUpdateInBackground => !IsDedicated;
    }

    /// <summary>
    /// Archive event field indexes the parking counters query by (the zone id is the event's first field).
    /// </summary>
    internal static class CoreArchiveDbFieldNames
    {
        public const int None = 0;
    }
}

// The report texts 006 names. Readable names come from 008's language file; the obfuscated accessors of the
// reset period names are answered with the localization keys the period type itself carries (070's ResetPeriodType
// Description attributes), nothing decoded.
namespace ReportLocalization
{
    internal static class ReportLanguage
    {
        public static CultureInfo GetCurrent() => CultureInfo.CurrentUICulture;

        public static string MessageLengthHint() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.MessageLengthHint");

        public static class HeaderCells
        {
            public static string PlateNumber() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.PlateNumber");

            public static string Groups() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.Groups");

            public static string Owner() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.Owner");

            public static string Direction() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.Direction");
        }

        public static class GroupLabels
        {
            public static string RecordsCountPrefix() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.RecordsCountPrefix");

            public static string InGroup() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.InGroup");

            public static string InGroups() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.Report.InGroups");
        }

        public static class Strings
        {
            public static string AllowedGroupName() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.AllowedGroupName");

            public static string BlockedGroupName() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.BlockedGroupName");

            public static string ManagedGroupName() => LocalizationStore.GetInstance().GetString("PlateDatabase.Texts.ManagedGroupName");
        }
    }

    internal class LocalizationManager
    {
        private static readonly LocalizationManager Instance = new LocalizationManager();

        public static LocalizationManager GetInstance() => Instance;

        public CultureInfo GetCulture() => CultureInfo.CurrentUICulture;
    }

    internal static class Tracker
    {
        internal static class ZeroTimeSetterPCControl
        {
            internal static class ResetPeriodNames
            {
                public static string None() => PeriodName(ResetPeriodType.None);

                public static string Hours12() => PeriodName(ResetPeriodType.Hours12);

                public static string Days1() => PeriodName(ResetPeriodType.Days1);

                public static string Days7() => PeriodName(ResetPeriodType.Days7);

                private static string PeriodName(ResetPeriodType period)
                {
                    var description = (System.ComponentModel.DescriptionAttribute)typeof(ResetPeriodType).GetField(period.ToString())
                        .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault();
                    return LocalizationStore.GetInstance().GetString(description?.Description ?? period.ToString());
                }
            }
        }
    }
}

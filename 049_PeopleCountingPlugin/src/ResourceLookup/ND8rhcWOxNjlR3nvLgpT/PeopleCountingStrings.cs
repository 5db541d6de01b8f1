using Localization;

namespace ResourceLookup.ND8rhcWOxNjlR3nvLgpT
{
    /// <summary>
    /// The zone alarm texts, from 008's keys.
    /// </summary>
    internal static class qmPp9RvUPRPIK3IRXCAX
    {
        public static string bMUvUlQJop6() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.ZoneAlertDescription");

        public static string zNevUWwc98F() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.ZoneAlertPassedDescription");
    }

    /// <summary>
    /// The counts file's time column header, from 008.
    /// </summary>
    internal static class nQVQeKvCPmiA9nUaP5L7
    {
        public static string VqOvCNnI9Gi() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvTime");
    }
}

namespace ResourceLookup.mFuoAhW366g3lG9opsIH.sB1iDaveCSAX29nprCuM
{
    /// <summary>
    /// The counts file's value column headers (entering, exiting, balance), from 008.
    /// </summary>
    internal static class OkuilAq5RiT27ojM5B3C
    {
        public static string QeEq5Hb9Tr9() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvIn");

        public static string uc9q5CKLDTO() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvOut");

        public static string gQCq5ILHm7d() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvBalance");
    }
}

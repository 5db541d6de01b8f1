/*
 * Describes the JSON shape of one server: its identity, address, role flags and two license count
 * blocks of the same type, one for the total and one for the used amount.
 */
using System;

namespace ConfigStorage.Rest.Configure.Objects.System
{
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestServer
    {
        public Guid Id;

        public string Name;

        public string Hostname;

        public int? Port;

        public bool? IsReplicationServer;

        public bool? IsVideoAnalyticsServer;

        public bool? UseFastReservation;

        public RestLicParams TotalLicParams;

        public RestLicParams UsedLicParams;
    }
}

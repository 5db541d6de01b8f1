/*
 * Summary fields of a car plate record as JSON: its Guid, its external, system and owner
 * identifiers, its license plate number, additional info and modification time. Order = -1 on
 * every property puts these before the Order = 0 fields that DetailedCarPlateDescription adds.
 * ModificationTimeUtc is written under modification_time.
 */
using Framework;
using Newtonsoft.Json;
using System;

namespace PlateRecognition.Server.Rest.JsonObjects
{
#pragma warning disable 1591 // disable warning about non specified _description fields
    [Serializable]
    [JsonDto]
    internal class ShortCarPlateDescription
    {
        [JsonProperty("id", Order = -1)] public Guid Id { get; set; }
        [JsonProperty("external_id", Order = -1)] public string? ExternalId { get; set; }
        [JsonProperty("external_sys_id", Order = -1)] public string? ExternalSysId { get; set; }
        [JsonProperty("external_owner_id", Order = -1)] public string? ExternalOwnerId { get; set; }
        [JsonProperty("license_plate_number", Order = -1)] public string? LicensePlateNumber { get; set; }
        [JsonProperty("additional_info", Order = -1)] public string? AdditionalInfo { get; set; }
        [JsonProperty("modification_time", Order = -1)] public DateTime ModificationTimeUtc { get; set; }
    }
}

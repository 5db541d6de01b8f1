/*
 * Holds one door record as read from JSON by Newtonsoft.Json, with each property bound to a
 * snake_case key through JsonProperty. Several keys ending in _id bind to nested objects rather
 * than plain strings. The door group's own id is exposed through IGroupIdProvider.
 */
using BioStar.Rest.Models;

namespace BioStar.Rest.Models
{
    public interface IGroupIdProvider
    {
        string ResolveGroupId();
    }

    [System.Diagnostics.DebuggerDisplay("{Name}")]
    internal class Door2 : IGroupIdProvider
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonProperty("entry_device_id")]
        public IntercomDevice EntryDeviceId { get; set; }

        [Newtonsoft.Json.JsonProperty("open_duration")]
        public string OpenDuration { get; set; }

        [Newtonsoft.Json.JsonProperty("open_timeout")]
        public string OpenTimeout { get; set; }

        [Newtonsoft.Json.JsonProperty("open_once")]
        public string OpenOnce { get; set; }

        [Newtonsoft.Json.JsonProperty("door_group_id")]
        public NamedReference DoorGroupId { get; set; }

        [Newtonsoft.Json.JsonProperty("relay_output_id")]
        public RelayOutput RelayOutputId { get; set; }

        [Newtonsoft.Json.JsonProperty("sensor_input_id")]
        public DeviceInput SensorInputId { get; set; }

        [Newtonsoft.Json.JsonProperty("exit_button_input_id")]
        public DeviceInputReference ExitButtonInputId { get; set; }

        [Newtonsoft.Json.JsonProperty("unconditional_lock")]
        public string UnconditionalLock { get; set; }

        /// <summary>
        /// Reads the id of the nested door_group_id object; this throws NullReferenceException when
        /// that key was missing or null in the JSON, because DoorGroupId then stays null.
        /// </summary>
        public string ResolveGroupId() => DoorGroupId.Id;
    }
}

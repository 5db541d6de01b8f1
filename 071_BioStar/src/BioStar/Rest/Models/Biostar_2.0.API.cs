/*
 * Plain data classes that Newtonsoft.Json fills from REST replies: a paged device list, a door
 * group list, a door list envelope and the nested intercom, VoIP, relay and input settings of a
 * door. Each class only holds fields behind get/set properties, and each property's JsonProperty
 * attribute ties it to a snake_case or PascalCase JSON key. Response envelopes carry a data
 * collection plus a shared status object, and each collection holds a "total" string and a "rows"
 * list. No member does any work apart from DoorGroup.ResolveGroupKey, which reads the nested
 * parent reference.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// A paged list reply: a total count plus one page of DeviceModel rows.
    /// </summary>
    internal class PagedResult
    {
        /// <summary>
        /// The count arrives and is kept as a string, so callers must parse it before using it as a
        /// number; a missing "total" key leaves it null.
        /// </summary>
        [JsonProperty("total")]
        public string Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
            }
        }
        private string _total;

        /// <summary>
        /// NullValueHandling.Ignore makes Newtonsoft skip a JSON null here, so "rows": null leaves
        /// the list from the field initializer in place instead of setting Rows to null; on
        /// serialisation a null Rows is left out.
        /// </summary>
        [JsonProperty("rows", NullValueHandling = NullValueHandling.Ignore)]
        public List<DeviceModel> Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }
        /// <summary>
        /// Starting with an empty list means a reply with no "rows" key, or a null one, still gives
        /// callers a list they can enumerate with zero items.
        /// </summary>
        private List<DeviceModel> _rows = new List<DeviceModel>();
    }

    #region Get Doorgroup

    /// <summary>
    /// Envelope for the door group call: the group page sits under "DoorGroupCollection" and the
    /// call status under "Response"; either stays null when its key is absent from the JSON.
    /// </summary>
    internal class DoorGroupResponse
    {
        [JsonProperty("DoorGroupCollection")]
        public DoorGroupList DoorGroupCollection
        {
            get
            {
                return _doorGroupCollection;
            }
            set
            {
                _doorGroupCollection = value;
            }
        }
        private DoorGroupList _doorGroupCollection;

        [JsonProperty("Response")]
        public Torvinix.Biostar2.Biostar.Rest.RestResponseStatus Response
        {
            get
            {
                return _response;
            }
            set
            {
                _response = value;
            }
        }
        private Torvinix.Biostar2.Biostar.Rest.RestResponseStatus _response;
    }

    /// <summary>
    /// The debugger label shows each group's name, id and depth, which helps when checking a
    /// flattened tree of groups in a watch window.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} Id={Id} Depth={Depth}")]
    internal class DoorGroup : IGroupKeyProvider
    {
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private string _id;

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name;

        [JsonProperty("description")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        private string _description;

        /// <summary>
        /// Despite the key name, "parent_id" is read as an object with an id and a name, not as a
        /// bare id string; a missing key leaves Parent null, and ResolveGroupKey then returns null.
        /// </summary>
        [JsonProperty("parent_id")]
        public ParentReference Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }
        private ParentReference _parent;

        /// <summary>
        /// Depth is the only integer in these group and door types; Newtonsoft converts the JSON
        /// value into an int, and a missing key leaves it at zero.
        /// </summary>
        [JsonProperty("depth")]
        public int Depth
        {
            get
            {
                return _depth;
            }
            set
            {
                _depth = value;
            }
        }
        private int _depth;

        /// <summary>
        /// Unlike the Rows lists, Doors has no initializer, so a group without a "doors" key keeps
        /// Doors null and callers must check before enumerating.
        /// </summary>
        [JsonProperty("doors")]
        public List<Door3> Doors
        {
            get
            {
                return _doors;
            }
            set
            {
                _doors = value;
            }
        }
        private List<Door3> _doors;

        /// <summary>
        /// Returns the parent group's id as this group's key, so groups sharing a parent get the
        /// same key. A group whose JSON has no "parent_id" object gets a null key.
        /// </summary>
        public string ResolveGroupKey()
        {
            return Parent?.Id;
        }
    }

    /// <summary>
    /// Id and name of a parent group, read from a group's "parent_id" object; the same two fields
    /// as NamedReference, but a separate type.
    /// </summary>
    internal class ParentReference
    {
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private string _id;

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name;
    }

    /// <summary>
    /// Short door entry listed inside a door group, with id, name and status, all kept as strings.
    /// </summary>
    internal class Door3
    {
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private string _id;

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name;

        /// <summary>
        /// Status is kept as raw text; any mapping to a state is left to the caller.
        /// </summary>
        [JsonProperty("status")]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        private string _status;
    }

    /// <summary>
    /// Page of door groups, built like PagedResult: a string total and a rows list that survives a
    /// null "rows" value as an empty list.
    /// </summary>
    internal class DoorGroupList
    {
        [JsonProperty("total")]
        public string Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
            }
        }
        private string _total;

        [JsonProperty("rows", NullValueHandling = NullValueHandling.Ignore)]
        public List<DoorGroup> Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }
        private List<DoorGroup> _rows = new List<DoorGroup>();
    }

    #endregion

    #region Get Door

    /// <summary>
    /// Envelope for the door call, shaped like DoorGroupResponse: the door page under
    /// "DoorCollection" and the same status type under "Response".
    /// </summary>
    internal class DoorResponse
    {
        [JsonProperty("DoorCollection")]
        public DoorPageResult DoorCollection
        {
            get
            {
                return _doorCollection;
            }
            set
            {
                _doorCollection = value;
            }
        }
        private DoorPageResult _doorCollection;

        [JsonProperty("Response")]
        public Torvinix.Biostar2.Biostar.Rest.RestResponseStatus Response
        {
            get
            {
                return _response;
            }
            set
            {
                _response = value;
            }
        }
        private Torvinix.Biostar2.Biostar.Rest.RestResponseStatus _response;
    }

    /// <summary>
    /// Holds the "supervised_inputs" value as one string; no splitting or parsing happens here.
    /// </summary>
    internal class InputSupervision
    {
        [JsonProperty("supervised_inputs")]
        public string SupervisedInputs
        {
            get
            {
                return _supervisedInputs;
            }
            set
            {
                _supervisedInputs = value;
            }
        }
        private string _supervisedInputs;
    }

    /// <summary>
    /// Connection details of a VoIP server; the port is a string, so callers parse it before using
    /// it as a number.
    /// </summary>
    internal class VoipServer
    {
        [JsonProperty("address")]
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
        private string _address;

        [JsonProperty("user_id")]
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }
        private string _userId;

        /// <summary>
        /// The password is carried as plain text in the model exactly as it appears in the JSON.
        /// </summary>
        [JsonProperty("password")]
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }
        private string _password;

        [JsonProperty("port")]
        public string Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }
        private string _port;
    }

    /// <summary>
    /// DTMF mode and exit button values, both kept as raw strings.
    /// </summary>
    internal class DtmfSettings
    {
        [JsonProperty("mode")]
        public string Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }
        private string _mode;

        [JsonProperty("exit_button")]
        public string ExitButton
        {
            get
            {
                return _exitButton;
            }
            set
            {
                _exitButton = value;
            }
        }
        private string _exitButton;
    }

    /// <summary>
    /// Groups a device's VoIP server and DTMF objects; "phonebook_list" is read as one string, not
    /// as a list, so a JSON array here will not bind to this property.
    /// </summary>
    internal class VoipSettings
    {
        [JsonProperty("server")]
        public VoipServer Server
        {
            get
            {
                return _server;
            }
            set
            {
                _server = value;
            }
        }
        private VoipServer _server;

        [JsonProperty("dtmf")]
        public DtmfSettings Dtmf
        {
            get
            {
                return _dtmf;
            }
            set
            {
                _dtmf = value;
            }
        }
        private DtmfSettings _dtmf;

        [JsonProperty("phonebook_list")]
        public string PhonebookList
        {
            get
            {
                return _phonebookList;
            }
            set
            {
                _phonebookList = value;
            }
        }
        private string _phonebookList;
    }

    /// <summary>
    /// Intercom device settings: id and name plus nested input supervision, event filter and VoIP
    /// objects, each null when its key is absent.
    /// </summary>
    internal class IntercomDevice
    {

        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private string _id;

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name;

        [JsonProperty("input")]
        public InputSupervision Input
        {
            get
            {
                return _input;
            }
            set
            {
                _input = value;
            }
        }
        private InputSupervision _input;

        [JsonProperty("event_filter")]
        public EventFilterResult EventFilter
        {
            get
            {
                return _eventFilter;
            }
            set
            {
                _eventFilter = value;
            }
        }
        private EventFilterResult _eventFilter;

        [JsonProperty("voip")]
        public VoipSettings Voip
        {
            get
            {
                return _voip;
            }
            set
            {
                _voip = value;
            }
        }
        private VoipSettings _voip;
    }

    /// <summary>
    /// Generic id and name pair, with the same shape as ParentReference.
    /// </summary>
    internal class NamedReference
    {
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private string _id;

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name;
    }

    /// <summary>
    /// Same JSON keys and member types as IntercomDevice; it is the type that RelayOutput,
    /// DeviceInput and DeviceInputReference use for their "device_id" objects.
    /// </summary>
    internal class IntercomDeviceInfo
    {
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private string _id;

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name;

        [JsonProperty("input")]
        public InputSupervision Input
        {
            get
            {
                return _input;
            }
            set
            {
                _input = value;
            }
        }
        private InputSupervision _input;

        [JsonProperty("event_filter")]
        public EventFilterResult EventFilter
        {
            get
            {
                return _eventFilter;
            }
            set
            {
                _eventFilter = value;
            }
        }
        private EventFilterResult _eventFilter;

        [JsonProperty("voip")]
        public VoipSettings Voip
        {
            get
            {
                return _voip;
            }
            set
            {
                _voip = value;
            }
        }
        private VoipSettings _voip;
    }

    /// <summary>
    /// One relay output on a device: the owning device plus the relay index, kept as a string.
    /// </summary>
    internal class RelayOutput
    {
        /// <summary>
        /// "device_id" is read as a full device object with id, name, input, event filter and VoIP
        /// settings, not as a plain id string.
        /// </summary>
        [JsonProperty("device_id")]
        public IntercomDeviceInfo DeviceId
        {
            get
            {
                return _deviceId;
            }
            set
            {
                _deviceId = value;
            }
        }
        private IntercomDeviceInfo _deviceId;

        [JsonProperty("relay_index")]
        public string RelayIndex
        {
            get
            {
                return _relayIndex;
            }
            set
            {
                _relayIndex = value;
            }
        }
        private string _relayIndex;
    }

    /// <summary>
    /// One input on a device: the device object, the input index and the input type, all as given
    /// in the JSON.
    /// </summary>
    internal class DeviceInput
    {
        [JsonProperty("device_id")]
        public IntercomDeviceInfo DeviceId
        {
            get
            {
                return _deviceId;
            }
            set
            {
                _deviceId = value;
            }
        }
        private IntercomDeviceInfo _deviceId;

        [JsonProperty("input_index")]
        public string InputIndex
        {
            get
            {
                return _inputIndex;
            }
            set
            {
                _inputIndex = value;
            }
        }
        private string _inputIndex;

        [JsonProperty("type")]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        private string _type;

        /// <summary>
        /// The anti-passback door sensor flag arrives as a string, so callers compare or parse the
        /// text themselves.
        /// </summary>
        [JsonProperty("apb_use_door_sensor")]
        public string ApbUseDoorSensor
        {
            get
            {
                return _apbUseDoorSensor;
            }
            set
            {
                _apbUseDoorSensor = value;
            }
        }
        private string _apbUseDoorSensor;
    }

    /// <summary>
    /// Input reference with the same members as DeviceInput except the anti-passback flag; a JSON
    /// object that also has that flag still binds here, and the extra key is dropped.
    /// </summary>
    internal class DeviceInputReference
    {
        [JsonProperty("device_id")]
        public IntercomDeviceInfo DeviceId
        {
            get
            {
                return _deviceId;
            }
            set
            {
                _deviceId = value;
            }
        }
        private IntercomDeviceInfo _deviceId;

        [JsonProperty("input_index")]
        public string InputIndex
        {
            get
            {
                return _inputIndex;
            }
            set
            {
                _inputIndex = value;
            }
        }
        private string _inputIndex;

        [JsonProperty("type")]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        private string _type;
    }

    #endregion
}

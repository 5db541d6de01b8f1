/*
 * Newtonsoft.Json binding classes for one device record in a REST reply. DeviceModel is the root,
 * and each nested object in the reply (type, group, version, system, Wiegand, WLAN, event filter,
 * barcode) maps to its own small class through a JsonProperty name, while scalar settings are kept
 * as strings. The classes hold no logic beyond property access; the one method, ResolveGroupId,
 * reads the group reference's id for IGroupIdProvider. Nested objects absent from the JSON stay
 * null after deserialization, so callers must check each reference before reading through it.
 */
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// Names a device type as an id/name pair taken from the nested "device_type_id" object; the id
    /// is kept as a string, not a number.
    /// </summary>
    internal class DeviceType
    {
        string m_strId;
        string m_strName;

        /// <summary>
        /// Device type id
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get { return m_strId; }
            set { m_strId = value; }
        }

        /// <summary>
        /// Device type name
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
    }

    /// <summary>
    /// Id/name pair for the group a device belongs to, read from "device_group_id"; its Id is the
    /// value DeviceModel.ResolveGroupId returns.
    /// </summary>
    internal class GroupReference
    {
        string m_strId;
        string m_strName;


        /// <summary>
        /// Device group id
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get { return m_strId; }
            set { m_strId = value; }
        }

        /// <summary>
        /// Device group name
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
    }

    /// <summary>
    /// Device Version
    /// </summary>
    internal class FirmwareVersion
    {
        /// <summary>
        /// Backing fields for the version block; each stays null for any key the reply leaves out,
        /// so a missing value looks the same as an explicit JSON null.
        /// </summary>
        string m_Product;
        string m_Hardware;
        string m_Firmware;
        string m_strKernel;
        string m_strFirmwareRev;
        string m_KernelRev;

        /// <summary>
        /// Product Name
        /// </summary>
        [JsonProperty("product_name")]
        public string ProductName
        {
            get { return m_Product; }
            set { m_Product = value; }
        }

        [JsonProperty("hardware")]
        public string Hardware
        {
            get { return m_Hardware; }
            set { m_Hardware = value; }
        }

        [JsonProperty("firmware")]
        public string Firmware
        {
            get { return m_Firmware; }
            set { m_Firmware = value; }
        }

        [JsonProperty("kernel")]
        public string Kernel
        {
            get { return m_strKernel; }
            set { m_strKernel = value; }
        }

        [JsonProperty("firmware_rev")]
        public string FirmwareRev
        {
            get { return m_strFirmwareRev; }
            set { m_strFirmwareRev = value; }
        }

        [JsonProperty("kernel_rev")]
        public string KernelRev
        {
            get { return m_KernelRev; }
            set { m_KernelRev = value; }
        }
    }

    /// <summary>
    /// Pairs a device id with a mode string from the flat keys "device_id" and "mode"; it holds no
    /// reference to a DeviceModel, so records are matched through DeviceId.
    /// </summary>
    internal class DeviceOperationMode
    {
        string m_strDeviceId;
        string m_strMode;

        /// <summary>
        /// Device Id
        /// </summary>
        [JsonProperty("device_id")]
        public string DeviceId
        {
            get { return m_strDeviceId; }
            set { m_strDeviceId = value; }
        }

        [JsonProperty("mode")]
        public string Mode
        {
            get { return m_strMode; }
            set { m_strMode = value; }
        }
    }

    /// <summary>
    /// Device-wide block read from "system"; every setting, flags and time zone included, is held
    /// as a string, so any numeric or boolean meaning is parsed by whoever reads it.
    /// </summary>
    internal class SystemSettings
    {
        string m_strTimeZone;
        string m_strSyncTime;
        string m_strInterphoneType;
        string m_strEnableClearOnTamper;
        string m_strUseAlphanumeric;
        string m_strCameraFrequency;
        string m_strUseCardOperation;

        [JsonProperty("timezone")]
        public string Timezone
        {
            get { return m_strTimeZone; }
            set { m_strTimeZone = value; }
        }

        [JsonProperty("sync_time")]
        public string SyncTime
        {
            get { return m_strSyncTime; }
            set { m_strSyncTime = value; }
        }

        [JsonProperty("interphone_type")]
        public string InterphoneType
        {
            get { return m_strInterphoneType; }
            set { m_strInterphoneType = value; }
        }

        [JsonProperty("enable_clear_on_tamper")]
        public string EnableClearOnTamper
        {
            get { return m_strEnableClearOnTamper; }
            set { m_strEnableClearOnTamper = value; }
        }

        [JsonProperty("use_alphanumeric")]
        public string UseAlphanumeric
        {
            get { return m_strUseAlphanumeric; }
            set { m_strUseAlphanumeric = value; }
        }


        [JsonProperty("camera_frequency")]
        public string CameraFrequency
        {
            get { return m_strCameraFrequency; }
            set { m_strCameraFrequency = value; }
        }

        [JsonProperty("use_card_operation")]
        public string UseCardOperation
        {
            get { return m_strUseCardOperation; }
            set { m_strUseCardOperation = value; }
        }
    }

    /// <summary>
    /// Wraps only the id so the nested {"id": ...} object under "format_id" binds; any other keys
    /// in that object are skipped under Newtonsoft.Json's default settings.
    /// </summary>
    internal class WiegandFormat
    {
        string m_strId;

        [JsonProperty("id")]
        public string Id
        {
            get { return m_strId; }
            set { m_strId = value; }
        }
    }
    /// <summary>
    /// Same single-id shape as WiegandFormat, kept as its own type for the "wiegand_csn_id" object.
    /// </summary>
    internal class CardIdentifier
    {
        string m_strId;

        [JsonProperty("id")]
        public string Id
        {
            get { return m_strId; }
            set { m_strId = value; }
        }
    }
    /// <summary>
    /// Wiegand block read from "wiegand": flat settings are strings, while the two id references
    /// arrive as nested objects and bind to WiegandFormat and CardIdentifier.
    /// </summary>
    internal class WiegandSettings
    {

        string m_strWiegandInOut;
        string m_strOutPulseWidth;
        string m_strOutPulseInterval;
        string m_strEnableBypassMode;
        /// <summary>
        /// A nested object, not a plain id string; read the id through FormatId.Id only after
        /// checking FormatId for null.
        /// </summary>
        WiegandFormat m_FormatId;
        string m_strEnableFailCode;
        string m_strFailCode;
        string m_strWiegandOutputInfo;
        CardIdentifier m_WiegandCsnId;

        [JsonProperty("wiegand_in_out")]
        public string WiegandInOut
        {
            get { return m_strWiegandInOut; }
            set { m_strWiegandInOut = value; }
        }

        [JsonProperty("out_pulse_width")]
        public string OutPulseWidth
        {
            get { return m_strOutPulseWidth; }
            set { m_strOutPulseWidth = value; }
        }

        [JsonProperty("out_pulse_interval")]
        public string OutPulseInterval
        {
            get { return m_strOutPulseInterval; }
            set { m_strOutPulseInterval = value; }
        }

        [JsonProperty("enable_bypass_mode")]
        public string EnableBypassMode
        {
            get { return m_strEnableBypassMode; }
            set { m_strEnableBypassMode = value; }
        }

        [JsonProperty("format_id")]
        public WiegandFormat FormatId
        {
            get { return m_FormatId; }
            set { m_FormatId = value; }
        }

        [JsonProperty("enable_fail_code")]
        public string EnableFailCode
        {
            get { return m_strEnableFailCode; }
            set { m_strEnableFailCode = value; }
        }

        [JsonProperty("fail_code")]
        public string FailCode
        {
            get { return m_strFailCode; }
            set { m_strFailCode = value; }
        }


        [JsonProperty("wiegand_output_info")]
        public string WiegandOutputInfo
        {
            get { return m_strWiegandOutputInfo; }
            set { m_strWiegandOutputInfo = value; }
        }


        [JsonProperty("wiegand_csn_id")]
        public CardIdentifier WiegandCsnId
        {
            get { return m_WiegandCsnId; }
            set { m_WiegandCsnId = value; }
        }
    }

    /// <summary>
    /// WLAN block read from "wlan"; all four values, the enabled flag included, stay strings.
    /// </summary>
    internal class WlanSettings
    {
        string m_strEnabled;
        string m_strOperationMode;
        string m_strAuthType;
        string m_strEncryptionType;


        [JsonProperty("enabled")]
        public string Enabled
        {
            get { return m_strEnabled; }
            set { m_strEnabled = value; }
        }

        [JsonProperty("operation_mode")]
        public string OperationMode
        {
            get { return m_strOperationMode; }
            set { m_strOperationMode = value; }
        }

        [JsonProperty("auth_type")]
        public string AuthType
        {
            get { return m_strAuthType; }
            set { m_strAuthType = value; }
        }

        [JsonProperty("encryption_type")]
        public string EncryptionType
        {
            get { return m_strEncryptionType; }
            set { m_strEncryptionType = value; }
        }
    }

    /// <summary>
    /// Event filter block read from "event_filter", holding its rows and total values as strings.
    /// </summary>
    internal class EventFilterResult
    {
        /// <summary>
        /// Unlike the row list in DeviceGroupList, rows here is a single string value, not a
        /// collection of typed records.
        /// </summary>
        string m_strRows;
        string m_strTotal;

        [JsonProperty("rows")]
        public string Rows
        {
            get { return m_strRows; }
            set { m_strRows = value; }
        }

        [JsonProperty("total")]
        public string Total
        {
            get { return m_strTotal; }
            set { m_strTotal = value; }
        }
    }

    /// <summary>
    /// Barcode block read from "barcode": the on/off setting and the scan timeout are both strings,
    /// so the timeout's unit and range are not checked here.
    /// </summary>
    internal class BarcodeSettings
    {
        string m_strUseBarcode;
        string m_strScanTimeout;

        [JsonProperty("use_barcode")]
        public string UseBarcode
        {
            get { return m_strUseBarcode; }
            set { m_strUseBarcode = value; }
        }

        [JsonProperty("scan_timeout")]
        public string ScanTimeout
        {
            get { return m_strScanTimeout; }
            set { m_strScanTimeout = value; }
        }
    }

    /// <summary>
    /// The debugger shows each device as its name followed by its id.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} {Id}")]
    internal class DeviceModel : IGroupIdProvider
    {
        string m_strDeviceId;
        string m_strName;
        DeviceType m_DeviceTypeId;
        /// <summary>
        /// Lacks the m_ prefix the other fields use; only the Status property reads or writes it.
        /// </summary>
        string strStatus;
        GroupReference m_DeviceGroupId;
        FirmwareVersion m_Version;
        SystemSettings m_DeviceSystem;
        string m_strDst1;
        string m_strDst2;
        WiegandSettings m_DeviceWiegand;
        WlanSettings m_DeviceWlan;
        EventFilterResult m_DeviceEventFilter;
        BarcodeSettings m_DeviceBarcode;
        string m_strPktversion;
        string m_strSupportOccupancy;

        #region Public properties

        /// <summary>
        /// Gets or sets the id of device model.
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get { return m_strDeviceId; }
            set { m_strDeviceId = value; }
        }
        /// <summary>
        /// Returns the id of the nested group reference for IGroupIdProvider. DeviceGroupId is
        /// dereferenced without a null check, so a reply with no "device_group_id" makes this call
        /// throw NullReferenceException, whereas DeviceGroup.ResolveGroupKey returns null in the
        /// same situation.
        /// </summary>
        public string ResolveGroupId() => DeviceGroupId.Id;
        /// <summary>
        /// Gets or sets the name of device.
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }


        /// <summary>
        /// Gets or sets the device type of device model.
        /// </summary>
        [JsonProperty("device_type_id")]
        public DeviceType DeviceTypeId
        {
            get { return m_DeviceTypeId; }
            set { m_DeviceTypeId = value; }
        }

        /// <summary>
        /// Status exactly as sent, kept as a string with no set of allowed values enforced.
        /// </summary>
        [JsonProperty("status")]
        public string Status
        {
            get { return strStatus; }
            set { strStatus = value; }
        }

        /// <summary>
        /// Group reference as a nested id/name object; ResolveGroupId reads its Id.
        /// </summary>
        [JsonProperty("device_group_id")]
        public GroupReference DeviceGroupId
        {
            get { return m_DeviceGroupId; }
            set { m_DeviceGroupId = value; }
        }

        /// <summary>
        /// Version block; null when the reply has no "version" key.
        /// </summary>
        [JsonProperty("version")]
        public FirmwareVersion Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }
        /// <summary>
        /// Because this property is named System, code inside DeviceModel that refers to the System
        /// namespace must write global::System, since member lookup finds the property first.
        /// </summary>
        [JsonProperty("system")]
        public SystemSettings System
        {
            get { return m_DeviceSystem; }
            set { m_DeviceSystem = value; }
        }

        /// <summary>
        /// Dst1 and Dst2 are two separate strings, taken as-is from the keys "dst1" and "dst2".
        /// </summary>
        [JsonProperty("dst1")]
        public string Dst1
        {
            get { return m_strDst1; }
            set { m_strDst1 = value; }
        }

        [JsonProperty("dst2")]
        public string Dst2
        {
            get { return m_strDst2; }
            set { m_strDst2 = value; }
        }


        /// <summary>
        /// Wiegand block; its nested FormatId and WiegandCsnId can still be null even when this
        /// object is present.
        /// </summary>
        [JsonProperty("wiegand")]
        public WiegandSettings Wiegand
        {
            get { return m_DeviceWiegand; }
            set { m_DeviceWiegand = value; }
        }

        [JsonProperty("wlan")]
        public WlanSettings Wlan
        {
            get { return m_DeviceWlan; }
            set { m_DeviceWlan = value; }
        }

        /// <summary>
        /// Event filter block; null when the key is absent.
        /// </summary>
        [JsonProperty("event_filter")]
        public EventFilterResult EventFilter
        {
            get { return m_DeviceEventFilter; }
            set { m_DeviceEventFilter = value; }
        }

        [JsonProperty("barcode")]
        public BarcodeSettings Barcode
        {
            get { return m_DeviceBarcode; }
            set { m_DeviceBarcode = value; }
        }

        /// <summary>
        /// Kept as the raw string under "pktversion"; no parsing or comparison happens here.
        /// </summary>
        [JsonProperty("pktversion")]
        public string Pktversion
        {
            get { return m_strPktversion; }
            set { m_strPktversion = value; }
        }

        /// <summary>
        /// Held as a string rather than a bool, so its value is whatever text the reply carries.
        /// </summary>
        [JsonProperty("support_occupancy")]
        public string SupportOccupancy
        {
            get { return m_strSupportOccupancy; }
            set { m_strSupportOccupancy = value; }
        }
        #endregion
    }
}

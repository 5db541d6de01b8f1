#pragma warning disable 1591

namespace Localization {

public static partial class PluginStrings {
	public static partial class IntegrationKeys {
		public static partial class Codes {
			public static partial class EventSubTypeCodes {
				/// <summary>
				/// The lookup key is not derived from the class nesting. The classes read
				/// PluginStrings.IntegrationKeys.Codes.EventSubTypeCodes, while every key here
				/// starts with the same dotted prefix ending in EventSubTypeCodes, followed by a
				/// dot and the property's own name. For this property the key is that prefix
				/// followed by ".AccessPointSecondPersonExit". Editing the key string changes which
				/// entry is read. Renaming only the property changes only the C# name that callers
				/// use.
				/// </summary>
				public static string AccessPointSecondPersonExit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointSecondPersonExit"); } }
				/// <summary>
				/// Variants such as ByCardReceiver are separate entries with full keys of their
				/// own, not suffixes appended at run time. Nothing here falls back from
				/// AccessPointSecondPersonExitByCardReceiver to AccessPointSecondPersonExit, so the
				/// result for this property depends solely on what Get returns for its own key.
				/// </summary>
				public static string AccessPointSecondPersonExitByCardReceiver { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointSecondPersonExitByCardReceiver"); } }
				public static string AccessPointSecondPersonPassUnknown { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointSecondPersonPassUnknown"); } }
				/// <summary>
				/// Paired states such as SirenOff and SirenOn are two independent properties with
				/// two keys. The code gives them no link, so a caller showing a siren change
				/// decides for itself which of the two to read.
				/// </summary>
				public static string AccessPointSirenOff { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointSirenOff"); } }
				public static string AccessPointSirenOn { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointSirenOn"); } }
				public static string AccessPointUnblocked { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointUnblocked"); } }
				public static string AccessPointUnblockedByKey { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointUnblockedByKey"); } }
				/// <summary>
				/// The property name and the final key segment are spelled identically, capitals
				/// included. Because the key is a literal, any change to the capitalisation here
				/// also changes the exact string passed to Get, which then looks up a different
				/// key.
				/// </summary>
				public static string AKBDischarged { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AKBDischarged"); } }
				public static string AKBTestError { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AKBTestError"); } }
				public static string AlarmWaterLevelDecrease { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AlarmWaterLevelDecrease"); } }
				public static string AlarmWaterLevelIncrease { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AlarmWaterLevelIncrease"); } }
				public static string AttentionFireWarning { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AttentionFireWarning"); } }
				/// <summary>
				/// Each read calls Instance() and Get again, so reading AutomaticOff twice performs
				/// two lookups. A caller that needs the same text many times, for example inside a
				/// loop, can hold the returned string in a local. That local keeps the value from
				/// the read that produced it, whatever the store returns later.
				/// </summary>
				public static string AutomaticOff { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AutomaticOff"); } }
				public static string AutomaticOn { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AutomaticOn"); } }
				public static string AutomaticStartDelay { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AutomaticStartDelay"); } }
				public static string AutomaticTestError { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.AutomaticTestError"); } }
				public static string BatteryFault { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.BatteryFault"); } }
				public static string BatteryRestoration { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.BatteryRestoration"); } }
				public static string BlockStartAUP { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.BlockStartAUP"); } }
				public static string BreathalyzerCheckSuccessful { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.BreathalyzerCheckSuccessful"); } }
				public static string CardAuthorizationError { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.CardAuthorizationError"); } }
				public static string CommunicationModuleRestored { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.CommunicationModuleRestored"); } }
				/// <summary>
				/// ConnectionLost and ConnectionRestored are a plain pair of lookups. The code
				/// tracks no connection state and does not enforce that one follows the other; it
				/// only maps each name to its text.
				/// </summary>
				public static string ConnectionLost { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ConnectionLost"); } }
				public static string ConnectionRestored { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ConnectionRestored"); } }
				public static string ControllerAccumulatorDischarged { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerAccumulatorDischarged"); } }
				public static string ControllerAccumulatorNorm { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerAccumulatorNorm"); } }
				public static string ControllerHardwareFailure { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerHardwareFailure"); } }
				public static string ControllerPowerBackup { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerPowerBackup"); } }
				/// <summary>
				/// Long compound names such as ControllerPowerChannelEndShortCircuit stay a single
				/// key segment. The key is the shared prefix, a dot and this whole name, with no
				/// further dots splitting it into parts.
				/// </summary>
				public static string ControllerPowerChannelEndShortCircuit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerPowerChannelEndShortCircuit"); } }
				public static string ControllerPowerChannelShortCircuit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerPowerChannelShortCircuit"); } }
				public static string ControllerPowerNorm { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerPowerNorm"); } }
				public static string ControllerReload { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerReload"); } }
				public static string ControllerTamperAlarm { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerTamperAlarm"); } }
				public static string ControllerTamperNorm { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControllerTamperNorm"); } }
				/// <summary>
				/// Entries are kept in case-insensitive alphabetical order of their names, which is
				/// why ControlRestoration follows ControllerTamperNorm. The order has no effect on
				/// behaviour, but it makes a repeated name easy to spot before adding one. Two
				/// properties with the same name in this class would not compile.
				/// </summary>
				public static string ControlRestoration { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ControlRestoration"); } }
				public static string ConverterNoDevicesOnCanBus { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ConverterNoDevicesOnCanBus"); } }
				public static string ConverterNotFound { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ConverterNotFound"); } }
				public static string ConverterOk { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ConverterOk"); } }
				public static string DataAuthenticationError { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DataAuthenticationError"); } }
				public static string DepartmentArmed { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DepartmentArmed"); } }
				public static string DepartmentDisarmed { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DepartmentDisarmed"); } }
				public static string DeviceCaseClosed { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DeviceCaseClosed"); } }
				public static string DeviceCaseOpened { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DeviceCaseOpened"); } }
				/// <summary>
				/// DeviceOffline and DeviceOnline each return their own text from the store. No
				/// value is computed from the other, so each key is read on its own.
				/// </summary>
				public static string DeviceOffline { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DeviceOffline"); } }
				public static string DeviceOnline { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DeviceOnline"); } }
				public static string DeviceRestart { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DeviceRestart"); } }
				public static string DeviceStateChanged { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DeviceStateChanged"); } }
				public static string DisabledOperatorControl { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DisabledOperatorControl"); } }
				public static string DoorOpen { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DoorOpen"); } }
				public static string DoorOpenDenied { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DoorOpenDenied"); } }
				/// <summary>
				/// Digits such as the 1 in DPLS1 belong to both the property name and the key,
				/// giving a key that ends ".DPLS1ConnectionRestored". DPLS2 has its own separate
				/// keys, so the two channels can carry different text.
				/// </summary>
				public static string DPLS1ConnectionRestored { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DPLS1ConnectionRestored"); } }
				public static string DPLS1NotConnected { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DPLS1NotConnected"); } }
				public static string DPLS2ConnectionRestored { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DPLS2ConnectionRestored"); } }
				public static string DPLS2NotConnected { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DPLS2NotConnected"); } }
				public static string DPLSCrash { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DPLSCrash"); } }
				public static string DPLSRestoration { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DPLSRestoration"); } }
				public static string DPLSShortCircuit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DPLSShortCircuit"); } }
				public static string DriverActivated { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DriverActivated"); } }
				public static string DriverDeactivated { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DriverDeactivated"); } }
				public static string DriverMethodCall { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.DriverMethodCall"); } }
				/// <summary>
				/// The final key segment repeats the property name exactly as written here. The
				/// name that callers use and the entry that is read stay in step only while the
				/// identifier and the literal are edited together.
				/// </summary>
				public static string ElecticNetworkCrash { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ElecticNetworkCrash"); } }
				public static string ElectricNetworkRestored { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ElectricNetworkRestored"); } }
				public static string EmergencyASPTStart { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.EmergencyASPTStart"); } }
				public static string EnabledOperatorControl { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.EnabledOperatorControl"); } }
				public static string Extinguishing { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.Extinguishing"); } }
				public static string FailedTrainOn { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.FailedTrainOn"); } }
				public static string FaultFireFighting { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.FaultFireFighting"); } }
				public static string Fire { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.Fire"); } }
				public static string FireEquipmentFault { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.FireEquipmentFault"); } }
				public static string FireEquipmentNormRestoration { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.FireEquipmentNormRestoration"); } }
				/// <summary>
				/// Many properties share the GateCar start for gate vehicle events. Each is still a
				/// direct member of EventSubTypeCodes, not of a nested class, so no extra segment
				/// enters the key: ".GateCarArrived" follows the common prefix directly.
				/// </summary>
				public static string GateCarArrived { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarArrived"); } }
				public static string GateCarEntry { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarEntry"); } }
				public static string GateCarEntryByKey { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarEntryByKey"); } }
				public static string GateCarExit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarExit"); } }
				public static string GateCarExitByCardReceiver { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarExitByCardReceiver"); } }
				public static string GateCarExitByKey { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarExitByKey"); } }
				public static string GateCarFirstPersonEntry { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarFirstPersonEntry"); } }
				public static string GateCarFirstPersonExit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarFirstPersonExit"); } }
				public static string GateCarFirstPersonExitByCardReceiver { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarFirstPersonExitByCardReceiver"); } }
				public static string GateCarFirstPersonPassUnknown { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarFirstPersonPassUnknown"); } }
				public static string GateCarKeyAppliedEntry { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarKeyAppliedEntry"); } }
				public static string GateCarKeyAppliedExit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarKeyAppliedExit"); } }
				public static string GateCarKeyQuery { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarKeyQuery"); } }
				/// <summary>
				/// GateCarPassDenied, GateCarPassRefused and their ByKey forms are distinct keys.
				/// The code treats them as unrelated strings and chooses none of them itself; the
				/// caller picks which property to read.
				/// </summary>
				public static string GateCarPassDenied { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarPassDenied"); } }
				public static string GateCarPassRefused { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarPassRefused"); } }
				public static string GateCarPassRefusedByKey { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarPassRefusedByKey"); } }
				public static string GateCarPassUnknown { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarPassUnknown"); } }
				public static string GateCarPassUnknownByKey { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarPassUnknownByKey"); } }
				public static string GateCarSecondPersonEntry { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarSecondPersonEntry"); } }
				public static string GateCarSecondPersonExit { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarSecondPersonExit"); } }
				public static string GateCarSecondPersonExitByCardReceiver { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarSecondPersonExitByCardReceiver"); } }
				public static string GateCarSecondPersonPassUnknown { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.GateCarSecondPersonPassUnknown"); } }
				/// <summary>
				/// Short names such as Identification follow the same form as the long ones. The
				/// key is the prefix plus ".Identification", and the getter returns the lookup
				/// result unchanged.
				/// </summary>
				public static string Identification { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.Identification"); } }
				public static string ImpossibleKeyOperation { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ImpossibleKeyOperation"); } }
				public static string ImpossibleOpenDoor { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.ImpossibleOpenDoor"); } }
				public static string InnerZoneRestored { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.InnerZoneRestored"); } }
				public static string InputAlarm { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.InputAlarm"); } }
				public static string InvalidDoorNumber { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.InvalidDoorNumber"); } }
				/// <summary>
				/// LowTemperature closes the class. A new entry copies this one-line getter with a
				/// new property name and a key made of the same prefix plus a dot and that exact
				/// name. For a property named X, the getter would pass the prefix followed by ".X"
				/// to Get.
				/// </summary>
				public static string LowTemperature { get { return LocalizationStore.Instance().Get("Plugins.Integration.RusGuard.EventSubTypeCodes.LowTemperature"); } }
			}
		}
	}
}

}

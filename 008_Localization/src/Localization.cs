/*
 * Exposes the texts of the license install window as read-only static string properties, each of
 * which asks the localization store for one key. Every getter calls
 * LocalizationStore.GetInstance() and then GetString with a fixed key, and returns the result. No
 * field, cache or other state is kept in these classes, and no property depends on another, so
 * callers may read them in any order and as often as they like. All keys are written out as
 * literals beginning with "Configurator.LicenseInstallWindow.", and most end with the property's
 * own name.
 */
namespace Localization
{

public static partial class LocalizedStrings
{
public static partial class LicenseInstallWindowStrings
{
/// <summary>
/// Trace of one read: LocalizedStrings.LicenseInstallWindowStrings.EnterActivationHeader calls
/// GetInstance, passes "Configurator.LicenseInstallWindow.EnterActivationHeader" to GetString and
/// returns that call's result as is, with no null check or fallback text in this class.
/// </summary>
public static string EnterActivationHeader
{
// With no backing field, each access repeats both calls; a caller that shows the same text many
// times can keep the returned string itself.
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.EnterActivationHeader");
}
}
/// <summary>
/// Usb-suffixed members look up keys of their own, so an entry for EnterActivationHeader does not
/// serve EnterActivationHeaderUsb. Choosing between the plain and Usb texts is left to the caller,
/// since no getter here checks which kind of key is in use.
/// </summary>
public static string EnterActivationHeaderUsb
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.EnterActivationHeaderUsb");
}
}
public static string EnterActivationHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.EnterActivationHint");
}
}
public static string EnterActivationHintUsb
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.EnterActivationHintUsb");
}
}
public static string EnterActivationLabel
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.EnterActivationLabel");
}
}
public static string EnterActivationText
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.EnterActivationText");
}
}
/// <summary>
/// FileC2VSavedToDisk and SoftKeyOfflineSavingToDriveC2VError are separate keys; this class does
/// not pick the success or error text, the caller does.
/// </summary>
public static string FileC2VSavedToDisk
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.FileC2VSavedToDisk");
}
}
public static string FileNotFoundError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.FileNotFoundError");
}
}
public static string FinishButton
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.FinishButton");
}
}
/// <summary>
/// HaspKeyIncorrectTypeSoftError and HaspKeyIncorrectTypeUsbError are distinct entries, and each
/// getter returns its text without knowing which key type was detected.
/// </summary>
public static string HaspKeyIncorrectTypeSoftError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.HaspKeyIncorrectTypeSoftError");
}
}
public static string HaspKeyIncorrectTypeUsbError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.HaspKeyIncorrectTypeUsbError");
}
}
/// <summary>
/// Unlike most members, the key here ends in "IHaveSoftLicFile", not the property name, so renaming
/// the property leaves the lookup unchanged, and a search of the store for "IHaveSoftLicenseFile"
/// will not find this entry.
/// </summary>
public static string IHaveSoftLicenseFile
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.IHaveSoftLicFile");
}
}
public static string IncompatibleKeyForServer
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.IncompatibleKeyForServer");
}
}
public static string IncompatibleModulesError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.IncompatibleModulesError");
}
}
public static string IncorrectActivationCode
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.IncorrectActivationCode");
}
}
public static string IncorrectProductTypeError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.IncorrectProductTypeError");
}
}
/// <summary>
/// InstallationFailed, InstallationSuccessFinished and InstallationSuccessFinishedHint are three
/// independent lookups; the hint is not joined to the main text here, so a caller showing both
/// reads both properties.
/// </summary>
public static string InstallationFailed
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.InstallationFailed");
}
}
public static string InstallationSuccessFinished
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.InstallationSuccessFinished");
}
}
public static string InstallationSuccessFinishedHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.InstallationSuccessFinishedHint");
}
}
public static string Instructions
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.Instructions");
}
}
public static string KeyActivated
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.KeyActivated");
}
}
public static string KeyActivationUnsuccess
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.KeyActivationUnsuccess");
}
}
public static string KeyNotActivated
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.KeyNotActivated");
}
}
public static string LicenceFileNotMatchUsbId
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.LicenceFileNotMatchUsbId");
}
}
/// <summary>
/// LicenseDialogFilter uses the spelling License while SoftLicenceDialogFilter and
/// SoftLicenceRequestDialogFilter use Licence; each key keeps the spelling of its property, so
/// lookups must match exactly as written.
/// </summary>
public static string LicenseDialogFilter
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.LicenseDialogFilter");
}
}
public static string LicServiceEmail
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.LicServiceEmail");
}
}
public static string LocalKeyType
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.LocalKeyType");
}
}
public static string ManualMode
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ManualMode");
}
}
public static string McKeyReceiveHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.McKeyReceiveHint");
}
}
public static string McKeyReceiveInstructions
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.McKeyReceiveInstructions");
}
}
public static string NetworkKeysHelpText
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.NetworkKeysHelpText");
}
}
public static string NetworkKeyType
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.NetworkKeyType");
}
}
public static string NextButton
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.NextButton");
}
}
/// <summary>
/// The soft and USB detection texts are separate keys; nothing here inspects a key to decide which
/// message applies.
/// </summary>
public static string NonActivatedSoftKeyDetected
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.NonActivatedSoftKeyDetected");
}
}
public static string NonActivatedUsbKeyDetected
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.NonActivatedUsbKeyDetected");
}
}
/// <summary>
/// Offline and online activation each have a title and a Hint entry under separate keys, read
/// independently.
/// </summary>
public static string OfflineActivation
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OfflineActivation");
}
}
public static string OfflineActivationHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OfflineActivationHint");
}
}
public static string OnlineActivation
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineActivation");
}
}
public static string OnlineActivationHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineActivationHint");
}
}
public static string OnlineKeyActivation
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineKeyActivation");
}
}
/// <summary>
/// These progress texts are fixed strings; which stage is current is tracked by the caller, as
/// these getters hold no state.
/// </summary>
public static string OnlineKeyActivationConnecting
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineKeyActivationConnecting");
}
}
public static string OnlineSoftKeyActivating
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineSoftKeyActivating");
}
}
public static string OnlineSoftKeyInstalling
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineSoftKeyInstalling");
}
}
public static string OnlineSoftKeyReceivingLicence
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineSoftKeyReceivingLicence");
}
}
public static string OnlineUsbKeyInstalling
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineUsbKeyInstalling");
}
}
public static string OnlineUsbKeyReceivingLicence
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OnlineUsbKeyReceivingLicence");
}
}
public static string OpenMcKeyInstruction
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OpenMcKeyInstruction");
}
}
public static string OpenMcKeyRequestInWindowsExplorer
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.OpenMcKeyRequestInWindowsExplorer");
}
}
public static string ReceiveSoftLicFile
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ReceiveSoftLicFile");
}
}
public static string ReceivingSoftKeyOfflineC2V
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ReceivingSoftKeyOfflineC2V");
}
}
public static string ReceivingSoftLicFile
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ReceivingSoftLicFile");
}
}
/// <summary>
/// The retry text and its hint are two lookups; a caller wanting both must read each property.
/// </summary>
public static string RetryConnectionToActivationService
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.RetryConnectionToActivationService");
}
}
public static string RetryConnectionToActivationServiceHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.RetryConnectionToActivationServiceHint");
}
}
public static string SaveInstructionsLink
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SaveInstructionsLink");
}
}
public static string SaveMcKeyRequest
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SaveMcKeyRequest");
}
}
public static string SaveMcKeyRequestInstruction
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SaveMcKeyRequestInstruction");
}
}
public static string SearchingLicenses
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SearchingLicenses");
}
}
public static string SendMcKeyRequestInstruction
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SendMcKeyRequestInstruction");
}
}
public static string ServerAddressSubTitle
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ServerAddressSubTitle");
}
}
public static string ShouldActivateOffline
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ShouldActivateOffline");
}
}
public static string ShouldActivateOfflineHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ShouldActivateOfflineHint");
}
}
/// <summary>
/// SoftActivateNeedInternet, SoftUpdateNeedInternet and UsbActivateNeedInternet are three separate
/// keys, one per case, with no shared text built in code.
/// </summary>
public static string SoftActivateNeedInternet
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftActivateNeedInternet");
}
}
public static string SoftKey
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKey");
}
}
public static string SoftKeyLicenseActivationError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyLicenseActivationError");
}
}
public static string SoftKeyLicenseInstallingCloneDetected
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyLicenseInstallingCloneDetected");
}
}
public static string SoftKeyLicenseInstallingError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyLicenseInstallingError");
}
}
public static string SoftKeyLicenseReceivingError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyLicenseReceivingError");
}
}
public static string SoftKeyOfflineCreateHash
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineCreateHash");
}
}
public static string SoftKeyOfflineHeader
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineHeader");
}
}
public static string SoftKeyOfflineInstallKey
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineInstallKey");
}
}
public static string SoftKeyOfflineInstallKeyHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineInstallKeyHint");
}
}
public static string SoftKeyOfflineLicInstall
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineLicInstall");
}
}
public static string SoftKeyOfflineMakeHash
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineMakeHash");
}
}
public static string SoftKeyOfflineMakeHashHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineMakeHashHint");
}
}
public static string SoftKeyOfflineSavingToDriveC2VError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeyOfflineSavingToDriveC2VError");
}
}
/// <summary>
/// Only two SoftKeysAvailableSelector keys exist in this class, ReceivingKeys and Text, against
/// eight for the USB selector below.
/// </summary>
public static string SoftKeysAvailableSelectorReceivingKeys
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeysAvailableSelectorReceivingKeys");
}
}
public static string SoftKeysAvailableSelectorText
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftKeysAvailableSelectorText");
}
}
public static string SoftLicenceDialogFilter
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenceDialogFilter");
}
}
public static string SoftLicenceRequestDialogFilter
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenceRequestDialogFilter");
}
}
/// <summary>
/// SoftLicenseHint1WithNetworkLicensing is a distinct key from SoftLicenseHint1; no code here
/// decides which of the two applies.
/// </summary>
public static string SoftLicenseHint1
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseHint1");
}
}
public static string SoftLicenseHint1WithNetworkLicensing
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseHint1WithNetworkLicensing");
}
}
public static string SoftLicenseHint2
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseHint2");
}
}
public static string SoftLicenseHint4
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseHint4");
}
}
public static string SoftLicenseInstallRun
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseInstallRun");
}
}
/// <summary>
/// SoftLicenseStep1 to SoftLicenseStep4 are four unrelated lookups; their order exists only in the
/// names, and nothing here combines them into one text.
/// </summary>
public static string SoftLicenseStep1
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseStep1");
}
}
public static string SoftLicenseStep2
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseStep2");
}
}
public static string SoftLicenseStep3
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseStep3");
}
}
public static string SoftLicenseStep4
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftLicenseStep4");
}
}
public static string SoftUpdateNeedInternet
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SoftUpdateNeedInternet");
}
}
public static string StartFromBeginning
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.StartFromBeginning");
}
}
public static string SwitchToNetworkKeys
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.SwitchToNetworkKeys");
}
}
/// <summary>
/// Follows the same path as every other member: GetInstance, then GetString with
/// "Configurator.LicenseInstallWindow.Title".
/// </summary>
public static string Title
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.Title");
}
}
public static string UpdateSoftKey
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UpdateSoftKey");
}
}
public static string UpdateUsbKey
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UpdateUsbKey");
}
}
public static string UsbActivateNeedInternet
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbActivateNeedInternet");
}
}
/// <summary>
/// The key ends in "USBKey" in capitals, not the property's "UsbKey"; keep that exact spelling when
/// adding or moving this entry in the store.
/// </summary>
public static string UsbKey
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.USBKey");
}
}
public static string UsbKeyLicenseInstallingError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeyLicenseInstallingError");
}
}
public static string UsbKeyLicenseReceivingError
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeyLicenseReceivingError");
}
}
public static string UsbKeyOfflineHeader
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeyOfflineHeader");
}
}
public static string UsbKeyOfflineHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeyOfflineHint");
}
}
public static string UsbKeyOfflineLittleHint
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeyOfflineLittleHint");
}
}
/// <summary>
/// Eight keys share the UsbKeysAvailableSelector part after the window prefix: Header, KeyId,
/// KeyType, ReceivingKeys, Status, Text, UpdateKeys and WhenNoKey.
/// </summary>
public static string UsbKeysAvailableSelectorHeader
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorHeader");
}
}
public static string UsbKeysAvailableSelectorKeyId
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorKeyId");
}
}
public static string UsbKeysAvailableSelectorKeyType
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorKeyType");
}
}
public static string UsbKeysAvailableSelectorReceivingKeys
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorReceivingKeys");
}
}
public static string UsbKeysAvailableSelectorStatus
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorStatus");
}
}
public static string UsbKeysAvailableSelectorText
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorText");
}
}
public static string UsbKeysAvailableSelectorUpdateKeys
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorUpdateKeys");
}
}
/// <summary>
/// Returns the empty-list text unconditionally; whether any key was found is decided by the caller,
/// not by this getter.
/// </summary>
public static string UsbKeysAvailableSelectorWhenNoKey
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbKeysAvailableSelectorWhenNoKey");
}
}
/// <summary>
/// A new text follows the same shape as this one: a static getter passing its full literal key,
/// prefix included, to GetString.
/// </summary>
public static string UsbLicenseHint1
{
get
{
return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbLicenseHint1");
}
}
}
}
}

/*
 * Exposes a tree of static, get-only string properties that turn fixed dotted keys into text from
 * LocalizationStore. Every getter makes the same two calls, LocalizationStore.GetInstance() and
 * then GetString with its own literal key, and returns whatever comes back. Nothing is stored
 * here, so each read repeats the lookup. The nesting of the static classes follows the segments of
 * the keys, and every key in the file begins with "Cloud.". Callers do no setup through this code;
 * anything the store needs before GetString can answer must already be in place when a property is
 * first read.
 */
using System;

namespace Localization
{
	/// <summary>
	/// Root holder with no members of its own, only four nested static classes. Their keys start
	/// with "Cloud.BalancerConfigurator", "Cloud.CloudAdmin", "Cloud.CloudDB" and
	/// "Cloud.RestRequestServer". Being static, none of these classes can be instantiated, so
	/// callers always reach a text through the full path, such as
	/// Messages.CloudDbMessages.ServerCrudMessages.ServerInfoIsFresh.
	/// </summary>
	public static class Messages
	{
		/// <summary>
		/// Every key in this class starts with "Cloud.BalancerConfigurator." followed by one more
		/// segment. The properties are ordered by property name, not by key, so a new entry can go
		/// in its alphabetical place without affecting lookups. Only the key text decides which
		/// entry GetString returns.
		/// </summary>
		public static class BalancerConfiguratorMessages
		{
			/// <summary>
			/// Pattern shared by every property below. The getter holds no backing field, so the
			/// store is fetched again on each read and the text is never cached here. If the
			/// store's answer for a key changes, the next read returns the new text. A new message
			/// needs only a copy of this line with a new property name and a key the store
			/// contains.
			/// </summary>
			public static String AddReplica { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.AddReplica"	); } }
			public static String Apply { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.Apply"	); } }
			/// <summary>
			/// This key ends in "AuthenticationFailed". The CloudAdmin section has a separate entry
			/// whose key ends in "AuthentificationFailed", so the two spellings read two different
			/// entries and callers choose one by class and property name.
			/// </summary>
			public static String AuthenticationFailed { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.AuthenticationFailed"	); } }
			public static String BalancerInRestart { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.BalancerInRestart"	); } }
			/// <summary>
			/// Cancel and Apply sit next to each other here but use independent keys, so each can
			/// be translated on its own.
			/// </summary>
			public static String Cancel { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.Cancel"	); } }
			/// <summary>
			/// The key ends in "ChangeDbPAssword", with a capital A, and differs from the property
			/// name. Only the literal reaches GetString, so the store must carry this exact
			/// spelling. Renaming the property is harmless, but editing the literal changes which
			/// entry is read.
			/// </summary>
			public static String ChangeDbPassword { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.ChangeDbPAssword"	); } }
			public static String ChangeServerAddress { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.ChangeServerAddress"	); } }
			public static String ChooseAction { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.ChooseAction"	); } }
			/// <summary>
			/// The key segment is "CloudDbConfigurator", although the enclosing section is
			/// BalancerConfigurator; the key is used exactly as written.
			/// </summary>
			public static String CloudDbConfigurator { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.CloudDbConfigurator"	); } }
			public static String CloudLicenceFileNotFound { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.CloudLicenceFileNotFound"	); } }
			public static String CloudLicenceSuccessfullyInstalled { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.CloudLicenceSuccessfullyInstalled"	); } }
			public static String CurrentPassword { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.CurrentPassword"	); } }
			public static String DbAddressChanging { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.DbAddressChanging"	); } }
			public static String DbPasswordChanging { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.DbPasswordChanging"	); } }
			/// <summary>
			/// The key reads "DBPAsswordWasChangedSuccessfuly": the casing of "DBPAssword" and the
			/// single "l" in the last word differ from the property name. The store entry has to
			/// match this literal character for character, not the property name.
			/// </summary>
			public static String DbPasswordWasChangedSuccessfully { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.DBPAsswordWasChangedSuccessfuly"	); } }
			/// <summary>
			/// Its neighbours are PasswordsDontMatch and NetworkIdShouldBeInt, each with its own
			/// key; this file only supplies the texts, and the checks that pick one of them are
			/// made by their callers.
			/// </summary>
			public static String DontUseEmptyPassword { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.DontUseEmptyPassword"	); } }
			public static String ErrorDuringDbPasswordChanging { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.ErrorDuringDbPasswordChanging"	); } }
			public static String ErrorDuringNewDbAddressApplying { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.ErrorDuringNewDbAddressApplying"	); } }
			/// <summary>
			/// The property uses "Ip" while the key ends in "ExternalIP". Any renaming for casing
			/// belongs on the property side only; the literal must keep "IP".
			/// </summary>
			public static String ExternalIp { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.ExternalIP"	); } }
			public static String FailedToConnectToDatabase { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.FailedToConnectToDatabase"	); } }
			public static String GettingAndShowingDbInfo { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.GettingAndShowingDbInfo"	); } }
			public static String InitializationError { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.InitializationError"	); } }
			/// <summary>
			/// Same split as ExternalIp: the property is InnerIp but the key segment is "InnerIP",
			/// and GetString sees only the latter.
			/// </summary>
			public static String InnerIp { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.InnerIP"	); } }
			/// <summary>
			/// The key starts with "InProccesOf" and contains "DBPAssword", so it differs from the
			/// property name in two places. The store must hold this exact text.
			/// </summary>
			public static String InProcessOfDbPasswordChanging { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.InProccesOfDBPAsswordChanging"	); } }
			/// <summary>
			/// This key shares the "InProccesOf" spelling with the previous one. Both literals have
			/// to stay unchanged for the two lookups to keep working.
			/// </summary>
			public static String InProcessOfWritingNewAuthDataInBalancerFile { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.InProccesOfWritingNewAuthDataInBalancerFile"	); } }
			public static String InstallCloudLicence { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.InstallCloudLicence"	); } }
			/// <summary>
			/// The key segment is "IpAddresDb", with one "s", while the property is IpAddressDb.
			/// The lookup uses the literal.
			/// </summary>
			public static String IpAddressDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.IpAddresDb"	); } }
			public static String LicenceInstallationError { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.LicenceInstallationError"	); } }
			/// <summary>
			/// Login and Password here belong to the BalancerConfigurator section. CloudAdmin has
			/// its own Password under a different key, so one translation can change without
			/// touching the other.
			/// </summary>
			public static String Login { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.Login"	); } }
			public static String MainServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.MainServer"	); } }
			public static String NetworkId { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.NetworkId"	); } }
			public static String NetworkIdShouldBeInt { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.NetworkIdShouldBeInt"	); } }
			public static String NewPassword { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.NewPassword"	); } }
			/// <summary>
			/// This Password reads "Cloud.BalancerConfigurator.Password". The CloudAdmin class has
			/// a property of the same name reading "Cloud.CloudAdmin.Password", so the enclosing
			/// class decides which text comes back.
			/// </summary>
			public static String Password { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.Password"	); } }
			public static String PasswordsDontMatch { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.PasswordsDontMatch"	); } }
			public static String RepeatPassword { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.RepeatPassword"	); } }
			public static String ReplicaServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.ReplicaServer"	); } }
			public static String SuccessConfiguration { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.SuccessConfiguration"	); } }
			/// <summary>
			/// The key segment is "SuccessfulbAddress", with an extra "b", while the property is
			/// SuccessfulAddress. Only the literal matters to GetString.
			/// </summary>
			public static String SuccessfulAddress { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.SuccessfulbAddress"	); } }
			public static String WrongAddressFormat { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.WrongAddressFormat"	); } }
			/// <summary>
			/// The last entry of the section. CloudLicenceFileNotFound,
			/// CloudLicenceSuccessfullyInstalled, LicenceInstallationError and this one each read
			/// their own key, so every outcome of a licence step has its own text.
			/// </summary>
			public static String WrongCloudLicenceFile { get { return LocalizationStore.GetInstance().GetString( "Cloud.BalancerConfigurator.WrongCloudLicenceFile"	); } }
		}

		/// <summary>
		/// Every key here starts with "Cloud.CloudAdmin.". Property names in this class may repeat
		/// names used elsewhere in Messages, such as Password or Server, because each nested class
		/// is a separate scope and carries its own key prefix.
		/// </summary>
		public static class CloudAdminMessages
		{
			/// <summary>
			/// First member of the CloudAdmin section; it follows the shared getter pattern and
			/// reads "Cloud.CloudAdmin.Action".
			/// </summary>
			public static String Action { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Action"	); } }
			public static String Address { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Address"	); } }
			public static String Attention { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Attention"	); } }
			/// <summary>
			/// The key keeps "Authentification", matching the property name. It is a different
			/// entry from BalancerConfigurator's AuthenticationFailed and also from
			/// WrongAuthentication further down in this class.
			/// </summary>
			public static String AuthentificationFailed { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.AuthentificationFailed"	); } }
			/// <summary>
			/// CameraToAllowedBinder, CameraToDomainBinder, CameraToForbiddenBinder and
			/// CameraToServerBinder form a family of four with one key each; adding a fifth takes
			/// only another line of the same shape.
			/// </summary>
			public static String CameraToAllowedBinder { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.CameraToAllowedBinder"	); } }
			public static String CameraToDomainBinder { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.CameraToDomainBinder"	); } }
			public static String CameraToForbiddenBinder { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.CameraToForbiddenBinder"	); } }
			public static String CameraToServerBinder { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.CameraToServerBinder"	); } }
			public static String Channel { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Channel"	); } }
			public static String ChannelInDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.ChannelInDomain"	); } }
			public static String Cluster { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Cluster"	); } }
			public static String CopyAnswer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.CopyAnswer"	); } }
			public static String DbAndSuperUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.DbAndSuperUser"	); } }
			/// <summary>
			/// The property is Delete but the key ends in the upper-case "DELETE". Get, Post and
			/// Put below follow the same rule, so their literals stay upper case even though the
			/// property names do not.
			/// </summary>
			public static String Delete { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.DELETE"	); } }
			public static String Domain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Domain"	); } }
			public static String ErrorInCloudAdminDuringRequesting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.ErrorInCloudAdminDuringRequesting"	); } }
			public static String FailedToMakeRequest { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.FailedToMakeRequest"	); } }
			/// <summary>
			/// The key segment is "GET" in upper case, as with DELETE, POST and PUT in this class.
			/// </summary>
			public static String Get { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.GET"	); } }
			public static String IncorrectResponseFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.IncorrectResponseFromServer"	); } }
			public static String LastExecutedRequests { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.LastExecutedRequests"	); } }
			public static String PageTurning { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.PageTurning"	); } }
			public static String Password { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Password"	); } }
			/// <summary>
			/// The key ends in "POST"; only this upper-case literal is passed to GetString.
			/// </summary>
			public static String Post { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.POST"	); } }
			/// <summary>
			/// The key ends in "PUT", completing the four upper-case verb keys of this class.
			/// </summary>
			public static String Put { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.PUT"	); } }
			public static String Request { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Request"	); } }
			public static String RequestSending { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.RequestSending"	); } }
			public static String RequestTemplates { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.RequestTemplates"	); } }
			public static String Response { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Response"	); } }
			public static String ResponseWaiting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.ResponseWaiting"	); } }
			/// <summary>
			/// SecMap, SecMapsSwitcher and SecObject keep these abbreviated names in both the
			/// property and the key, so the two match exactly.
			/// </summary>
			public static String SecMap { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.SecMap"	); } }
			public static String SecMapsSwitcher { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.SecMapsSwitcher"	); } }
			public static String SecObject { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.SecObject"	); } }
			public static String Server { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.Server"	); } }
			/// <summary>
			/// The property is ServerIp while the key segment is "ServerIP". As with the
			/// BalancerConfigurator entries, the upper-case IP must stay in the literal.
			/// </summary>
			public static String ServerIp { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.ServerIP"	); } }
			public static String ServerState { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.ServerState"	); } }
			/// <summary>
			/// The digits in "UpgradeFrom15" are part of the key text and are passed to GetString
			/// like any other characters.
			/// </summary>
			public static String UpgradeFrom15 { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.UpgradeFrom15"	); } }
			public static String User { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.User"	); } }
			public static String UserGroup { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.UserGroup"	); } }
			/// <summary>
			/// The last CloudAdmin entry. It reads a key distinct from AuthentificationFailed, so
			/// the two texts can differ.
			/// </summary>
			public static String WrongAuthentication { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudAdmin.WrongAuthentication"	); } }
		}

		/// <summary>
		/// Direct members of this class use keys starting with "Cloud.CloudDB.", with the segment
		/// "DB" in upper case even though the class is named CloudDbMessages. It also holds 17
		/// nested classes, each adding a segment ending in "CRUD", such as "ActionCRUD" or
		/// "UsersCRUD". Direct members and nested members never share a key because the nested ones
		/// always carry the extra segment.
		/// </summary>
		public static class CloudDbMessages
		{
			/// <summary>
			/// A direct member of the CloudDB section with a three-segment key. User-specific
			/// messages otherwise live in UsersCrudMessages under "Cloud.CloudDB.UsersCRUD.", which
			/// is a separate key space.
			/// </summary>
			public static String DomainNotFoundDuringUserGetting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainNotFoundDuringUserGetting"	); } }
			public static String ErrorDuringAuthLabelCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ErrorDuringAuthLabelCreation"	); } }
			public static String ErrorDuringDomainUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ErrorDuringDomainUpdate"	); } }
			/// <summary>
			/// The key ends in "FromDB" while the property ends in "FromDb". Keys in this file keep
			/// upper-case "DB" throughout, so a new key copied from a property name would need the
			/// same adjustment to match existing store entries.
			/// </summary>
			public static String ErrorDuringReadingLogsFromDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ErrorDuringReadingLogsFromDB"	); } }
			public static String ErrorDuringUserActionLogging { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ErrorDuringUserActionLogging"	); } }
			public static String ErrorInMongoDbAccessor { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ErrorInMongoDbAccessor"	); } }
			/// <summary>
			/// The key segment "FailedInitializeDBInterface" uses "DB" where the property uses
			/// "Db".
			/// </summary>
			public static String FailedInitializeDbInterface { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.FailedInitializeDBInterface"	); } }
			public static String FailedToGetDatabaseFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.FailedToGetDatabaseFromServer"	); } }
			/// <summary>
			/// The key reads "FailedToReadAllUathLabelsOfUSer". Both "Uath" and "USer" differ from
			/// the property name. Keep the literal as it is, since it is the only part GetString
			/// receives.
			/// </summary>
			public static String FailedToReadAllAuthLabelsOfUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.FailedToReadAllUathLabelsOfUSer"	); } }
			/// <summary>
			/// Despite the database name in the property, the getter does no database work; like
			/// every other member it only looks up a text.
			/// </summary>
			public static String MongoClientCannotConnectToServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.MongoClientCannotConnectToServer"	); } }
			public static String NoAliveReplicas { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.NoAliveReplicas"	); } }
			public static String ReconfigurationError { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ReconfigurationError"	); } }
			/// <summary>
			/// The key mirrors FailedInitializeDbInterface with an "Unforeseen" prefix and the same
			/// upper-case "DB", so the two are distinct entries.
			/// </summary>
			public static String UnforeseenFailedInitializeDbInterface { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UnforeseenFailedInitializeDBInterface"	); } }

			/// <summary>
			/// Keys here start with "Cloud.CloudDB.ActionCRUD.", with "CRUD" upper case while the
			/// class name uses "Crud".
			/// </summary>
			public static class ActionCrudMessages
			{
				/// <summary>
				/// The longest key family in this class. It follows the pattern of object,
				/// "NotFound", "During", operation, so each failure site has its own text.
				/// </summary>
				public static String ActionIdNotFoundDuringCreationOfActionListForSecChannel { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ActionIdNotFoundDuringCreationOfActionListForSecChannel"	); } }
				/// <summary>
				/// The key uses "InDB" where the property uses "InDb". The same holds for the three
				/// members that follow.
				/// </summary>
				public static String ActionNotFoundInDbDuringActionDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ActionNotFoundInDBDuringActionDeleting"	); } }
				public static String ActionNotFoundInDbDuringActionListReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ActionNotFoundInDBDuringActionListReading"	); } }
				public static String ActionNotFoundInDbDuringActionReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ActionNotFoundInDBDuringActionReading"	); } }
				public static String ActionNotFoundInDbDuringActionUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ActionNotFoundInDBDuringActionUpdate"	); } }
				/// <summary>
				/// A property with the same name as the next one,
				/// ChannelNotBoundToDomainDuringActionUpdate, also exists in DomainCrudMessages,
				/// but there it reads "Cloud.CloudDB.DomainCRUD.". The enclosing class decides
				/// which entry is returned.
				/// </summary>
				public static String ChannelNotBoundToDomainDuringActionCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ChannelNotBoundToDomainDuringActionCreation"	); } }
				/// <summary>
				/// Same property name as
				/// DomainCrudMessages.ChannelNotBoundToDomainDuringActionUpdate, different key:
				/// this one reads
				/// "Cloud.CloudDB.ActionCRUD.ChannelNotBoundToDomainDuringActionUpdate".
				/// </summary>
				public static String ChannelNotBoundToDomainDuringActionUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ChannelNotBoundToDomainDuringActionUpdate"	); } }
				/// <summary>
				/// The property is DomainNotFoundDuringActionCreation, without "InDb", while the
				/// next one includes it. Each name matches its own key apart from the "DB" casing.
				/// </summary>
				public static String DomainNotFoundDuringActionCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.DomainNotFoundDuringActionCreation"	); } }
				public static String DomainNotFoundInDbDuringActionUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.DomainNotFoundInDBDuringActionUpdate"	); } }
				public static String FailedToCreateActionsListForSecChannel { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.FailedToCreateActionsListForSecChannel"	); } }
				/// <summary>
				/// The key ends with "InDBDuringActionListReading", again with upper-case "DB".
				/// </summary>
				public static String ServerForChannelNotFoundInDbDuringActionListReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ActionCRUD.ServerForChannelNotFoundInDBDuringActionListReading"	); } }
			}

			/// <summary>
			/// Keys here start with "Cloud.CloudDB.AuthLabelCRUD.". The class holds two entries.
			/// </summary>
			public static class AuthLabelCrudMessages
			{
				/// <summary>
				/// The key has "AuthenticationIsNotAvailable" with "Is", which the property name
				/// drops. The store must hold the longer form.
				/// </summary>
				public static String AuthenticationNotAvailableDueToOftenUserLogging { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.AuthLabelCRUD.AuthenticationIsNotAvailableDueToOftenUserLogging"	); } }
				public static String NumberOfAuthenticationIsExceeded { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.AuthLabelCRUD.NumberOfAuthenticationIsExceeded"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.AutoUpdateServerCRUD.". Inside the keys the
			/// abbreviation is written "SAU" in upper case, while the properties use "Sau".
			/// </summary>
			public static class AutoUpdateServerCrudMessages
			{
				/// <summary>
				/// The key segment is "BeginToDeleteSAUInfo"; the property's "Sau" does not reach
				/// the lookup.
				/// </summary>
				public static String BeginToDeleteSauInfo { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.AutoUpdateServerCRUD.BeginToDeleteSAUInfo"	); } }
				public static String BeginToReadSauInfo { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.AutoUpdateServerCRUD.BeginToReadSAUInfo"	); } }
				public static String SauInfoDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.AutoUpdateServerCRUD.SAUInfoDeleted"	); } }
				public static String SauInfoSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.AutoUpdateServerCRUD.SAUInfoSent"	); } }
				/// <summary>
				/// The key uses "ServerAUInfoNotFound" with upper-case "AU", matching the property
				/// only apart from casing.
				/// </summary>
				public static String ServerAuInfoNotFound { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.AutoUpdateServerCRUD.ServerAUInfoNotFound"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.BalancerCRUD.". The class holds five entries.
			/// </summary>
			public static class BalancerCrudMessages
			{
				public static String BalancerAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.BalancerCRUD.BalancerAlreadyExists"	); } }
				public static String BalancerNotFoundDuringBalancerLogWriting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.BalancerCRUD.BalancerNotFoundDuringBalancerLogWriting"	); } }
				public static String BalancerNotFoundDuringBalancerReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.BalancerCRUD.BalancerNotFoundDuringBalancerReading"	); } }
				public static String BalancerNotFoundDuringBalancerUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.BalancerCRUD.BalancerNotFoundDuringBalancerUpdate"	); } }
				/// <summary>
				/// The key is longer than the property:
				/// "FailedToCheckIfTheBalancerMayBalanceTheCloud" contains two "The" that the
				/// property name leaves out.
				/// </summary>
				public static String FailedToCheckIfBalancerMayBalanceCloud { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.BalancerCRUD.FailedToCheckIfTheBalancerMayBalanceTheCloud"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.ChannelCRUD.". This is the largest CloudDB subclass,
			/// and several of its keys differ from their property names in spelling, so check the
			/// literal rather than the name when matching an entry in the store.
			/// </summary>
			public static class ChannelCrudMessages
			{
				/// <summary>
				/// The key ends in "SecOBject" with a capital B; the property uses "SecObject".
				/// </summary>
				public static String BeginToBindChannelToSecObject { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.BeginToBindChannelToSecOBject"	); } }
				/// <summary>
				/// The key segment is "BeginToDeletChannelFromDomain", without the final "e" of
				/// "Delete".
				/// </summary>
				public static String BeginToDeleteChannelFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.BeginToDeletChannelFromDomain"	); } }
				public static String ChannelAlreadyInAllowedList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelAlreadyInAllowedList"	); } }
				public static String ChannelAlreadyInArchiveForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelAlreadyInArchiveForbiddenList"	); } }
				public static String ChannelAlreadyInForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelAlreadyInForbiddenList"	); } }
				public static String ChannelAlreadyNotInArchiveForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelAlreadyNotInArchiveForbiddenList"	); } }
				public static String ChannelInfoInDomainNotFoundDuringChannelUnboundFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelInfoInDomainNotFoundDuringBChannelUnboundFromDomain"	); } }
				public static String ChannelIsAlreadyNotInAllowedList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelIsAlreadyNotInAllowedList"	); } }
				public static String ChannelIsAlreadyNotInForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelIsAlreadyNotInForbiddenList"	); } }
				public static String ChannelNotFoundDuringAddingChannelToPublicDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringAddingChannelToPublicDomain"	); } }
				/// <summary>
				/// The key reads "ChannelNotFoundDuringBChannelBindingToServer". The extra "B" is
				/// only in the literal.
				/// </summary>
				public static String ChannelNotFoundDuringChannelBindingToServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringBChannelBindingToServer"	); } }
				/// <summary>
				/// The "DuringBChannelUnbound" key form again. The property name leaves out the
				/// "B".
				/// </summary>
				public static String ChannelNotFoundDuringChannelUnboundFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringBChannelUnboundFromDomain"	); } }
				/// <summary>
				/// The key has "BindingCHannelToDomain" with two capitals.
				/// DomainNotFoundDuringBindingChannelToDomain below uses the same "CHannel" form.
				/// </summary>
				public static String ChannelNotFoundDuringBindingChannelToDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringBindingCHannelToDomain"	); } }
				public static String ChannelNotFoundDuringBindingToArchiveForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringBindingToArchiveForbiddenList"	); } }
				public static String ChannelNotFoundDuringBindingToGroup { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringBindingToGroup"	); } }
				/// <summary>
				/// The property ends in "ChannelDelete" but the key ends in "ChanDelete", the short
				/// form also used by ChannelNotFoundDuringChanUpdate.
				/// </summary>
				public static String ChannelNotFoundDuringChannelDelete { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringChanDelete"	); } }
				/// <summary>
				/// The key matches the property name exactly; despite "Binding" and "FromDomain" in
				/// the name, it is separate from the unbind-related entries above.
				/// </summary>
				public static String ChannelNotFoundDuringChannelBindingFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringChannelBindingFromDomain"	); } }
				public static String ChannelNotFoundDuringChannelReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringChannelReading"	); } }
				public static String ChannelNotFoundDuringChannelReadingRest { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringChannelReadingRest"	); } }
				public static String ChannelNotFoundDuringChannelsBindingReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringChannelsBindingReading"	); } }
				public static String ChannelNotFoundDuringChannelsServerReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringChannelsServerReading"	); } }
				/// <summary>
				/// Here the property itself keeps "ChanUpdate", so property and key agree.
				/// </summary>
				public static String ChannelNotFoundDuringChanUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringChanUpdate"	); } }
				public static String ChannelNotFoundDuringReadingServersOfChannels { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringReadingServersOfChannels"	); } }
				public static String ChannelNotFoundDuringUnbindingToArchiveForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringUnbindingToArchiveForbiddenList"	); } }
				public static String ChannelNotFoundDuringUnbindingToGroup { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ChannelNotFoundDuringUnbindingToGroup"	); } }
				public static String DeletingChannelInfoInDomains { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.DeletingChannelInfoInDomains"	); } }
				public static String DomainNotFoundDuringChannelUnboundFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.DomainNotFoundDuringBChannelUnboundFromDomain"	); } }
				public static String DomainNotFoundDuringBindingChannelToDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.DomainNotFoundDuringBindingCHannelToDomain"	); } }
				/// <summary>
				/// The key begins "ErrorDuingPulicDomainCreation"; both "Duing" and "Pulic" differ
				/// from the property. The store entry must match this literal.
				/// </summary>
				public static String ErrorDuringPublicDomainCreationDuringAddingChannelToPublicDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ErrorDuingPulicDomainCreationDuringAddingChannelToPublicDomain"	); } }
				public static String ErrorDuringChannelDeletingFromDataBase { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ErrorDuringChannelDeletingFromDataBase"	); } }
				/// <summary>
				/// The key starts "GrouplNotFound" with an extra "l". The three Group-not-found
				/// entries after it match their property names.
				/// </summary>
				public static String GroupNotFoundDuringBindingChannelToGroup { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.GrouplNotFoundDuringBindingChannelToGroup"	); } }
				public static String GroupNotFoundDuringBindingToArchiveForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.GroupNotFoundDuringBindingToArchiveForbiddenList"	); } }
				public static String GroupNotFoundDuringChannelUnbindingToGroup { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.GroupNotFoundDuringChannelUnbindingToGroup"	); } }
				public static String GroupNotFoundDuringUnbindingToArchiveForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.GroupNotFoundDuringUnbindingToArchiveForbiddenList"	); } }
				/// <summary>
				/// The key reads "PulicDomainNotFoundCreationDuringAddingChannelToPublicDomain". It
				/// contains "Pulic" and a "Creation" segment that the property name lacks.
				/// </summary>
				public static String PublicDomainNotFoundDuringAddingChannelToPublicDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.PulicDomainNotFoundCreationDuringAddingChannelToPublicDomain"	); } }
				public static String SecObjectNotFoundDuringChannelBindingFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.SecObjectNotFoundDuringChannelBindingFromDomain"	); } }
				/// <summary>
				/// Pairs with SecObjectNotFoundDuringChannelBindingFromDomain above; the two keys
				/// differ only in "Binding" versus "Unbinding".
				/// </summary>
				public static String SecObjectNotFoundDuringChannelUnbindingFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.SecObjectNotFoundDuringChannelUnbindingFromDomain"	); } }
				/// <summary>
				/// The last ChannelCRUD entry; its key matches the property name exactly.
				/// </summary>
				public static String ServerNotFoundDuringChannelsServerReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ChannelCRUD.ServerNotFoundDuringChannelsServerReading"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.ClusterCRUD.". Apart from
			/// DomainIdIsTheSameAsParentId, each key matches its property name.
			/// </summary>
			public static class ClusterCrudMessages
			{
				public static String CloudLicenceIsNotInstalled { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.CloudLicenceIsNotInstalled"	); } }
				public static String ClusterNotFoundDuringClusterDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringClusterDeleting"	); } }
				/// <summary>
				/// ClusterNotFoundDuringClusterLicence… has four variants, for installation,
				/// reading, update and validating, each with its own key.
				/// </summary>
				public static String ClusterNotFoundDuringClusterLicenceInstallation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringClusterLicenceInstallation"	); } }
				public static String ClusterNotFoundDuringClusterLicenceReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringClusterLicenceReading"	); } }
				public static String ClusterNotFoundDuringClusterLicenceUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringClusterLicenceUpdate"	); } }
				public static String ClusterNotFoundDuringClusterLicenceValidating { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringClusterLicenceValidating"	); } }
				public static String ClusterNotFoundDuringClusterReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringClusterReading"	); } }
				public static String ClusterNotFoundDuringClusterUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringClusterUpdate"	); } }
				public static String ClusterNotFoundDuringSuperUserUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterNotFoundDuringSuperUserUpdate"	); } }
				public static String ClusterWithTheSameNameAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ClusterWithTheSameNameAlreadyExists"	); } }
				/// <summary>
				/// The key reads "DomainIdIsThaSameAsParentId" with "Tha" in place of the
				/// property's "The".
				/// </summary>
				public static String DomainIdIsTheSameAsParentId { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.DomainIdIsThaSameAsParentId"	); } }
				public static String LicenceIsIncorrect { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.LicenceIsIncorrect"	); } }
				public static String ServerHasMoreLicencesThanCluster { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ClusterCRUD.ServerHasMoreLicencesThanCluster"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.CommonConfigCRUD.". Several keys here spell "Been" as
			/// "Benn", so copy a literal from the store rather than from the property name.
			/// </summary>
			public static class CommonConfigCrudMessages
			{
				public static String AddingChannelToCloud { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.AddingChannelToCloud"	); } }
				/// <summary>
				/// The key ends in "InDB" with upper-case "DB". AddingGroupForDomainInDb and
				/// AddingRootUserForDomainInDb use the same form.
				/// </summary>
				public static String AddingDomainInDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.AddingDomainInDB"	); } }
				public static String AddingGroupForDomainInDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.AddingGroupForDomainInDB"	); } }
				public static String AddingInfoAboutDomainsGroupsUsers { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.AddingInfoAboutDomainsGroupsUsers"	); } }
				public static String AddingInfoAboutSecObjectsAndChannels { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.AddingInfoAboutSecObjectsAndChannels"	); } }
				public static String AddingRootUserForDomainInDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.AddingRootUserForDomainInDB"	); } }
				public static String AddingSecObjectToCloud { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.AddingSecObjectToCloud"	); } }
				public static String BeginToCreateCommonConfig { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.BeginToCreateCommonConfig"	); } }
				public static String BeginToCreateCommonConfigForUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.BeginToCreateCommonConfigForUser"	); } }
				/// <summary>
				/// Unlike the next entry, this key spells "ChannelHasBeenBoundToServer" the same
				/// way as the property.
				/// </summary>
				public static String ChannelHasBeenBoundToServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.ChannelHasBeenBoundToServer"	); } }
				/// <summary>
				/// The key is "ChannelHasBennAdded". GroupHasBeenAdded, SecObjectHasBeenAdded and
				/// UserHasBeenAdded use "Benn" too, while DomainHasBeenAdded keeps "Been".
				/// </summary>
				public static String ChannelHasBeenAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.ChannelHasBennAdded"	); } }
				/// <summary>
				/// The key segment is "ChannelsBindingToServersInDB", with upper-case "DB".
				/// </summary>
				public static String ChannelsBindingToServersInDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.ChannelsBindingToServersInDB"	); } }
				/// <summary>
				/// The property says "Configured" while the key ends "ChannelWronglyConfigurated".
				/// Only the literal reaches GetString.
				/// </summary>
				public static String ChannelWronglyConfigured { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.ChannelWronglyConfigurated"	); } }
				/// <summary>
				/// The one "HasBeenAdded" key in this class spelled with "Been". Its siblings use
				/// "Benn".
				/// </summary>
				public static String DomainHasBeenAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.DomainHasBeenAdded"	); } }
				public static String EndedDomainGroupUserCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.EndedDomainGroupUserCreation"	); } }
				public static String EndedToBindChannelsToServers { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.EndedToBindChannelsToServers"	); } }
				public static String ErrorDuringPublicDomainCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.ErrorDuringPublicDomainCreation"	); } }
				/// <summary>
				/// The key begins "ErrorDuriUserCreation", with "Duri" in place of "During".
				/// </summary>
				public static String ErrorDuringUserCreationForPublicDomainCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.ErrorDuriUserCreationForPublicDomainCreation"	); } }
				public static String GroupHasBeenAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.GroupHasBennAdded"	); } }
				public static String SecObjectCreationHasEnded { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.SecObjectCreationHasEnded"	); } }
				public static String SecObjectHasBeenAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.SecObjectHasBennAdded"	); } }
				public static String ThereAreNoServersInCommonConfig { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.ThereAreNoServersInCommonConfig"	); } }
				/// <summary>
				/// The key "UnableToLoadCommonCOnfigBeacauseOFDomainock" differs from the property
				/// in several characters. The store must hold this exact string for the lookup to
				/// find its entry.
				/// </summary>
				public static String UnableToLoadCommonConfigBecauseOfDomainLock { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.UnableToLoadCommonCOnfigBeacauseOFDomainock"	); } }
				public static String UserHasBeenAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.UserHasBennAdded"	); } }
				/// <summary>
				/// The last CommonConfigCRUD entry; its key matches the property name.
				/// </summary>
				public static String WrongReturnIdForCreatedDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.CommonConfigCRUD.WrongReturnIdForCreatedDomain"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.DomainCRUD.". The two ChannelNotBoundToDomain…
			/// entries at the top overlap by name with ActionCrudMessages but are separate entries.
			/// </summary>
			public static class DomainCrudMessages
			{
				/// <summary>
				/// Reads the DomainCRUD key. ActionCrudMessages has no entry for the
				/// "ActionReading" case, only creation and update.
				/// </summary>
				public static String ChannelNotBoundToDomainDuringActionReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.ChannelNotBoundToDomainDuringActionReading"	); } }
				/// <summary>
				/// Same property name as
				/// ActionCrudMessages.ChannelNotBoundToDomainDuringActionUpdate. Because the keys
				/// differ in their third segment, the two can carry different texts.
				/// </summary>
				public static String ChannelNotBoundToDomainDuringActionUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.ChannelNotBoundToDomainDuringActionUpdate"	); } }
				public static String DeletingAllGroupsOfDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DeletingAllGroupsOfDomain"	); } }
				public static String DeletingAllUsersOfDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DeletingAllUsersOfDomain"	); } }
				public static String DomainHasBeenUpdated { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainHasBeenUpdated"	); } }
				/// <summary>
				/// The key has "SignAbount" where the property has "SignAbout". The update variant
				/// on the next line uses the same key spelling.
				/// </summary>
				public static String DomainHasNoSignAboutChannelDuringChannelInDomainReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainHasNoSignAbountChannelDuringChannelInDomainReading"	); } }
				/// <summary>
				/// Same "Abount" form in the key as the reading variant above.
				/// </summary>
				public static String DomainHasNoSignAboutChannelDuringChannelInDomainUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainHasNoSignAbountChannelDuringChannelInDomainUpdate"	); } }
				public static String DomainNotFoundDuringActionReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainNotFoundDuringActionReading"	); } }
				public static String DomainNotFoundDuringActionUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainNotFoundDuringActionUpdate"	); } }
				public static String DomainNotFoundDuringChannelInDomainReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainNotFoundDuringChannelInDomainReading"	); } }
				public static String DomainNotFoundDuringChannelInDomainUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainNotFoundDuringChannelInDomainUpdate"	); } }
				public static String DomainNotFoundDuringDomainDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainNotFoundDuringDomainDeleting"	); } }
				public static String DomainNotFoundDuringDomainReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainNotFoundDuringDomainReading"	); } }
				public static String DomainNotFoundDuringDomainUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainNotFoundDuringDomainUpdate"	); } }
				/// <summary>
				/// Creation and update each have their own duplicate-name key,
				/// "DomainWithTheSameNameAlreadyExists" and the same with "DuringDomainUpdate".
				/// </summary>
				public static String DomainWithTheSameNameAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainWithTheSameNameAlreadyExists"	); } }
				public static String DomainWithTheSameNameAlreadyExistsDuringDomainUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.DomainWithTheSameNameAlreadyExistsDuringDomainUpdate"	); } }
				public static String UserNotFoundDuringReadingDomainForUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.DomainCRUD.UserNotFoundDuringReadingDomainForUser"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.GroupCRUD.". Several entries describe missing
			/// domains, users or groups during group reading for a user; each one is a separate
			/// key.
			/// </summary>
			public static class GroupCrudMessages
			{
				public static String DomainNotFoundDuringGroupCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.DomainNotFoundDuringGroupCreation"	); } }
				public static String DomainNotFoundDuringGroupReadingForUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.DomainNotFoundDuringGroupReadingForUser"	); } }
				public static String DomainNotFoundDuringGroupUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.DomainNotFoundDuringGroupUpdate"	); } }
				public static String DomainNotFoundDuringReadingServersForChannels { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.DomainNotFoundDuringReadingServersForChannels"	); } }
				/// <summary>
				/// GroupForUserNotFound…, GroupNotFound…, UserNotFound… and UserOfDomainNotFound…
				/// during group reading for a user are four distinct entries, so a caller picks the
				/// one that matches the lookup that failed.
				/// </summary>
				public static String GroupForUserNotFoundDuringGroupReadingForUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupForUserNotFoundDuringGroupReadingForUser"	); } }
				public static String GroupHasLargerRightsThanDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupHasLargerRightsThanDomain"	); } }
				public static String GroupHasUsers { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupHasUsers"	); } }
				public static String GroupNotFoundDuringGroupDelete { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupNotFoundDuringGroupDelete"	); } }
				public static String GroupNotFoundDuringGroupReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupNotFoundDuringGroupReading"	); } }
				public static String GroupNotFoundDuringGroupReadingForUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupNotFoundDuringGroupReadingForUser"	); } }
				public static String GroupNotFoundDuringGroupUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupNotFoundDuringGroupUpdate"	); } }
				public static String GroupNotFoundDuringReadingServersForChannels { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupNotFoundDuringReadingServersForChannels"	); } }
				/// <summary>
				/// There are three duplicate-name texts for groups: this one, one ending in
				/// "DuringUpdate", and GroupWithTheSameNameExistsDuringGroupUpdate. They are
				/// separate keys and may differ.
				/// </summary>
				public static String GroupWithTheSameNameAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupWithTheSameNameAlreadyExists"	); } }
				public static String GroupWithTheSameNameAlreadyExistsDuringUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupWithTheSameNameAlreadyExistsDuringUpdate"	); } }
				/// <summary>
				/// Differs from the key two lines above both in missing "Already" and in
				/// "DuringGroupUpdate" versus "DuringUpdate"; both literals must exist in the store
				/// for their properties to find entries.
				/// </summary>
				public static String GroupWithTheSameNameExistsDuringGroupUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.GroupWithTheSameNameExistsDuringGroupUpdate"	); } }
				public static String UserNotFoundDuringGroupReadingForUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.UserNotFoundDuringGroupReadingForUser"	); } }
				public static String UserOfDomainNotFoundDuringGroupReadingForUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.GroupCRUD.UserOfDomainNotFoundDuringGroupReadingForUser"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.MonitoringCRUD.". This class has a single entry.
			/// </summary>
			public static class MonitoringCrudMessages
			{
				public static String SettingsNotFoundDuringSettingsReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.MonitoringCRUD.SettingsNotFoundDuringSettingsReading"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.ProvisioningAgentCRUD.". Both the creation and update
			/// duplicate texts are present, each with its own key.
			/// </summary>
			public static class ProvisioningAgentCrudMessages
			{
				public static String AgentAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ProvisioningAgentCRUD.AgentAlreadyExists"	); } }
				public static String AgentNotFoundDuringAgentDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ProvisioningAgentCRUD.AgentNotFoundDuringAgentDeleting"	); } }
				public static String AgentNotFoundDuringAgentInfoReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ProvisioningAgentCRUD.AgentNotFoundDuringAgentInfoReading"	); } }
				public static String AgentNotFoundDuringAgentUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ProvisioningAgentCRUD.AgentNotFoundDuringAgentUpdate"	); } }
				public static String AgentWithTheSameHostNameAndPortsAlreadyExistsDuringAgentUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ProvisioningAgentCRUD.AgentWithTheSameHostNameAndPortsAlreadyExistsDuringAgentUpdate"	); } }
				/// <summary>
				/// The key begins "AgenWithTheSame", without the "t" the property has. Editing
				/// either the property or the literal alone changes nothing in the other.
				/// </summary>
				public static String AgentWithTheSameHostNameAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ProvisioningAgentCRUD.AgenWithTheSameHostNameAlreadyExists"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.SecMapCRUD.". The update entries use "SecMUpdate" in
			/// both property and key, so they match.
			/// </summary>
			public static class SecMapCrudMessages
			{
				public static String ChannelInDomainNotFoundDuringSecMapCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.ChannelInDomainNotFoundDuringSecMapCreation"	); } }
				public static String DomainNotFoundDuringSecMapCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.DomainNotFoundDuringSecMapCreation"	); } }
				public static String DomainNotFoundDuringSecMapDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.DomainNotFoundDuringSecMapDeleting"	); } }
				public static String DomainNotFoundDuringSecMapReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.DomainNotFoundDuringSecMapReading"	); } }
				/// <summary>
				/// Property and key both contain "SecMUpdate", so no spelling gap needs tracking
				/// here.
				/// </summary>
				public static String DomainNotFoundDuringSecMUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.DomainNotFoundDuringSecMUpdate"	); } }
				public static String SecMapNotFoundDuringSecMapDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.SecMapNotFoundDuringSecMapDeleting"	); } }
				public static String SecMapNotFoundDuringSecMapReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.SecMapNotFoundDuringSecMapReading"	); } }
				public static String SecMapNotFoundDuringSecMUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapCRUD.SecMapNotFoundDuringSecMUpdate"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.SecMapSwitcherCRUD.". Each CRUD step has a
			/// domain-not-found entry, and all but creation also have a switcher-not-found entry;
			/// creation has a SecMap-not-found entry instead.
			/// </summary>
			public static class SecMapSwitcherCrudMessages
			{
				public static String DomainNotFoundDuringSwitcherCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.DomainNotFoundDuringSwitcherCreation"	); } }
				public static String DomainNotFoundDuringSwitcherDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.DomainNotFoundDuringSwitcherDeleting"	); } }
				public static String DomainNotFoundDuringSwitcherReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.DomainNotFoundDuringSwitcherReading"	); } }
				public static String DomainNotFoundDuringSwitcherUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.DomainNotFoundDuringSwitcherUpdate"	); } }
				public static String SecMapNotFoundDuringSwitcherCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.SecMapNotFoundDuringSwitcherCreation"	); } }
				public static String SwitcherNotFoundDuringSwitcherDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.SwitcherNotFoundDuringSwitcherDeleting"	); } }
				public static String SwitcherNotFoundDuringSwitcherReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.SwitcherNotFoundDuringSwitcherReading"	); } }
				public static String SwitcherNotFoundDuringSwitcherUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecMapSwitcherCRUD.SwitcherNotFoundDuringSwitcherUpdate"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.SecObjectCRUD.". The Impossible… entries name the
			/// refused operations, while the rest report missing domains or parents.
			/// </summary>
			public static class SecObjectCrudMessages
			{
				public static String DomainNotFoundDuringDomainForSecObjectReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.DomainNotFoundDuringDomainForSecObjectReading"	); } }
				public static String DomainNotFoundDuringSecObjectCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.DomainNotFoundDuringSecObjectCreation"	); } }
				public static String DomainNotFoundDuringSecObjectDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.DomainNotFoundDuringSecObjectDeleting"	); } }
				public static String DomainNotFoundDuringSecObjectReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.DomainNotFoundDuringSecObjectReading"	); } }
				public static String DomainNotFoundDuringSecObjectUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.DomainNotFoundDuringSecObjectUpdate"	); } }
				public static String ImpossibleToDeleteRootSecObject { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.ImpossibleToDeleteRootSecObject"	); } }
				public static String ImpossibleToDeleteSecObjectWithChildSecObjectsAndChannels { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.ImpossibleToDeleteSecObjectWithChildSecObjectsAndChannels"	); } }
				public static String ImpossibleToTransferSecObjectBetweenDomainsDuringSecObjectUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.ImpossibleToTransferSecObjectBetweenDomainsDuringSecObjectUpdate"	); } }
				public static String ImpossibleUseCurrentSecObjectAsParentDuringSecObjectUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.ImpossibleUseCurrentSecObjectAsParentDuringSecObjectUpdate"	); } }
				/// <summary>
				/// Property and key both keep "NewOldDomain"; the next line is the "OldDomain"
				/// variant with its own key.
				/// </summary>
				public static String NewOldDomainNotFoundDuringSecObjectTransfer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.NewOldDomainNotFoundDuringSecObjectTransfer"	); } }
				public static String OldDomainNotFoundDuringSecObjectTransfer { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.OldDomainNotFoundDuringSecObjectTransfer"	); } }
				public static String ParentSecObjectNotFoundDuringSecObjectCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.ParentSecObjectNotFoundDuringSecObjectCreation"	); } }
				/// <summary>
				/// The key ends in "SecObjeUpdate", shorter than the property's "SecObjectUpdate".
				/// </summary>
				public static String ParentSecObjectNotFoundDuringSecObjectUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.ParentSecObjectNotFoundDuringSecObjeUpdate"	); } }
				/// <summary>
				/// The key contains "DuriUniqueSecObjectCreation" where the property has
				/// "DuringUnique".
				/// </summary>
				public static String ParentSecObjectNotFoundDuringUniqueSecObjectCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.ParentSecObjectNotFoundDuriUniqueSecObjectCreation"	); } }
				public static String SecObjectNotFoundDuringSecObjectReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SecObjectCRUD.SecObjectNotFoundDuringSecObjectReading"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.ServerCRUD.". The class covers servers, their
			/// settings, history and channel state, each with separate not-found entries per
			/// operation.
			/// </summary>
			public static class ServerCrudMessages
			{
				public static String ChannelNotBoundToAnyServerDuringChannelStateReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ChannelNotBoundToAnyServerDuringChannelStateReading"	); } }
				public static String ChannelNotFoundDuringChannelStateReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ChannelNotFoundDuringChannelStateReading"	); } }
				public static String ChannelsDoesntHaveHistoryDuringChannelStateReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ChannelsDoesntHaveHistoryDuringChannelStateReading"	); } }
				/// <summary>
				/// Singular and plural forms, here and on the next line, are distinct keys. Both
				/// start "ImpossibleToDeletServer", without the "e" the property names have.
				/// </summary>
				public static String ImpossibleToDeleteServerWithBoundChannel { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ImpossibleToDeletServerWithBoundChannel"	); } }
				/// <summary>
				/// Plural counterpart of the previous entry, with the same "Delet" form in its key.
				/// </summary>
				public static String ImpossibleToDeleteServerWithBoundChannels { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ImpossibleToDeletServerWithBoundChannels"	); } }
				public static String ServerAlreadyExistsDuringServerCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerAlreadyExistsDuringServerCreation"	); } }
				/// <summary>
				/// The three ServerDoesntHaveHistory… entries differ only by the operation at the
				/// end of the key, so each caller's context gets its own text.
				/// </summary>
				public static String ServerDoesntHaveHistoryDuringChannelStateReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerDoesntHaveHistoryDuringChannelStateReading"	); } }
				public static String ServerDoesntHaveHistoryDuringLastServerInfoReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerDoesntHaveHistoryDuringLastServerInfoReading"	); } }
				public static String ServerDoesntHaveHistoryDuringServerInfoReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerDoesntHaveHistoryDuringServerInfoReading"	); } }
				/// <summary>
				/// ServerInfoHasBeenSaved and ServerInfoIsFresh are status texts rather than
				/// errors, but they are read the same way as the rest.
				/// </summary>
				public static String ServerInfoHasBeenSaved { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerInfoHasBeenSaved"	); } }
				public static String ServerInfoIsFresh { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerInfoIsFresh"	); } }
				public static String ServerNotFoundDuringChannelsOfServerReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringChannelsOfServerReading"	); } }
				public static String ServerNotFoundDuringChannelStateReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringChannelStateReading"	); } }
				public static String ServerNotFoundDuringLastAddedChannelReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringLastAddedChannelReading"	); } }
				public static String ServerNotFoundDuringLastServerInfoReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringLastServerInfoReading"	); } }
				public static String ServerNotFoundDuringServerDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringServerDeleting"	); } }
				public static String ServerNotFoundDuringServerInfoReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringServerInfoReading"	); } }
				public static String ServerNotFoundDuringServerInfoUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringServerInfoUpdate"	); } }
				public static String ServerNotFoundDuringServerReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringServerReading"	); } }
				public static String ServerNotFoundDuringServerUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringServerUpdate"	); } }
				public static String ServerNotFoundDuringSettingsDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerNotFoundDuringSettingsDeleting"	); } }
				public static String ServerSettingsAlreadyExistsDuringSettingsCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerSettingsAlreadyExistsDuringSettingsCreation"	); } }
				public static String ServerSettingsNotFoundDuringSettingsReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerSettingsNotFoundDuringSettingsReading"	); } }
				/// <summary>
				/// Both property and key end in "SettinUpdate", so they match; the reading variant
				/// above uses the full "Settings".
				/// </summary>
				public static String ServerSettingsNotFoundDuringSettinUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerSettingsNotFoundDuringSettinUpdate"	); } }
				/// <summary>
				/// Creation and update of a server with a clashing host name and ports each read
				/// their own key, as on the next line.
				/// </summary>
				public static String ServerWithSuchHostNameAndPortsAlreadyExistsDuringServerCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerWithSuchHostNameAndPortsAlreadyExistsDuringServerCreation"	); } }
				public static String ServerWithSuchHostNameAndPortsAlreadyExistsDuringServerUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.ServerCRUD.ServerWithSuchHostNameAndPortsAlreadyExistsDuringServerUpdate"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.SessionCRUD.". The class holds four entries.
			/// </summary>
			public static class SessionCrudMessages
			{
				public static String DomainNotFoundDuringSessionCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SessionCRUD.DomainNotFoundDuringSessionCreation"	); } }
				public static String SessionIsOutdated { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SessionCRUD.SessionIsOutdated"	); } }
				public static String SessionNotFoundDuringSessionCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SessionCRUD.SessionNotFoundDuringSessionCreation"	); } }
				public static String UserNotFoundDuringSessionCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.SessionCRUD.UserNotFoundDuringSessionCreation"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.CloudDB.UsersCRUD.", plural "Users", while other sections use
			/// singular names such as "GroupCRUD".
			/// </summary>
			public static class UsersCrudMessages
			{
				public static String DomainNotFoundDuringUserCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.DomainNotFoundDuringUserCreation"	); } }
				public static String DomainNotFoundDuringUserReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.DomainNotFoundDuringUserReading"	); } }
				public static String DomainNotFoundDuringUserUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.DomainNotFoundDuringUserUpdate"	); } }
				public static String GroupForUserWithSuchNameNotFoundDuringUserReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.GroupForUserWithSuchNameNotFoundDuringUserReading"	); } }
				public static String GroupNotFoundDuringUserCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.GroupNotFoundDuringUserCreation"	); } }
				public static String GroupNotFoundDuringUserUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.GroupNotFoundDuringUserUpdate"	); } }
				public static String UserNotBoundToAnyExistingGroup { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.UserNotBoundToAnyExistingGroup"	); } }
				public static String UserNotFoundDuringUserDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.UserNotFoundDuringUserDeleting"	); } }
				public static String UserNotFoundDuringUserReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.UserNotFoundDuringUserReading"	); } }
				public static String UserNotFoundDuringUserUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.UserNotFoundDuringUserUpdate"	); } }
				/// <summary>
				/// Distinct from UserNotFoundDuringUserReading above; the "WithSuchName" key gives
				/// lookups by name their own text.
				/// </summary>
				public static String UserWithSuchNameNotFoundDuringUserReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.UserWithSuchNameNotFoundDuringUserReading"	); } }
				public static String UserWithTheSameNameAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.UserWithTheSameNameAlreadyExists"	); } }
				/// <summary>
				/// UserWithTheSameNameAlreadyExists and this "DuringCreation" form are separate
				/// keys and can hold different texts.
				/// </summary>
				public static String UserWithTheSameNameAlreadyExistsDuringCreation { get { return LocalizationStore.GetInstance().GetString( "Cloud.CloudDB.UsersCRUD.UserWithTheSameNameAlreadyExistsDuringCreation"	); } }
			}
		}

		/// <summary>
		/// Holds no properties of its own, only four nested classes whose keys start with
		/// "Cloud.RestRequestServer." followed by "Config", "ConfigurationApplier", "REST" or
		/// "RestRequest".
		/// </summary>
		public static class RestRequestServerMessages
		{
			/// <summary>
			/// Keys start with "Cloud.RestRequestServer.Config.". Two entries.
			/// </summary>
			public static class ConfigMessages
			{
				public static String SessionLimitExcess { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.Config.SessionLimitExcess"	); } }
				public static String SessionTimePeriodBan { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.Config.SessionTimePeriodBan"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.RestRequestServer.ConfigurationApplier.". Five entries.
			/// </summary>
			public static class ConfigurationApplierMessages
			{
				public static String ChannelAlreadyExists { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.ConfigurationApplier.ChannelAlreadyExists"	); } }
				public static String ChannelConfigurationIsIncorrect { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.ConfigurationApplier.ChannelConfigurationIsIncorrect"	); } }
				public static String ChannelNotFoundWhileChanging { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.ConfigurationApplier.ChannelNotFoundWhileChanging"	); } }
				public static String ChannelNotFoundWhileDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.ConfigurationApplier.ChannelNotFoundWhileDeleting"	); } }
				/// <summary>
				/// The property ends in "Id" but the key segment is "NewStringID".
				/// </summary>
				public static String NewStringId { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.ConfigurationApplier.NewStringID"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.RestRequestServer.REST." with "REST" upper case, unlike the
			/// class name. This is the largest class in the file, and many of its keys differ from
			/// their property names in casing or spelling, so always match against the literal.
			/// </summary>
			public static class RestMessages
			{
				public static String ActionDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ActionDeleted"	); } }
				public static String ActionDeletingErrorChannelNotFound { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ActionDeletingErrorChannelNotFound"	); } }
				public static String ActionSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ActionSent"	); } }
				public static String ActionUpdated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ActionUpdated"	); } }
				public static String ActiveDomainDelForbidden { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ActiveDomainDelForbidden"	); } }
				/// <summary>
				/// EMailHeader, EMailNotificationSubject and the EmailNotification… entries differ
				/// in "EMail" versus "Email" casing in both property and key, and each pair
				/// matches.
				/// </summary>
				public static String AttemptToSendEmail { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.AttemptToSendEmail"	); } }
				public static String AutoUpdateServerRequestProcessing { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.AutoUpdateServerRequestProcessing"	); } }
				public static String Balancer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.Balancer"	); } }
				public static String BalancerDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.BalancerDeleted"	); } }
				public static String BalancerSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.BalancerSent"	); } }
				public static String BalancerUpdated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.BalancerUpdated"	); } }
				public static String CannotDeleteActiveUser { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.CannotDeleteActiveUser"	); } }
				public static String ChangingDatabaseCreds { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChangingDatabaseCreds"	); } }
				/// <summary>
				/// The key segment is "ChanneilInDomainSent", with an extra "i", while the property
				/// is ChannelInDomainSent.
				/// </summary>
				public static String ChannelInDomainSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChanneilInDomainSent"	); } }
				public static String ChannelAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelAdded"	); } }
				public static String ChannelAddedToAllowedList { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelAddedToAllowedList"	); } }
				public static String ChannelAddedToForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelAddedToForbiddenList"	); } }
				/// <summary>
				/// The property is ChannelNotBoundToAnyServer but the key reads
				/// "ChannelArebtBoundToAnyServer", differently worded. Keep the literal when
				/// renaming the property.
				/// </summary>
				public static String ChannelNotBoundToAnyServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelArebtBoundToAnyServer"	); } }
				public static String ChannelBoundToDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelBoundToDomain"	); } }
				public static String ChannelChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelChanged"	); } }
				public static String ChannelChangedOnlyInDatabase { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelChangedOnlyInDatabase"	); } }
				public static String ChannelDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelDeleted"	); } }
				public static String ChannelDeletedFromAllowedList { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelDeletedFromAllowedList"	); } }
				/// <summary>
				/// The key has "FromDBBut" with upper-case "DB".
				/// </summary>
				public static String ChannelDeletedFromDbButWithErrorOnServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelDeletedFromDBButWithErrorOnServer"	); } }
				public static String ChannelDeletedFromForbiddenList { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelDeletedFromForbiddenList"	); } }
				public static String ChannelDescriptionInDomainDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelDescriptionInDomainDeleted"	); } }
				public static String ChannelHistorySent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelHistorySent"	); } }
				public static String ChannelIncorrectlyConfigured { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelIncorrectlyConfigured"	); } }
				public static String ChannelInDomainChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelInDomainChanged"	); } }
				public static String ChannelsBoundToDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelsBoundToDomain"	); } }
				public static String ChannelsBoundToServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelsBoundToServer"	); } }
				/// <summary>
				/// The key ends "ChangedInDBOnly".
				/// </summary>
				public static String ChannelsChangedInDbOnly { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelsChangedInDBOnly"	); } }
				public static String ChannelSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelSent"	); } }
				/// <summary>
				/// The key reads "ChannelSuccessfullBoundToServer", without the "y" of the
				/// property.
				/// </summary>
				public static String ChannelSuccessfullyBoundToServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelSuccessfullBoundToServer"	); } }
				public static String ChannelsUnBoundFromDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelsUnBoundFromDomain"	); } }
				public static String ChannelsUnboundFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelsUnboundFromServer"	); } }
				public static String ChannelUnboundFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelUnboundFromServer"	); } }
				public static String ChannelUnBoundToDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelUnBoundToDomain"	); } }
				/// <summary>
				/// The key ends "ChannelWasntBountToAnyServer", with "Bount" where the property has
				/// "Bound".
				/// </summary>
				public static String ChannelWasntBoundToAnyServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ChannelWasntBountToAnyServer"	); } }
				/// <summary>
				/// The key ends in "WrittenToDB".
				/// </summary>
				public static String CloudLicenceWrittenToDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.CloudLicenceWrittenToDB"	); } }
				public static String ClusterChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterChanged"	); } }
				public static String ClusterChangingAuthorizationError { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterChangingAuthorizationError"	); } }
				public static String ClusterCreated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterCreated"	); } }
				public static String ClusterDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterDeleted"	); } }
				public static String ClusterLicenceSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterLicenceSent"	); } }
				public static String ClusterSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterSent"	); } }
				public static String ClusterStateIsForAdminsOnly { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterStateIsForAdminsOnly"	); } }
				public static String ClusterStateSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ClusterStateSent"	); } }
				public static String CommonConfigSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.CommonConfigSent"	); } }
				public static String CommonRestError { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.CommonRestError"	); } }
				public static String ConfigExError { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ConfigExError"	); } }
				public static String CountryListSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.CountryListSent"	); } }
				/// <summary>
				/// The property is Db while the key's last segment is "DB". DbAccessError and
				/// DbDataUpdated below follow the same casing split.
				/// </summary>
				public static String Db { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DB"	); } }
				public static String DbAccessError { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DBAccessError"	); } }
				public static String DbDataUpdated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DBDataUpdated"	); } }
				/// <summary>
				/// The key contains "ProperServerFOrChannel", with a capital O.
				/// </summary>
				public static String DidntFindProperServerForChannel { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DidntFindProperServerFOrChannel"	); } }
				public static String DomainCreated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DomainCreated"	); } }
				public static String DomainDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DomainDeleted"	); } }
				public static String DomainRightsExcess { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DomainRightsExcess"	); } }
				public static String DomainSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DomainSent"	); } }
				public static String DomainUpdated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.DomainUpdated"	); } }
				public static String EMailHeader { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.EMailHeader"	); } }
				public static String EmailNotificationChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.EmailNotificationChanged"	); } }
				public static String EmailNotificationCreated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.EmailNotificationCreated"	); } }
				public static String EmailNotificationDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.EmailNotificationDeleted"	); } }
				public static String EmailNotificationSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.EmailNotificationSent"	); } }
				public static String EMailNotificationSubject { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.EMailNotificationSubject"	); } }
				/// <summary>
				/// The key segment ends in "DBConnectionFiles".
				/// </summary>
				public static String ErrorDuringAccessToDbConnectionFiles { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringAccessToDBConnectionFiles"	); } }
				public static String ErrorDuringActionApplying { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringActionApplying"	); } }
				public static String ErrorDuringAddingChannelToAllowedListOnServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringAddingChannelToAllowedListOnServer"	); } }
				public static String ErrorDuringAddingChannelToForbiddenArchiveListOnServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringAddingChannelToForbiddenArchiveListOnServer"	); } }
				public static String ErrorDuringAddingChannelToForbiddenListOnServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringAddingChannelToForbiddenListOnServer"	); } }
				/// <summary>
				/// The key ends "ConnectionToDB".
				/// </summary>
				public static String ErrorDuringChangingDataOfConnectionToDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringChangingDataOfConnectionToDB"	); } }
				public static String ErrorDuringChangingNetworkId { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringChangingNetworkId"	); } }
				public static String ErrorDuringChannelHistoryGetting { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringChannelHistoryGetting"	); } }
				public static String ErrorDuringCommonConfigReading { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringCommonConfigReading"	); } }
				public static String ErrorDuringConnectionToServerOfCamera { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringConnectionToServerOfCamera"	); } }
				public static String ErrorDuringGettingServerInfoFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringGettingServerInfoFromServer"	); } }
				public static String ErrorDuringGettingServerSettings { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringGettingServerSettings"	); } }
				public static String ErrorDuringMonitoringSettingsUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringMonitoringSettingsUpdate"	); } }
				public static String ErrorDuringNewBindingToNewServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringNewBindingToNewServer"	); } }
				/// <summary>
				/// The key reads "ErrorDuringroupChangingOnServer", joining "During" and "roup".
				/// The next entry uses the same form.
				/// </summary>
				public static String ErrorDuringGroupChangingOnServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringroupChangingOnServer"	); } }
				/// <summary>
				/// Same "ErrorDuringroup" form as the previous key.
				/// </summary>
				public static String ErrorDuringGroupDeletingFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringroupDeletingFromServer"	); } }
				public static String ErrorDuringServerDbInfoUpdating { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringServerDbInfoUpdating"	); } }
				public static String ErrorDuringServerDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringServerDeleting"	); } }
				public static String ErrorDuringServerSettingsUpdate { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringServerSettingsUpdate"	); } }
				public static String ErrorDuringServerStateGetting { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringServerStateGetting"	); } }
				public static String ErrorDuringUpdatingUserOnServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringUpdatingUserOnServer"	); } }
				public static String ErrorDuringUserDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorDuringUserDeleting"	); } }
				public static String ErrorInLicencing { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorInLicencing"	); } }
				public static String ErrorOfBalancerDeleting { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorOfBalancerDeleting"	); } }
				public static String ErrorOfBindingToDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorOfBindingToDomain"	); } }
				public static String ErrorOfGettingServerForChannel { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorOfGettingServerForChannel"	); } }
				/// <summary>
				/// The key ends "FromDB".
				/// </summary>
				public static String ErrorOfGettingServerFromDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ErrorOfGettingServerFromDB"	); } }
				public static String ExcessDomainLicense { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ExcessDomainLicense"	); } }
				/// <summary>
				/// The key has "Chacking" where the property has "Checking".
				/// </summary>
				public static String FailDuringCheckingValidityOfServerForTheChannel { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.FailDuringChackingValidityOfServerForTheChannel"	); } }
				public static String FailDuringChannelUpdateOnServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.FailDuringChannelUpdateOnServer"	); } }
				public static String FailedToLockConfiguration { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.FailedToLockConfiguration"	); } }
				/// <summary>
				/// FailureLine, FailureListHeader, FailureMessageExample, FailuresList and
				/// NewFailures are looked up like every other text. Any placeholders inside the
				/// returned strings are handled by their callers, not here.
				/// </summary>
				public static String FailureLine { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.FailureLine"	); } }
				public static String FailureListHeader { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.FailureListHeader"	); } }
				public static String FailureMessageExample { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.FailureMessageExample"	); } }
				public static String FailuresList { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.FailuresList"	); } }
				public static String GroupAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.GroupAdded"	); } }
				public static String GroupChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.GroupChanged"	); } }
				public static String GroupDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.GroupDeleted"	); } }
				public static String GroupSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.GroupSent"	); } }
				public static String HierarchyNotMatch { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.HierarchyNotMatch"	); } }
				public static String IncorrectLoginOrPassword { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.IncorrectLoginOrPassword"	); } }
				/// <summary>
				/// The key ends "WithID", upper case, while the property ends "WithId".
				/// </summary>
				public static String InfoAboutDeviceWithId { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.InfoAboutDeviceWithID"	); } }
				public static String InfoAboutRequestedChannelSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.InfoAboutRequestedChannelSent"	); } }
				public static String InsufficientRights { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.InsufficientRights"	); } }
				public static String MinInfoOfChannelsSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.MinInfoOfChannelsSent"	); } }
				public static String NetworkIdChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NetworkIdChanged"	); } }
				public static String NewFailures { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NewFailures"	); } }
				/// <summary>
				/// The NoRightsFor… entries each have a key matching the property, except
				/// NoRightsForSmartTv, whose key ends "SmartTV".
				/// </summary>
				public static String NoRightsForConnectionToGateway { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NoRightsForConnectionToGateway"	); } }
				public static String NoRightsForCreateChildDomain { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NoRightsForCreateChildDomain"	); } }
				public static String NoRightsForMobileClients { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NoRightsForMobileClients"	); } }
				/// <summary>
				/// Key segment "NoRightsForSmartTV"; the casing of "TV" is kept in the literal.
				/// </summary>
				public static String NoRightsForSmartTv { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NoRightsForSmartTV"	); } }
				public static String NoRightsForWebClient { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NoRightsForWebClient"	); } }
				public static String NoRightsToEnter { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.NoRightsToEnter"	); } }
				public static String ObjectSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ObjectSent"	); } }
				public static String ProcessorError { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ProcessorError"	); } }
				public static String ProperServerNotFound { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ProperServerNotFound"	); } }
				public static String ProvAgentInfoChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ProvAgentInfoChanged"	); } }
				public static String ProvAgentInfoDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ProvAgentInfoDeleted"	); } }
				public static String ProvAgentInfoSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ProvAgentInfoSent"	); } }
				public static String ProvAgentInfoWritten { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ProvAgentInfoWritten"	); } }
				public static String ReportAboutAuthSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ReportAboutAuthSent"	); } }
				public static String ReportAboutLicencingSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ReportAboutLicencingSent"	); } }
				public static String ReportAboutSessionSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ReportAboutSessionSent"	); } }
				public static String RequestProcessorNotFoundProbablyRequestIncorrect { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.RequestProcessorNotFoundProbablyRequestIncorrect"	); } }
				/// <summary>
				/// SauDataReadingFromCloud, SauDataSent and SauDeleted use "Sau" in their keys,
				/// while SauUpdated's key uses "SAU", so no single casing holds across the group.
				/// </summary>
				public static String SauDataReadingFromCloud { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SauDataReadingFromCloud"	); } }
				public static String SauDataSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SauDataSent"	); } }
				public static String SauDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SauDeleted"	); } }
				/// <summary>
				/// The key ends in "SAUUpdated", upper case, unlike its "Sau" neighbours.
				/// </summary>
				public static String SauUpdated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SAUUpdated"	); } }
				/// <summary>
				/// The key ends "SauWrittenInDB", mixing "Sau" with upper-case "DB".
				/// </summary>
				public static String SauWrittenInDb { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SauWrittenInDB"	); } }
				public static String ScenarioChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ScenarioChanged"	); } }
				public static String SecMapChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapChanged"	); } }
				public static String SecMapCreated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapCreated"	); } }
				public static String SecMapDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapDeleted"	); } }
				public static String SecMapSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapSent"	); } }
				public static String SecMapSwChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapSwChanged"	); } }
				public static String SecMapSwCreated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapSwCreated"	); } }
				public static String SecMapSwDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapSwDeleted"	); } }
				public static String SecMapSwSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecMapSwSent"	); } }
				public static String SecObjAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecObjAdded"	); } }
				public static String SecObjChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecObjChanged"	); } }
				public static String SecObjDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecObjDeleted"	); } }
				public static String SecObjSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SecObjSent"	); } }
				public static String ServerChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ServerChanged"	); } }
				public static String ServerCreated { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ServerCreated"	); } }
				public static String ServerDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ServerDeleted"	); } }
				public static String ServerSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ServerSent"	); } }
				public static String ServerSettingChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ServerSettingChanged"	); } }
				public static String ServerSettingSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ServerSettingSent"	); } }
				public static String ServerStateSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ServerStateSent"	); } }
				public static String SuccessAuthReport { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SuccessAuthReport"	); } }
				public static String SuccessfulUnboundInButNotFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SuccessfulUnboundInButNotFromServer"	); } }
				public static String SuperUserChangingError { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SuperUserChangingError"	); } }
				/// <summary>
				/// Long property names here match their keys word for word. Only the lookup
				/// happens; whatever follow-up the name mentions is done by its callers.
				/// </summary>
				public static String SuperUserPasswordChangedAndWeHaveToReloadMonitoring { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.SuperUserPasswordChangedAndWeHaveToReloadMonitoring"	); } }
				public static String ThereIsNoLicenceForChannelsInCloud { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ThereIsNoLicenceForChannelsInCloud"	); } }
				/// <summary>
				/// The key has "ThereisNoLicence" with a lower-case "is", while the preceding
				/// entry's key uses "ThereIs".
				/// </summary>
				public static String ThereIsNoLicenceForThisChannel { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.ThereisNoLicenceForThisChannel"	); } }
				public static String UnknownRequestType { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UnknownRequestType"	); } }
				public static String UnpredictableError { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UnpredictableError"	); } }
				/// <summary>
				/// The key ends "ReturnedTiInitialState" with "Ti" where the property has "To". The
				/// next entry shares this form.
				/// </summary>
				public static String UnsuccessfulChangingCamerasOnServerAndErrorReturnedToInitialState { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UnsuccessfulChangingCamerasOnServerAndErrorReturnedTiInitialState"	); } }
				/// <summary>
				/// Same "ReturnedTi" spelling as the previous key.
				/// </summary>
				public static String UnsuccessfulChangingCamerasOnServerReturnedToInitialState { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UnsuccessfulChangingCamerasOnServerReturnedTiInitialState"	); } }
				/// <summary>
				/// The key begins "UnsuccessfulUpdatinChannel", without the "g" of the property.
				/// The shorter variant on the next line uses the same form.
				/// </summary>
				public static String UnsuccessfulUpdatingChannelOnServerAndUnsuccessfulReturnedToInitialStateReadChannelAgain { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UnsuccessfulUpdatinChannelOnServerAndUnsuccessfulReturnedToInitialStateReadChannelAgain"	); } }
				/// <summary>
				/// The key contains "UnsuccessfulUpdatinChannel", as on the line above.
				/// </summary>
				public static String UnsuccessfulUpdatingChannelOnServerReturnedToInitialState { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UnsuccessfulUpdatinChannelOnServerReturnedToInitialState"	); } }
				/// <summary>
				/// The key reads "UnsuccessGetingOfServerSettings", with a single "t" in "Geting".
				/// </summary>
				public static String UnsuccessGettingOfServerSettings { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UnsuccessGetingOfServerSettings"	); } }
				public static String UserAdded { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UserAdded"	); } }
				public static String UserChanged { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UserChanged"	); } }
				public static String UserDeleted { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UserDeleted"	); } }
				public static String UserSent { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UserSent"	); } }
				public static String UsersLimitExcess { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.UsersLimitExcess"	); } }
				/// <summary>
				/// The last REST entry; its key matches the property name.
				/// </summary>
				public static String WrongRequestUrl { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.REST.WrongRequestUrl"	); } }
			}

			/// <summary>
			/// Keys start with "Cloud.RestRequestServer.RestRequest.". This class holds one entry.
			/// </summary>
			public static class RestRequestMessages
			{
				/// <summary>
				/// The only RestRequest text, read like every other property through GetInstance
				/// and GetString with its literal key.
				/// </summary>
				public static String ErrorFromServer { get { return LocalizationStore.GetInstance().GetString( "Cloud.RestRequestServer.RestRequest.ErrorFromServer"	); } }
			}
		}
	}
}

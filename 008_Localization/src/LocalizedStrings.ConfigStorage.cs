/*
 * Gives each text of the configuration storage screens its own parameterless static method that
 * looks the text up in the localization store. Each method builds no text itself. It passes one
 * fixed key to TryGetTranslation on whatever LocalizationStore.GetInstance() returns, and it
 * returns that result unchanged. Every key is the prefix Configurator.ConfigStorage, then a dot,
 * then a suffix. No state is kept here, so every call repeats the lookup and reflects what the
 * store holds at that moment, and the calls need no particular order.
 */
namespace Localization
{
    public static partial class LocalizedStrings {
        public static partial class ConfigStorageStrings {
            /// <summary>
            /// Every accessor in this class works this way: fetch the store through GetInstance on
            /// each call, ask it for one literal key, and return the result without checking it. A
            /// caller therefore gets exactly what TryGetTranslation yields, even for a key the
            /// store does not hold. The key is a separate string literal, so renaming the method
            /// leaves the key as it is. Editing the literal changes which entry is requested for
            /// every caller of this method.
            /// </summary>
            public static string ConnectingToServer() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ConnectingToServer");  }
			/// <summary>
			/// The key suffix here is ConnectToserver, with a lowercase s, while the method is
			/// named ConnectToServer. The literal, not the method name, is what reaches the store,
			/// so the two cannot be treated as identical when searching for this entry.
			/// </summary>
			public static string ConnectToServer() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ConnectToserver");  }
			/// <summary>
			/// CurrentHost and CurrentStorageStatus request suffixes that match their method names
			/// exactly, so a text search for either name finds both the accessor and its key.
			/// </summary>
			public static string CurrentHost() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.CurrentHost");  }
			public static string CurrentStorageStatus() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.CurrentStorageStatus");  }
			/// <summary>
			/// DifferentLicenseParamsError and DifferentProductTypesError are separate keys from
			/// ErrorWrongProductTypes and ProductTypeDoesntMatchWhileMakeServermain further down.
			/// Similar names share no entry, and each accessor reads only its own literal.
			/// </summary>
			public static string DifferentLicenseParamsError() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.DifferentLicenseParamsError");  }
			public static string DifferentProductTypesError() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.DifferentProductTypesError");  }
			/// <summary>
			/// Short suffixes such as DoIt, Next, Ok and Refuse still carry the
			/// Configurator.ConfigStorage prefix, so their full keys differ from same-named entries
			/// under any other prefix. For example, DoIt() requests Configurator.ConfigStorage.DoIt
			/// and nothing else.
			/// </summary>
			public static string DoIt() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.DoIt");  }
			public static string DontMatchesLicenseTypes() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.DontMatchesLicenseTypes");  }
			/// <summary>
			/// EditCurrentServerUrl and EditCurrentServerUrlHeader are two distinct keys. Header is
			/// part of the literal and is not chosen at run time, because these methods take no
			/// arguments and always request the same key.
			/// </summary>
			public static string EditCurrentServerUrl() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.EditCurrentServerUrl");  }
			public static string EditCurrentServerUrlHeader() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.EditCurrentServerUrlHeader");  }
			/// <summary>
			/// The Ehk group keeps that abbreviation as it stands in both the method name and the
			/// key, so EhkCorrupt() requests Configurator.ConfigStorage.EhkCorrupt.
			/// EhkIsCorruptedQuest and EhkIsDisconnect are separate entries from EhkCorrupt and
			/// EhkDisconnect.
			/// </summary>
			public static string EhkCorrupt() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.EhkCorrupt");  }
			public static string EhkDisconnect() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.EhkDisconnect");  }
			public static string EhkIsCorruptedQuest() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.EhkIsCorruptedQuest");  }
			public static string EhkIsDisconnect() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.EhkIsDisconnect");  }
			public static string EnterCorrectPort() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.EnterCorrectPort");  }
			public static string ErrorCheckUser() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ErrorCheckUser");  }
			/// <summary>
			/// The key suffix here is ErrorGuiLOcalHost, with an uppercase O, which differs in case
			/// from the method name ErrorGuiLocalHost. As with ConnectToServer, the literal decides
			/// which entry is requested.
			/// </summary>
			public static string ErrorGuiLocalHost() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ErrorGuiLOcalHost");  }
			public static string ErrorMainIsUnavailable() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ErrorMainIsUnavailable");  }
			public static string ErrorMakeMainFail() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ErrorMakeMainFail");  }
			/// <summary>
			/// ErrorNeedChangeIpFirst and NeedChangeLocalIp further down are unrelated literals.
			/// Choosing between them is left to the caller, since nothing here picks a text from a
			/// condition.
			/// </summary>
			public static string ErrorNeedChangeIpFirst() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ErrorNeedChangeIpFirst");  }
			public static string ErrorOpenConfigFile() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ErrorOpenConfigFile");  }
			public static string ErrorWrongProductTypes() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ErrorWrongProductTypes");  }
			public static string ExpandAllTooltip() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ExpandAllTooltip");  }
			public static string FailFixServerAddress() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.FailFixServerAddress");  }
			public static string FailMainIsOff() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.FailMainIsOff");  }
			public static string FailUnbind() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.FailUnbind");  }
			/// <summary>
			/// FoundChannelsWithSameIds and ThereAreRedefinedChannelBindings are separate keys.
			/// Neither method looks at any channels; each only returns the stored text.
			/// </summary>
			public static string FoundChannelsWithSameIds() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.FoundChannelsWithSameIds");  }
			/// <summary>
			/// HideParametrs pairs with ShowParametrs further down. Neither method holds state, so
			/// which text appears depends only on which accessor the caller invokes.
			/// </summary>
			public static string HideParametrs() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.HideParametrs");  }
			public static string InputNewPortLabel() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.InputNewPortLabel");  }
			public static string IpAddressesAdapters() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.IpAddressesAdapters");  }
			public static string IpDontMatch() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.IpDontMatch");  }
			/// <summary>
			/// MainCurrentMain, MainCurrentMainButton and MainCurrentMainWaring are three
			/// independent keys. The extra suffixes are part of each literal, so editing one entry
			/// leaves the other two unchanged.
			/// </summary>
			public static string MainCurrentMain() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainCurrentMain");  }
			public static string MainCurrentMainButton() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainCurrentMainButton");  }
			public static string MainCurrentMainWaring() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainCurrentMainWaring");  }
			public static string MainIsUnavailableGui() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainIsUnavailableGui");  }
			public static string MainMake() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainMake");  }
			/// <summary>
			/// MainMake2 requests its own key, Configurator.ConfigStorage.MainMake2. The trailing
			/// digit is part of the literal, not an index or a count, so MainMake and MainMake2
			/// resolve to unrelated entries. The same holds for the digits in Next2, NewPort2,
			/// Port2, SearchMainSerer2 and SuccessConfWillBeRestart1.
			/// </summary>
			public static string MainMake2() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainMake2");  }
			public static string MainServeerAddLicenceDescription() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServeerAddLicenceDescription");  }
			public static string MainServerAddLicence() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerAddLicence");  }
			public static string MainServerIsNotAvailable() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerIsNotAvailable");  }
			public static string MainServerLicenceOff() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerLicenceOff");  }
			public static string MainServerLicenceOffDescr() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerLicenceOffDescr");  }
			public static string MainServerOff() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerOff");  }
			/// <summary>
			/// MainServerOff3 and MainServerOff4 follow the same rule: MainServerOff3() asks only
			/// for Configurator.ConfigStorage.MainServerOff3. The method makes no second request to
			/// MainServerOff or MainServerOffDescr if that lookup yields nothing useful.
			/// </summary>
			public static string MainServerOff3() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerOff3");  }
			public static string MainServerOff4() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerOff4");  }
			public static string MainServerOffDescr() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.MainServerOffDescr");  }
			/// <summary>
			/// NameOfClientUltra and NameOfConfUltra look like fixed names, but they are read from
			/// the store on every call rather than held as constants. What they return therefore
			/// follows the store at call time.
			/// </summary>
			public static string NameOfClientUltra() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NameOfClientUltra");  }
			public static string NameOfConfUltra() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NameOfConfUltra");  }
			public static string NeedChangeLocalIp() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NeedChangeLocalIp");  }
			public static string NeedRestartConfByChangeIp() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NeedRestartConfByChangeIp");  }
			public static string NeedUpdateToConfigure() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NeedUpdateToConfigure");  }
			public static string NewHost() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NewHost");  }
			public static string NewMainAddress() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NewMainAddress");  }
			/// <summary>
			/// NewPort2 and Port2 are distinct keys despite the shared digit. Neither takes a port
			/// value, so this class inserts no number into the returned text.
			/// </summary>
			public static string NewPort2() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NewPort2");  }
			public static string NewServerName() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NewServerName");  }
			/// <summary>
			/// Next and Next2 request two different entries. A caller that switches from one to the
			/// other changes the text looked up, not any behavior in this class.
			/// </summary>
			public static string Next() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Next");  }
			public static string Next2() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Next2");  }
			public static string NoSystem() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.NoSystem");  }
			/// <summary>
			/// Ok has a key scoped to this prefix, so its text for these screens comes from
			/// Configurator.ConfigStorage.Ok and not from any other entry with the same suffix.
			/// </summary>
			public static string Ok() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Ok");  }
			public static string OneOfTwoIsDisconnect() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.OneOfTwoIsDisconnect");  }
			public static string OneServerQuest() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.OneServerQuest");  }
			public static string OpenEmptyConfigurator() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.OpenEmptyConfigurator");  }
			public static string PickAddress() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.PickAddress");  }
			public static string Port2() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Port2");  }
			/// <summary>
			/// ProbableSure and Sure further down are separate literals. They share no lookup and
			/// no fallback between them.
			/// </summary>
			public static string ProbableSure() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ProbableSure");  }
			public static string ProductTypeDoesntMatchWhileMakeServermain() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ProductTypeDoesntMatchWhileMakeServermain");  }
			public static string Recommended() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Recommended");  }
			public static string Refuse() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Refuse");  }
			public static string SameServerExist() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SameServerExist");  }
			public static string SearchHeader() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SearchHeader");  }
			public static string SearchMainSerer() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SearchMainSerer");  }
			public static string SearchMainSerer2() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SearchMainSerer2");  }
			public static string Server() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Server");  }
			public static string ServerAddress() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerAddress");  }
			/// <summary>
			/// ServerIsMainTb keeps its suffix as it stands in both the method name and the key.
			/// </summary>
			public static string ServerIsMainTb() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerIsMainTb");  }
			public static string ServerLost() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerLost");  }
			public static string ServerNameClose() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerNameClose");  }
			/// <summary>
			/// Neither ServerSettingsDisconnect nor ServerSettingsDisconnectWithoutUrl takes an
			/// argument, so nothing in this class puts a URL or any other value into the returned
			/// text. Choosing between the two is left to the caller.
			/// </summary>
			public static string ServerSettingsDisconnect() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerSettingsDisconnect");  }
			public static string ServerSettingsDisconnectWithoutUrl() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerSettingsDisconnectWithoutUrl");  }
			public static string ServerStatusGui() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerStatusGui");  }
			public static string ServerStorageStatusGui() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ServerStorageStatusGui");  }
			public static string ShowParametrs() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ShowParametrs");  }
			public static string StandNameClose() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.StandNameClose");  }
			public static string SuccessChangeAddress() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SuccessChangeAddress");  }
			/// <summary>
			/// SuccessConfWillBeRestart and SuccessConfWillBeRestart1 are independent keys. The
			/// trailing 1 selects a different literal, not a variant of the same entry.
			/// </summary>
			public static string SuccessConfWillBeRestart() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SuccessConfWillBeRestart");  }
			public static string SuccessConfWillBeRestart1() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SuccessConfWillBeRestart1");  }
			public static string SuccessMainServerIsOn() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SuccessMainServerIsOn");  }
			public static string SuccessTryConnect() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SuccessTryConnect");  }
			public static string Sure() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Sure");  }
			public static string SystemAddress() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.SystemAddress");  }
			/// <summary>
			/// Text1 through Text16 are listed in ordinal string order, which places Text10 to
			/// Text16 between Text1 and Text2. Each is a separate literal key; for example,
			/// Text12() requests Configurator.ConfigStorage.Text12.
			/// </summary>
			public static string Text1() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text1");  }
			public static string Text10() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text10");  }
			public static string Text11() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text11");  }
			public static string Text12() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text12");  }
			public static string Text13() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text13");  }
			public static string Text14() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text14");  }
			public static string Text15() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text15");  }
			public static string Text16() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text16");  }
			public static string Text2() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text2");  }
			public static string Text3() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text3");  }
			public static string Text4() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text4");  }
			public static string Text5() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text5");  }
			public static string Text6() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text6");  }
			public static string Text7() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text7");  }
			public static string Text8() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text8");  }
			public static string Text9() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.Text9");  }
			public static string ThereAreRedefinedChannelBindings() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.ThereAreRedefinedChannelBindings");  }
			/// <summary>
			/// TryConnectAgain and TryConnectAgainButton are two keys. The Button suffix is part of
			/// the literal, so both entries can be edited independently in the store.
			/// </summary>
			public static string TryConnectAgain() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.TryConnectAgain");  }
			public static string TryConnectAgainButton() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.TryConnectAgainButton");  }
			public static string TryFixName() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.TryFixName");  }
			/// <summary>
			/// Unlike ConnectToServer and ErrorGuiLocalHost, TrymakeCurrentMainQuest uses the same
			/// spelling and case, including the lowercase m, in the method name and the key, so
			/// here the two match exactly.
			/// </summary>
			public static string TrymakeCurrentMainQuest() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.TrymakeCurrentMainQuest");  }
			public static string UnbindingServerUnavailable() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.UnbindingServerUnavailable");  }
			/// <summary>
			/// UpdateLicenseName and UpdateLicenseTooltipText request separate entries, and neither
			/// method reads any license data; each only returns what the store gives for its key.
			/// </summary>
			public static string UpdateLicenseName() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.UpdateLicenseName");  }
			public static string UpdateLicenseTooltipText() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.UpdateLicenseTooltipText");  }
			/// <summary>
			/// UpdateToConfigure and NeedUpdateToConfigure, earlier in the class, are distinct
			/// keys; the Need prefix belongs to the literal.
			/// </summary>
			public static string UpdateToConfigure() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.UpdateToConfigure");  }
			public static string UserType() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.UserType");  }
			/// <summary>
			/// Like every accessor above, UserType and UserTypeHeader keep no cache, so two calls
			/// in a row make two lookups through GetInstance and TryGetTranslation.
			/// </summary>
			public static string UserTypeHeader() { return LocalizationStore.GetInstance().TryGetTranslation("Configurator.ConfigStorage.UserTypeHeader");  }
        }
    }
}

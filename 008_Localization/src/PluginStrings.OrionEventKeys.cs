/*
 * Exposes localized text for an Orion integration plugin through nested static classes. Each
 * method returns the string that LocalizationStore holds for one fixed dotted key. Every accessor
 * takes the same path: it fetches the store's shared instance through GetInstance, passes a
 * hard-coded key to GetString and returns that result unchanged. Nothing is cached or stored in
 * these classes, so each call reads whatever the store yields at that moment. The keys fall into
 * three groups under Plugins.Integration.Orion: Event for event field labels, EventStatuses for
 * failure statuses, and EventTypeDescription for numbered event types.
 */
namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class IntegrationKeys
        {
            public static partial class Orion
            {
                public static partial class EventKeys
                {
                    /// <summary>
                    /// Looks up the IsConfirmationCodeError segment and hands back whatever
                    /// GetString returns for it, with no trimming, formatting or fallback in this
                    /// method.
                    /// </summary>
                    public static string IsConfirmationCodeErrorEvent()
                    {
                        // GetInstance is called on every invocation and the instance is never held
                        // in a field. This class therefore keeps no reference to the store and has
                        // no setup step of its own. A call sees the store as it is at that moment.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsConfirmationCodeError");
                    }

                    /// <summary>
                    /// This key differs from the previous one only in its last segment. Keys are
                    /// plain string literals, so the compiler does not check their spelling. A
                    /// mismatch with the resource name shows up only when the lookup runs.
                    /// </summary>
                    public static string IsConfirmationWaitingEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsConfirmationWaiting");
                    }

                    /// <summary>
                    /// The method name carries an Event suffix that the key lacks. Only the
                    /// literal, IsDuressCode, takes part in the lookup.
                    /// </summary>
                    public static string IsDuressCodeEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsDuressCode");
                    }

                    /// <summary>
                    /// Same pattern with the segment IsExpired. Renaming the method does not change
                    /// which text is returned, because only the literal decides that.
                    /// </summary>
                    public static string IsExpiredEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsExpired");
                    }

                    /// <summary>
                    /// Returns the text stored under IsNoRights. As with every accessor here, the
                    /// return value is display text and not a flag.
                    /// </summary>
                    public static string IsNoRightsEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsNoRights");
                    }

                    /// <summary>
                    /// Unlike its siblings, this key keeps the Event suffix in its last segment,
                    /// OrionDoorOpenedEvent. It cannot be formed by stripping Event from the method
                    /// name. The resource entry has to be named with the full segment for this
                    /// lookup to match it.
                    /// </summary>
                    public static string OrionDoorOpenedEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.OrionDoorOpenedEvent");
                    }

                    /// <summary>
                    /// Reads the PassMode segment. Like the rest of the group it returns text for
                    /// display, not a parsed mode value.
                    /// </summary>
                    public static string PassModeEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.PassMode");
                    }

                    /// <summary>
                    /// PersonFirstName, PersonId, PersonLastName and PersonMiddleName are four
                    /// separate keys, one per accessor. They appear in alphabetical order by method
                    /// name, not in the order a full name is written.
                    /// </summary>
                    public static string PersonFirstNameEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.PersonFirstName");
                    }

                    /// <summary>
                    /// The text is looked up under PersonId. Whatever the store returns is passed
                    /// through as is; it is not turned into a number.
                    /// </summary>
                    public static string PersonIdEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.PersonId");
                    }

                    /// <summary>
                    /// Together with the first-name and middle-name accessors, this yields one
                    /// label per name part. Any text that joins these parts is built outside this
                    /// class.
                    /// </summary>
                    public static string PersonLastNameEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.PersonLastName");
                    }

                    /// <summary>
                    /// Reads PersonMiddleName. A caller combining the person labels has to request
                    /// each one separately, since no accessor here returns them together.
                    /// </summary>
                    public static string PersonMiddleNameEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.PersonMiddleName");
                    }

                    /// <summary>
                    /// Returns the text for the SectionName segment. It stands apart from the
                    /// section-related statuses, which use the EventStatuses prefix instead of
                    /// Event.
                    /// </summary>
                    public static string SectionNameEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.SectionName");
                    }

                    /// <summary>
                    /// The key segment is TabNum, taken as it stands in the literal.
                    /// </summary>
                    public static string TabNumEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.TabNum");
                    }

                    /// <summary>
                    /// The key ends in True. The result is localized display text, not a boolean,
                    /// so its value depends on what the store returns for the active language.
                    /// </summary>
                    public static string TrueEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.True");
                    }
                }

                /// <summary>
                /// EventStatusKeys is not declared partial. Every status accessor must therefore
                /// live in this declaration; a second declaration of the class in another file
                /// would be a compile error. Its keys use the plural segment EventStatuses, and
                /// each method adds a Status suffix that the keys do not carry.
                /// </summary>
                public static class EventStatusKeys
                {
                    /// <summary>
                    /// Key segment ErrorWhileExtendToken. The method's Status suffix is dropped in
                    /// the literal, the same way the Event suffix is dropped in most EventKeys
                    /// accessors.
                    /// </summary>
                    public static string ErrorWhileExtendTokenStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileExtendToken");
                    }
                    
                    /// <summary>
                    /// Looks up ErrorWhileGetEntryPoints. Each status is a complete string by
                    /// itself; nothing here adds details such as an error message to it.
                    /// </summary>
                    public static string ErrorWhileGetEntryPointsStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetEntryPoints");
                    }
                    
                    /// <summary>
                    /// ErrorWhileGetEvents and ErrorWhileReceiveEvents further down are separate
                    /// keys. Choosing between them is up to the caller, since both return only
                    /// fixed text.
                    /// </summary>
                    public static string ErrorWhileGetEventsStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetEvents");
                    }
                    
                    /// <summary>
                    /// Reads the ErrorWhileGetEventTypes segment. It belongs to the status group
                    /// and is separate from the EventTypeDescription keys at the end of the file.
                    /// </summary>
                    public static string ErrorWhileGetEventTypesStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetEventTypes");
                    }
                    
                    /// <summary>
                    /// Returns the text stored under ErrorWhileGetLoginToken. It is a distinct
                    /// entry from the ExtendToken status above, even though both relate to a token.
                    /// </summary>
                    public static string ErrorWhileGetLoginTokenStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetLoginToken");
                    }
                    
                    /// <summary>
                    /// Reads ErrorWhileGetModuleVersion. No version value is passed in or inserted,
                    /// so the returned text is the stored string only.
                    /// </summary>
                    public static string ErrorWhileGetModuleVersionStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetModuleVersion");
                    }
                    
                    /// <summary>
                    /// Reads the ErrorWhileGetPersons segment. Like every status here it runs
                    /// through the same GetInstance and GetString sequence.
                    /// </summary>
                    public static string ErrorWhileGetPersonsStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetPersons");
                    }
                    
                    /// <summary>
                    /// ErrorWhileGetSections and the next accessor's ErrorWhileGetSectionsGroup are
                    /// different keys that happen to share a prefix. Each needs its own resource
                    /// entry.
                    /// </summary>
                    public static string ErrorWhileGetSectionsStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetSections");
                    }
                    
                    /// <summary>
                    /// The key is the previous one with Group appended. Editing one of these
                    /// literals leaves the other unchanged.
                    /// </summary>
                    public static string ErrorWhileGetSectionsGroupStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileGetSectionsGroup");
                    }
                    
                    /// <summary>
                    /// Reads ErrorWhileInitializeOrionPlugin. This is the only status key whose
                    /// segment names the plugin itself.
                    /// </summary>
                    public static string ErrorWhileInitializeOrionPluginStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileInitializeOrionPlugin");
                    }
                    
                    /// <summary>
                    /// Last member of EventStatusKeys. Because the class is not partial, a new
                    /// status accessor belongs in this block, following the same key pattern.
                    /// </summary>
                    public static string ErrorWhileReceiveEventsStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventStatuses.ErrorWhileReceiveEvents");
                    }
                }

                public static partial class EventTypeDescriptions
                {
                    /// <summary>
                    /// Each accessor turns the number in its name into the key segment Event
                    /// followed by that number. For example, EventType1Description reads
                    /// Plugins.Integration.Orion.EventTypeDescription.Event1. The key prefix is
                    /// singular EventTypeDescription while the class name is plural. No member
                    /// takes a number as an argument, so a caller holding a numeric code has to
                    /// choose the matching method itself.
                    /// </summary>
                    public static string EventType1Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1");
                    }

                    /// <summary>
                    /// The methods are sorted by their numbers as text, not by value. That is why
                    /// Event10 comes right after Event1, and Event100 through Event103 come before
                    /// the four-digit Event1034.
                    /// </summary>
                    public static string EventType10Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event10");
                    }

                    /// <summary>
                    /// EventType100Description uses Event100. Sorted as text, 100 comes before 101,
                    /// and 1034 comes after 103 because it starts with the same three characters.
                    /// </summary>
                    public static string EventType100Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event100");
                    }

                    public static string EventType101Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event101");
                    }

                    public static string EventType102Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event102");
                    }

                    public static string EventType103Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event103");
                    }

                    /// <summary>
                    /// Example of the text order: 1034 appears between 103 and 109 because
                    /// comparing characters puts 103 before 1034, and 1034 before 109.
                    /// </summary>
                    public static string EventType1034Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1034");
                    }

                    public static string EventType1035Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1035");
                    }

                    public static string EventType1036Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1036");
                    }

                    /// <summary>
                    /// After the 1034 to 1036 run, the order returns to three digits with 109 and
                    /// then 110. This follows from comparing 1036 and 109 character by character.
                    /// </summary>
                    public static string EventType109Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event109");
                    }

                    public static string EventType110Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event110");
                    }

                    /// <summary>
                    /// EventType1101Description through EventType1105Description form a run of
                    /// consecutive numbers, each with its own Event segment in the key.
                    /// </summary>
                    public static string EventType1101Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1101");
                    }

                    public static string EventType1102Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1102");
                    }

                    public static string EventType1103Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1103");
                    }

                    public static string EventType1104Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1104");
                    }

                    public static string EventType1105Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1105");
                    }

                    public static string EventType111Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event111");
                    }

                    /// <summary>
                    /// 1115 sits between 111 and 112 because the text 111 is a prefix of 1115 and
                    /// comes first.
                    /// </summary>
                    public static string EventType1115Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1115");
                    }

                    public static string EventType112Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event112");
                    }

                    public static string EventType113Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event113");
                    }

                    /// <summary>
                    /// 1133 and 1136 come right after 113 for the same prefix reason. Their keys
                    /// are Event1133 and Event1136.
                    /// </summary>
                    public static string EventType1133Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1133");
                    }

                    public static string EventType1136Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1136");
                    }

                    public static string EventType114Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event114");
                    }

                    public static string EventType117Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event117");
                    }

                    public static string EventType118Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event118");
                    }

                    public static string EventType119Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event119");
                    }

                    /// <summary>
                    /// The 1200 series starts here and runs past 1240. Numbers in it are not
                    /// contiguous, so a method's position does not tell you its number.
                    /// </summary>
                    public static string EventType1200Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1200");
                    }

                    public static string EventType1201Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1201");
                    }

                    public static string EventType1202Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1202");
                    }

                    public static string EventType1203Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1203");
                    }

                    public static string EventType1204Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1204");
                    }

                    public static string EventType1205Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1205");
                    }

                    public static string EventType1206Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1206");
                    }

                    public static string EventType1207Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1207");
                    }

                    public static string EventType1208Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1208");
                    }

                    public static string EventType1209Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1209");
                    }

                    /// <summary>
                    /// 121 is placed inside the 12xx run, after 1209 and before 1211. This is
                    /// because 121 is a prefix of 1211 when compared as text.
                    /// </summary>
                    public static string EventType121Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event121");
                    }

                    public static string EventType1211Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1211");
                    }

                    public static string EventType1212Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1212");
                    }

                    public static string EventType1213Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1213");
                    }

                    public static string EventType1214Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1214");
                    }

                    public static string EventType1215Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1215");
                    }

                    public static string EventType1216Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1216");
                    }

                    public static string EventType1218Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1218");
                    }

                    public static string EventType1219Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1219");
                    }

                    /// <summary>
                    /// Likewise, 122 falls between 1219 and 1220. Keep this order in mind when
                    /// looking for a given number in the file.
                    /// </summary>
                    public static string EventType122Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event122");
                    }

                    public static string EventType1220Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1220");
                    }

                    public static string EventType1224Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1224");
                    }

                    public static string EventType1225Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1225");
                    }

                    /// <summary>
                    /// 123 comes before 1230 through 1235 because it is a prefix of each of them.
                    /// The same pattern repeats for 126, 127 and 128 below.
                    /// </summary>
                    public static string EventType123Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event123");
                    }

                    public static string EventType1230Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1230");
                    }

                    public static string EventType1231Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1231");
                    }

                    public static string EventType1232Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1232");
                    }

                    public static string EventType1233Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1233");
                    }

                    public static string EventType1234Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1234");
                    }

                    public static string EventType1235Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1235");
                    }

                    public static string EventType1240Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1240");
                    }

                    /// <summary>
                    /// EventType126Description follows 1240. Compared as text, 1240 sorts before
                    /// 126 because the third character 4 is lower than 6.
                    /// </summary>
                    public static string EventType126Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event126");
                    }

                    public static string EventType127Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event127");
                    }

                    /// <summary>
                    /// The 1270 to 1274 run follows 127, which is a prefix of each. Every one of
                    /// them maps to Event plus its own four digits.
                    /// </summary>
                    public static string EventType1270Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1270");
                    }

                    public static string EventType1271Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1271");
                    }

                    public static string EventType1272Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1272");
                    }

                    public static string EventType1273Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1273");
                    }

                    public static string EventType1274Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1274");
                    }

                    public static string EventType128Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event128");
                    }

                    public static string EventType1280Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1280");
                    }

                    public static string EventType1281Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1281");
                    }

                    /// <summary>
                    /// 130 opens the 13xx section. Within it, 1301 through 1311 are spread around
                    /// 130 and 131 by the same text ordering.
                    /// </summary>
                    public static string EventType130Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event130");
                    }

                    public static string EventType1301Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1301");
                    }

                    public static string EventType1302Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1302");
                    }

                    public static string EventType1304Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1304");
                    }

                    public static string EventType1305Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1305");
                    }

                    public static string EventType131Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event131");
                    }

                    public static string EventType1310Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1310");
                    }

                    public static string EventType1311Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1311");
                    }

                    /// <summary>
                    /// The numbers 135 through 139 run consecutively. Each is only three digits, so
                    /// no four-digit entries are placed between them.
                    /// </summary>
                    public static string EventType135Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event135");
                    }

                    public static string EventType136Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event136");
                    }

                    public static string EventType137Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event137");
                    }

                    public static string EventType138Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event138");
                    }

                    public static string EventType139Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event139");
                    }

                    /// <summary>
                    /// EventType14Description appears near the end because the text 14 sorts after
                    /// 139 and before 140. The numeric value plays no part in this order.
                    /// </summary>
                    public static string EventType14Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event14");
                    }

                    /// <summary>
                    /// Last accessor in the file, looking up Event140. Because
                    /// EventTypeDescriptions is partial, other files may also add accessors to it;
                    /// any new one here should keep the Event plus number key form.
                    /// </summary>
                    public static string EventType140Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event140");
                    }
                }
            }
        }
    }
}

/*
 * Maps numbered Orion event types to their localized description text, with one parameterless
 * static method per event number. Each method asks the LocalizationStore instance for a string
 * under a fixed dotted key. The key's last segment is Event followed by the same number as in the
 * method name, and the method returns whatever GetString gives back. The nested static classes
 * hold no fields, so there is nothing to initialize and no call order to respect. The using
 * directive supplies SpecialNameAttribute, which is applied to every method, and the methods are
 * listed in character-by-character order of their names rather than numeric order.
 */
using System.Runtime.CompilerServices;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class IntegrationKeys
        {
            public static partial class Orion
            {
                public static partial class EventTypeDescriptions
                {
                    /// <summary>
                    /// SpecialNameAttribute is metadata that marks a member for special treatment
                    /// by tools or compilers. The body below never reads it, so it has no effect on
                    /// which string is looked up or returned.
                    /// </summary>
                    [SpecialName]
                    public static string Event231Description()
                    {
                        // GetInstance is called anew on every invocation instead of being kept in
                        // a field, so the store used is whatever GetInstance returns at that
                        // moment. The key must match the store's entry exactly, including the
                        // singular segment EventTypeDescription, which differs from the plural
                        // class name EventTypeDescriptions.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event231");
                    }

                    /// <summary>
                    /// Follows the same shape as Event231Description. The number in the method name
                    /// and the final key segment are identical, here 232, so the method name alone
                    /// tells which entry is read.
                    /// </summary>
                    [SpecialName]
                    public static string Event232Description()
                    {
                        // No try or catch surrounds the call, so any exception raised by
                        // GetInstance or GetString reaches the caller of Event232Description
                        // unchanged.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event232");
                    }

                    [SpecialName]
                    public static string Event233Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event233");
                    }

                    [SpecialName]
                    public static string Event234Description()
                    {
                        // The string is returned as it comes back, with no trimming, formatting,
                        // null check or fallback text added in this class.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event234");
                    }

                    [SpecialName]
                    public static string Event237Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event237");
                    }

                    /// <summary>
                    /// These are static members of nested static classes, so callers reach them
                    /// through the full chain
                    /// PluginStrings.IntegrationKeys.Orion.EventTypeDescriptions, for example
                    /// EventTypeDescriptions.Event238Description(). Renaming any class in that
                    /// chain changes every call site.
                    /// </summary>
                    [SpecialName]
                    public static string Event238Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event238");
                    }

                    [SpecialName]
                    public static string Event239Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event239");
                    }

                    /// <summary>
                    /// Event24 sits between Event239 and Event240 because names are compared
                    /// character by character. At the seventh character, '3' in Event239 sorts
                    /// below '4' in Event24. Event24 is also a prefix of Event240, and the shorter
                    /// name comes first. The compiler ignores member order, so this order only
                    /// serves to make a given number easy to find.
                    /// </summary>
                    [SpecialName]
                    public static string Event24Description()
                    {
                        // The key ends in Event24, with two digits, and is distinct from Event240
                        // just below. The compiler does not check string keys, so dropping or
                        // adding a digit here would read a different entry instead of failing to
                        // build.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event24");
                    }

                    /// <summary>
                    /// Event240 through Event249 run in plain numeric order because they share the
                    /// prefix Event24 and differ only in their last digit.
                    /// </summary>
                    [SpecialName]
                    public static string Event240Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event240");
                    }

                    [SpecialName]
                    public static string Event241Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event241");
                    }

                    [SpecialName]
                    public static string Event242Description()
                    {
                        // Each call performs a fresh lookup. A caller that stores the result keeps
                        // the text returned at that moment, while a caller that calls again gets
                        // whatever the store returns then.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event242");
                    }

                    [SpecialName]
                    public static string Event243Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event243");
                    }

                    [SpecialName]
                    public static string Event244Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event244");
                    }

                    [SpecialName]
                    public static string Event245Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event245");
                    }

                    [SpecialName]
                    public static string Event246Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event246");
                    }

                    [SpecialName]
                    public static string Event247Description()
                    {
                        // The key is a string literal, so adding or renaming an entry means
                        // editing both this literal and the entry the store holds. Nothing links
                        // the two at build time.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event247");
                    }

                    [SpecialName]
                    public static string Event248Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event248");
                    }

                    [SpecialName]
                    public static string Event249Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event249");
                    }

                    /// <summary>
                    /// Event25 follows Event249 for the same reason Event24 follows Event239: at
                    /// the seventh character, '4' sorts below '5'.
                    /// </summary>
                    [SpecialName]
                    public static string Event25Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event25");
                    }

                    /// <summary>
                    /// Event250 to Event255 stay in numeric order under their shared prefix
                    /// Event25.
                    /// </summary>
                    [SpecialName]
                    public static string Event250Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event250");
                    }

                    [SpecialName]
                    public static string Event251Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event251");
                    }

                    [SpecialName]
                    public static string Event252Description()
                    {
                        // The method name and the key number change together. Event252Description
                        // reads the Event252 key, and every method in this class follows that
                        // pairing, as checked one by one.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event252");
                    }

                    [SpecialName]
                    public static string Event253Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event253");
                    }

                    [SpecialName]
                    public static string Event254Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event254");
                    }

                    [SpecialName]
                    public static string Event255Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event255");
                    }

                    /// <summary>
                    /// Event26 comes after Event255 because '5' sorts below '6' at the seventh
                    /// character. It comes before Event265 because it is a prefix of that name.
                    /// </summary>
                    [SpecialName]
                    public static string Event26Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event26");
                    }

                    /// <summary>
                    /// Event265 sits between Event26 and Event27. At the seventh character, its '6'
                    /// sorts below the '7' of Event27.
                    /// </summary>
                    [SpecialName]
                    public static string Event265Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event265");
                    }

                    /// <summary>
                    /// Event27 is a prefix of Event270 to Event274, which follow it in numeric
                    /// order.
                    /// </summary>
                    [SpecialName]
                    public static string Event27Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event27");
                    }

                    [SpecialName]
                    public static string Event270Description()
                    {
                        // Event270 reads its own three-digit key. It is kept separate from the
                        // two-digit Event27 entry just above, even though the names differ by one
                        // trailing character.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event270");
                    }

                    [SpecialName]
                    public static string Event271Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event271");
                    }

                    [SpecialName]
                    public static string Event272Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event272");
                    }

                    [SpecialName]
                    public static string Event273Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event273");
                    }

                    [SpecialName]
                    public static string Event274Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event274");
                    }

                    /// <summary>
                    /// Event28 follows Event274 because '7' sorts below '8' at the seventh
                    /// character, and it leads Event280 and Event281.
                    /// </summary>
                    [SpecialName]
                    public static string Event28Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event28");
                    }

                    [SpecialName]
                    public static string Event280Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event280");
                    }

                    [SpecialName]
                    public static string Event281Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event281");
                    }

                    /// <summary>
                    /// Event29 comes after Event281 and is the last name starting with Event2.
                    /// Every later name has '3' as its sixth character, which sorts above '2'.
                    /// </summary>
                    [SpecialName]
                    public static string Event29Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event29");
                    }

                    /// <summary>
                    /// Event3 lands after Event29 and ahead of Event30. Comparing Event29 with
                    /// Event3, the sixth character '2' sorts below '3', and Event3 is a prefix of
                    /// Event30.
                    /// </summary>
                    [SpecialName]
                    public static string Event3Description()
                    {
                        // The one-digit key Event3 is read exactly as written. Keys are compared
                        // as strings, not numbers, so it is not interchangeable with Event30 or
                        // Event3000.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3");
                    }

                    /// <summary>
                    /// Event30 is a prefix of every Event300x and Event301x name, which is why it
                    /// sits directly before that four-digit block.
                    /// </summary>
                    [SpecialName]
                    public static string Event30Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event30");
                    }

                    /// <summary>
                    /// The four-digit block begins here because Event30 is a prefix of Event3000.
                    /// It runs to Event3009 before Event301, since at the eighth character the '0'
                    /// of Event3000 sorts below the '1' of Event301.
                    /// </summary>
                    [SpecialName]
                    public static string Event3000Description()
                    {
                        // The key carries all four digits, 3000. Event3000 and Event300 would be
                        // separate entries in any lookup by exact string.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3000");
                    }

                    [SpecialName]
                    public static string Event3001Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3001");
                    }

                    [SpecialName]
                    public static string Event3002Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3002");
                    }

                    [SpecialName]
                    public static string Event3003Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3003");
                    }

                    [SpecialName]
                    public static string Event3004Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3004");
                    }

                    [SpecialName]
                    public static string Event3005Description()
                    {
                        // Event3005 repeats the shared pattern, with one GetInstance call and one
                        // GetString call per invocation and no caching between calls.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3005");
                    }

                    [SpecialName]
                    public static string Event3006Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3006");
                    }

                    [SpecialName]
                    public static string Event3007Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3007");
                    }

                    [SpecialName]
                    public static string Event3008Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3008");
                    }

                    [SpecialName]
                    public static string Event3009Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3009");
                    }

                    /// <summary>
                    /// Event301 falls between Event3009 and Event3010. It sorts after the Event300x
                    /// names at the eighth character and before Event3010 because it is that name's
                    /// prefix.
                    /// </summary>
                    [SpecialName]
                    public static string Event301Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event301");
                    }

                    /// <summary>
                    /// Event3010 to Event3016 continue in numeric order after Event301, since they
                    /// differ only in their last digit.
                    /// </summary>
                    [SpecialName]
                    public static string Event3010Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3010");
                    }

                    [SpecialName]
                    public static string Event3011Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3011");
                    }

                    [SpecialName]
                    public static string Event3012Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3012");
                    }

                    [SpecialName]
                    public static string Event3013Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3013");
                    }

                    [SpecialName]
                    public static string Event3014Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3014");
                    }

                    [SpecialName]
                    public static string Event3015Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3015");
                    }

                    [SpecialName]
                    public static string Event3016Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3016");
                    }

                    /// <summary>
                    /// Event3039, Event3040, Event3050 and Event3052 close the four-digit series
                    /// before Event31. At the seventh character, their '0' sorts below the '1' of
                    /// Event31.
                    /// </summary>
                    [SpecialName]
                    public static string Event3039Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3039");
                    }

                    [SpecialName]
                    public static string Event3040Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3040");
                    }

                    [SpecialName]
                    public static string Event3050Description()
                    {
                        // As with every method here, the literal key is the only input to the
                        // lookup. The method takes no parameters, so the caller cannot influence
                        // which entry is read.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3050");
                    }

                    [SpecialName]
                    public static string Event3052Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event3052");
                    }

                    /// <summary>
                    /// Event31 opens its group because it is a prefix of Event310 through Event319,
                    /// which follow it in numeric order.
                    /// </summary>
                    [SpecialName]
                    public static string Event31Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event31");
                    }

                    [SpecialName]
                    public static string Event310Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event310");
                    }

                    [SpecialName]
                    public static string Event311Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event311");
                    }

                    [SpecialName]
                    public static string Event312Description()
                    {
                        // The value returned for Event312 is whatever GetString yields for that
                        // exact key. This class does nothing to decide what happens when the store
                        // has no matching entry.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event312");
                    }

                    [SpecialName]
                    public static string Event313Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event313");
                    }

                    [SpecialName]
                    public static string Event314Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event314");
                    }

                    [SpecialName]
                    public static string Event315Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event315");
                    }

                    [SpecialName]
                    public static string Event316Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event316");
                    }

                    [SpecialName]
                    public static string Event317Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event317");
                    }

                    [SpecialName]
                    public static string Event318Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event318");
                    }

                    [SpecialName]
                    public static string Event319Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event319");
                    }

                    /// <summary>
                    /// Event32 follows Event319 because '1' sorts below '2' at the seventh
                    /// character, and it heads Event320 through Event329.
                    /// </summary>
                    [SpecialName]
                    public static string Event32Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event32");
                    }

                    [SpecialName]
                    public static string Event320Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event320");
                    }

                    [SpecialName]
                    public static string Event321Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event321");
                    }

                    [SpecialName]
                    public static string Event322Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event322");
                    }

                    [SpecialName]
                    public static string Event323Description()
                    {
                        // Event323 reads a single fixed key, like its neighbours, so changing its
                        // text means changing the store's entry rather than this code.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event323");
                    }

                    [SpecialName]
                    public static string Event324Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event324");
                    }

                    [SpecialName]
                    public static string Event325Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event325");
                    }

                    [SpecialName]
                    public static string Event326Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event326");
                    }

                    [SpecialName]
                    public static string Event327Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event327");
                    }

                    [SpecialName]
                    public static string Event328Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event328");
                    }

                    [SpecialName]
                    public static string Event329Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event329");
                    }

                    /// <summary>
                    /// Event33 comes after Event329 and before its own extensions Event330 to
                    /// Event339, under the same prefix rule as the earlier groups.
                    /// </summary>
                    [SpecialName]
                    public static string Event33Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event33");
                    }

                    [SpecialName]
                    public static string Event330Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event330");
                    }

                    [SpecialName]
                    public static string Event331Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event331");
                    }

                    [SpecialName]
                    public static string Event332Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event332");
                    }

                    [SpecialName]
                    public static string Event333Description()
                    {
                        // Each call reaches GetInstance first and then GetString, so a failure
                        // inside GetInstance stops the method before any key is looked up.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event333");
                    }

                    [SpecialName]
                    public static string Event334Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event334");
                    }

                    [SpecialName]
                    public static string Event335Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event335");
                    }

                    [SpecialName]
                    public static string Event336Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event336");
                    }

                    [SpecialName]
                    public static string Event337Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event337");
                    }

                    [SpecialName]
                    public static string Event338Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event338");
                    }

                    [SpecialName]
                    public static string Event339Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event339");
                    }

                    /// <summary>
                    /// Event34 leads Event340 through Event345, which follow it because each of
                    /// those names begins with Event34.
                    /// </summary>
                    [SpecialName]
                    public static string Event34Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event34");
                    }

                    [SpecialName]
                    public static string Event340Description()
                    {
                        // Event340 is a distinct three-digit key from Event34 above. A slip in
                        // either literal would silently swap the two descriptions.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event340");
                    }

                    [SpecialName]
                    public static string Event341Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event341");
                    }

                    [SpecialName]
                    public static string Event342Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event342");
                    }

                    [SpecialName]
                    public static string Event343Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event343");
                    }

                    [SpecialName]
                    public static string Event344Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event344");
                    }

                    [SpecialName]
                    public static string Event345Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event345");
                    }

                    /// <summary>
                    /// Event35 is followed directly by Event36, then by Event360, which extends
                    /// Event36 by one digit.
                    /// </summary>
                    [SpecialName]
                    public static string Event35Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event35");
                    }

                    [SpecialName]
                    public static string Event36Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event36");
                    }

                    [SpecialName]
                    public static string Event360Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event360");
                    }

                    /// <summary>
                    /// Event37, Event370, Event38 and Event380 alternate short and long names, and
                    /// each long name comes right after the short name it extends.
                    /// </summary>
                    [SpecialName]
                    public static string Event37Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event37");
                    }

                    [SpecialName]
                    public static string Event370Description()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event370");
                    }

                    [SpecialName]
                    public static string Event38Description()
                    {
                        // Event38 is read by its two-digit key, kept apart from Event380, which is
                        // defined next and reads a three-digit key.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event38");
                    }

                    /// <summary>
                    /// Event380Description ends the class. A new method belongs wherever its name
                    /// falls in the same character order; for example, Event39 would follow
                    /// Event380 because '8' sorts below '9' at the seventh character.
                    /// </summary>
                    [SpecialName]
                    public static string Event380Description()
                    {
                        // Like every method above, this returns the store's result for its key
                        // directly, with one GetInstance call and one GetString call per
                        // invocation and no state kept between calls.
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event380");
                    }
                }
            }
        }
    }
}

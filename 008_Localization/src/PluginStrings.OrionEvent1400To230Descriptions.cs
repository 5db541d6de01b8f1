/*
 * Maps each Orion event type number in this range to its localized description by passing a fixed
 * resource key to LocalizationStore.Instance().GetString and returning the result unchanged. Every
 * method is static and stateless: it builds no key at runtime, caches nothing, and fetches the
 * store through Instance() on each call, so the text is whatever the store reports when the call
 * happens. The key for method EventNDescription is always the literal prefix
 * Plugins.Integration.Orion.EventTypeDescription. followed by EventN. Methods are arranged in
 * ordinal text order of their numbers, which is why 141 follows 1403 and 2 follows 199.
 */
using System.Resources;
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
					/// EventTypeDescriptions and every class around it are declared partial, so
					/// these methods merge with any other declarations of the same classes into one
					/// static class. Each EventNDescription name therefore has to be unique across
					/// all of them, or the build fails.
					/// </summary>
					public static string Event1400Description() {
						// The store is reached inside the method body rather than through a static
						// field. This class therefore does nothing with the store until a
						// description is first requested, and each call repeats the Instance()
						// lookup.
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1400");
					}

					public static string Event1401Description() {
						// The key text uses the singular EventTypeDescription even though the
						// enclosing class is EventTypeDescriptions. A new key must copy the
						// singular form used here, since only the string literal is passed to
						// GetString.
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1401");
					}

					public static string Event1402Description() {
						// The key is a plain string literal, so the compiler checks neither that
						// it exists in the store nor that its number matches the method name.
						// Renaming this method leaves the key at Event1402 unchanged.
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1402");
					}

					public static string Event1403Description() {
						// GetString's result is handed back with no null check, trimming or
						// fallback text. The caller receives exactly what the store yields for
						// Event1403, whatever that is for a key the store lacks.
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1403");
					}

					/// <summary>
					/// 141 comes after 1403 because the numbers are ordered as text. Comparing
					/// "1403" with "141" character by character, the first two characters match and
					/// '0' is less than '1' at the third, so every 140x entry precedes 141.
					/// </summary>
					public static string Event141Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event141");
					}

					public static string Event142Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event142");
					}

					public static string Event143Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event143");
					}

					public static string Event144Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event144");
					}

					public static string Event145Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event145");
					}

					/// <summary>
					/// A number that is a prefix of another sorts first, so 145 precedes 1450
					/// through 1454. Those four-digit entries all come before 146 because '5' is
					/// less than '6' at the third character.
					/// </summary>
					public static string Event1450Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1450");
					}

					public static string Event1451Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1451");
					}

					public static string Event1452Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1452");
					}

					public static string Event1453Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1453");
					}

					public static string Event1454Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1454");
					}

					public static string Event146Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event146");
					}

					public static string Event147Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event147");
					}

					public static string Event148Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event148");
					}

					/// <summary>
					/// 1480 sits between 148 and 149 for the same reason: "148" is a prefix of
					/// "1480", and "1480" loses to "149" at the third character, where '8' is less
					/// than '9'.
					/// </summary>
					public static string Event1480Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1480");
					}

					public static string Event149Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event149");
					}

					/// <summary>
					/// Event15 follows 149 because "149" and "15" differ at the second character,
					/// '4' against '5'. The two-digit key then opens the run of 150 through 159 and
					/// their four-digit children.
					/// </summary>
					public static string Event15Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event15");
					}

					public static string Event150Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event150");
					}

					public static string Event151Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event151");
					}

					public static string Event152Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event152");
					}

					public static string Event153Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event153");
					}

					/// <summary>
					/// The four-digit entries 1531 to 1533 are placed directly after their
					/// three-digit prefix 153 and before 154. To find one of these methods, locate
					/// its leading three digits first.
					/// </summary>
					public static string Event1531Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1531");
					}

					public static string Event1532Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1532");
					}

					public static string Event1533Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1533");
					}

					public static string Event154Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event154");
					}

					public static string Event1541Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1541");
					}

					public static string Event1542Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1542");
					}

					public static string Event1543Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1543");
					}

					public static string Event1544Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1544");
					}

					public static string Event155Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event155");
					}

					public static string Event156Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event156");
					}

					public static string Event157Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event157");
					}

					public static string Event158Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event158");
					}

					public static string Event1581Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1581");
					}

					public static string Event1582Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1582");
					}

					public static string Event1583Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1583");
					}

					public static string Event1584Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1584");
					}

					public static string Event1585Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1585");
					}

					public static string Event159Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event159");
					}

					public static string Event160Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event160");
					}

					/// <summary>
					/// The numbers here are not contiguous: 1602, 1604 and 1605 are present, while
					/// 1600, 1601 and 1603 are not. A caller cannot assume that a method exists for
					/// every number that falls inside this range.
					/// </summary>
					public static string Event1602Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1602");
					}

					public static string Event1604Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1604");
					}

					public static string Event1605Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1605");
					}

					public static string Event161Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event161");
					}

					/// <summary>
					/// 161 is followed directly by 165, with no entries for 162 to 164. A new
					/// number in that gap would go between these two methods to keep the ordinal
					/// text order.
					/// </summary>
					public static string Event165Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event165");
					}

					public static string Event1650Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1650");
					}

					public static string Event1651Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1651");
					}

					public static string Event1652Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1652");
					}

					public static string Event1653Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1653");
					}

					/// <summary>
					/// Event17 comes after 1653 because "1653" and "17" first differ at the second
					/// character, '6' against '7'. The two-digit key then sorts before its own
					/// longer extensions, 1700 to 1703.
					/// </summary>
					public static string Event17Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event17");
					}

					public static string Event1700Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1700");
					}

					public static string Event1701Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1701");
					}

					public static string Event1702Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1702");
					}

					public static string Event1703Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1703");
					}

					public static string Event172Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event172");
					}

					public static string Event173Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event173");
					}

					/// <summary>
					/// After 173 the list moves straight to 1750 and 1751, because "173" sorts
					/// before "1750" at the third character, where '3' is less than '5'. Only
					/// declared numbers appear, so 174 has no entry.
					/// </summary>
					public static string Event1750Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1750");
					}

					public static string Event1751Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event1751");
					}

					/// <summary>
					/// Event18 follows 1751 for the same second-character reason, '7' against '8'.
					/// The sequence then jumps to 187, as no entries for 180 to 186 appear in this
					/// class.
					/// </summary>
					public static string Event18Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event18");
					}

					public static string Event187Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event187");
					}

					public static string Event188Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event188");
					}

					public static string Event189Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event189");
					}

					/// <summary>
					/// Event19 comes before 190 because it is a prefix of it. The entries 190
					/// through 199 then run without gaps and without four-digit children.
					/// </summary>
					public static string Event19Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event19");
					}

					public static string Event190Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event190");
					}

					public static string Event191Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event191");
					}

					public static string Event192Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event192");
					}

					public static string Event193Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event193");
					}

					public static string Event194Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event194");
					}

					public static string Event195Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event195");
					}

					public static string Event196Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event196");
					}

					public static string Event197Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event197");
					}

					public static string Event198Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event198");
					}

					public static string Event199Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event199");
					}

					/// <summary>
					/// Event2 comes after 199 because the very first character decides the order,
					/// and '2' is greater than '1'. A single-digit number can therefore sit deep in
					/// the list, even though by numeric value it is the smallest entry here.
					/// </summary>
					public static string Event2Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event2");
					}

					public static string Event20Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event20");
					}

					public static string Event200Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event200");
					}

					public static string Event201Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event201");
					}

					public static string Event202Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event202");
					}

					public static string Event203Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event203");
					}

					public static string Event204Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event204");
					}

					public static string Event205Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event205");
					}

					public static string Event206Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event206");
					}

					/// <summary>
					/// Event21 follows 206 as its prefix-ordered successor, and the next method is
					/// 211 because no 210 entry is declared. The entries 211 through 219 then
					/// continue in unbroken sequence.
					/// </summary>
					public static string Event21Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event21");
					}

					public static string Event211Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event211");
					}

					public static string Event212Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event212");
					}

					public static string Event213Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event213");
					}

					public static string Event214Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event214");
					}

					public static string Event215Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event215");
					}

					public static string Event216Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event216");
					}

					public static string Event217Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event217");
					}

					public static string Event218Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event218");
					}

					public static string Event219Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event219");
					}

					/// <summary>
					/// The pattern repeats for 22: the two-digit key precedes 220 through 229, just
					/// as 20 precedes 200 through 206 and 21 precedes 211 through 219.
					/// </summary>
					public static string Event22Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event22");
					}

					public static string Event220Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event220");
					}

					public static string Event221Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event221");
					}

					public static string Event222Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event222");
					}

					public static string Event223Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event223");
					}

					public static string Event224Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event224");
					}

					public static string Event225Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event225");
					}

					public static string Event226Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event226");
					}

					public static string Event227Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event227");
					}

					public static string Event228Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event228");
					}

					public static string Event229Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event229");
					}

					public static string Event23Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event23");
					}

					/// <summary>
					/// Event230 is the last entry. By the same text ordering, a new 2300 would be
					/// placed after this method and 231 after that, because "2300" beats "231" at
					/// the third character ('0' against '1'), while 24 would come after 231.
					/// </summary>
					public static string Event230Description() {
						return LocalizationStore.Instance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event230");
					}
				}
			}
		}
	}
}

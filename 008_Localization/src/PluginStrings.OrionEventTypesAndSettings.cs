/*
 * Supplies localized display text for an integration plugin through static, parameterless
 * accessors grouped into nested static classes: event-type descriptions, pass-mode descriptions
 * and settings-screen labels. Every accessor takes the same path: it obtains the shared store from
 * LocalizationStore.GetInstance(), passes a fixed dotted key to GetString, and returns the result
 * unchanged. Each key is built from the prefix Plugins.Integration.Orion, a group segment
 * (EventTypeDescription, PassMode or Settings) and an item name. Nothing is cached here, so the
 * lookup is repeated on every call. The string literals, not the method names, are what tie each
 * accessor to its entry in the resource data.
 */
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
					/// Returns the entry whose key ends in Event39. In every accessor of this
					/// class, the number in the method name matches the number after "Event" in the
					/// key. The compiler does not check that pairing, so it has to be kept by hand
					/// when adding or copying a method.
					/// </summary>
					public static string EventType39Description()
					{
						// The store is fetched again on every call, and no field holds it or the
						// text. A caller that reads this description repeatedly gets a fresh
						// lookup each time rather than a value captured earlier.
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event39");
					}

					public static string EventType390Description()
					{
						// This key differs from the Event39 key only by a trailing digit. A slip
						// in the literal would point this accessor at a neighbour's entry, or at a
						// key the resource data does not hold, and the code would still compile.
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event390");
					}

					/// <summary>
					/// The 39x group runs without a break from 390 to 395. Each method reads the
					/// key carrying its own number.
					/// </summary>
					public static string EventType391Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event391");
					}

					public static string EventType392Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event392");
					}

					public static string EventType393Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event393");
					}

					public static string EventType394Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event394");
					}

					public static string EventType395Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event395");
					}

					/// <summary>
					/// The sequence jumps from 395 to 397, so this class has no accessor for 396.
					/// </summary>
					public static string EventType397Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event397");
					}

					/// <summary>
					/// Members are sorted by comparing their numbers as text, not by value. That is
					/// why 390 through 397 come before 4, and why 4 comes before 40.
					/// </summary>
					public static string EventType4Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event4");
					}

					public static string EventType40Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event40");
					}

					/// <summary>
					/// The four-digit series 4000 to 4003 falls between 40 and 401. Under text
					/// comparison, "4003" is less than "401" because the third character, 0, is
					/// less than 1.
					/// </summary>
					public static string EventType4000Description()
					{
						// Worked trace: GetInstance() returns the store, then GetString receives
						// "Plugins.Integration.Orion.EventTypeDescription.Event4000", which is the
						// prefix, the group segment, and "Event" followed by 4000. Its result is
						// returned as is.
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event4000");
					}

					public static string EventType4001Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event4001");
					}

					public static string EventType4002Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event4002");
					}

					public static string EventType4003Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event4003");
					}

					/// <summary>
					/// 401 to 403 form a short run after the four-digit block. Each reads its own
					/// numbered key.
					/// </summary>
					public static string EventType401Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event401");
					}

					public static string EventType402Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event402");
					}

					public static string EventType403Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event403");
					}

					/// <summary>
					/// 41 precedes 410 because a shorter string that is a prefix of a longer one
					/// sorts first.
					/// </summary>
					public static string EventType41Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event41");
					}

					public static string EventType410Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event410");
					}

					public static string EventType411Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event411");
					}

					public static string EventType412Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event412");
					}

					public static string EventType413Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event413");
					}

					/// <summary>
					/// The 41x series skips from 413 to 418, so 414 to 417 have no accessors here.
					/// </summary>
					public static string EventType418Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event418");
					}

					public static string EventType419Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event419");
					}

					/// <summary>
					/// 42 opens a run of 420, 421 and then 425 to 428. The gap between 421 and 425
					/// leaves 422 to 424 without accessors.
					/// </summary>
					public static string EventType42Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event42");
					}

					public static string EventType420Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event420");
					}

					public static string EventType421Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event421");
					}

					public static string EventType425Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event425");
					}

					public static string EventType426Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event426");
					}

					public static string EventType427Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event427");
					}

					public static string EventType428Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event428");
					}

					/// <summary>
					/// The 43x entries are 430, 431, 435, 438 and 439. There is no two-digit 43
					/// accessor before them, unlike 41, 42 and 44.
					/// </summary>
					public static string EventType430Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event430");
					}

					public static string EventType431Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event431");
					}

					public static string EventType435Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event435");
					}

					public static string EventType438Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event438");
					}

					public static string EventType439Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event439");
					}

					/// <summary>
					/// 44 is followed by a contiguous 440 to 443 block.
					/// </summary>
					public static string EventType44Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event44");
					}

					public static string EventType440Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event440");
					}

					public static string EventType441Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event441");
					}

					public static string EventType442Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event442");
					}

					public static string EventType443Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event443");
					}

					/// <summary>
					/// 45 and 46 each stand alone, with no three-digit entries sharing their prefix
					/// in this class.
					/// </summary>
					public static string EventType45Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event45");
					}

					public static string EventType46Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event46");
					}

					/// <summary>
					/// 47 heads the block 470 to 474, which closes the four-hundreds.
					/// </summary>
					public static string EventType47Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event47");
					}

					public static string EventType470Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event470");
					}

					public static string EventType471Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event471");
					}

					public static string EventType472Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event472");
					}

					public static string EventType473Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event473");
					}

					public static string EventType474Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event474");
					}

					/// <summary>
					/// 5 comes first among the fives, then 5000 to 5004. "5004" sorts before "515"
					/// because its second character, 0, is less than 1.
					/// </summary>
					public static string EventType5Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event5");
					}

					public static string EventType5000Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event5000");
					}

					public static string EventType5001Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event5001");
					}

					public static string EventType5002Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event5002");
					}

					public static string EventType5003Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event5003");
					}

					public static string EventType5004Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event5004");
					}

					/// <summary>
					/// 515 to 518 are contiguous. They are followed by 525, 527 and 528, with 526
					/// absent.
					/// </summary>
					public static string EventType515Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event515");
					}

					public static string EventType516Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event516");
					}

					public static string EventType517Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event517");
					}

					public static string EventType518Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event518");
					}

					public static string EventType525Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event525");
					}

					public static string EventType527Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event527");
					}

					public static string EventType528Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event528");
					}

					/// <summary>
					/// 550 to 552 sort before 58 because the second characters compare 5 against 8.
					/// </summary>
					public static string EventType550Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event550");
					}

					public static string EventType551Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event551");
					}

					public static string EventType552Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event552");
					}

					public static string EventType58Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event58");
					}

					/// <summary>
					/// 6 opens the sixes, followed by 600 to 602, then 67 and 69. There is no 68
					/// accessor between them.
					/// </summary>
					public static string EventType6Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event6");
					}

					public static string EventType600Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event600");
					}

					public static string EventType601Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event601");
					}

					public static string EventType602Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event602");
					}

					public static string EventType67Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event67");
					}

					public static string EventType69Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event69");
					}

					/// <summary>
					/// 7 precedes the unbroken two-digit run 70 to 79. That run is the longest
					/// contiguous stretch in this class.
					/// </summary>
					public static string EventType7Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event7");
					}

					public static string EventType70Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event70");
					}

					public static string EventType71Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event71");
					}

					public static string EventType72Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event72");
					}

					public static string EventType73Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event73");
					}

					public static string EventType74Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event74");
					}

					public static string EventType75Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event75");
					}

					public static string EventType76Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event76");
					}

					public static string EventType77Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event77");
					}

					public static string EventType78Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event78");
					}

					public static string EventType79Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event79");
					}

					/// <summary>
					/// 8 sorts after 79 because the first characters compare 7 against 8, even
					/// though 8 is numerically smaller.
					/// </summary>
					public static string EventType8Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event8");
					}

					public static string EventType80Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event80");
					}

					/// <summary>
					/// 8199 sits between 80 and 82, while 8200 and 8201 come after 82. So values
					/// that are adjacent by number, 8199 and 8200, are separated here by
					/// EventType82Description.
					/// </summary>
					public static string EventType8199Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event8199");
					}

					public static string EventType82Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event82");
					}

					public static string EventType8200Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event8200");
					}

					public static string EventType8201Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event8201");
					}

					/// <summary>
					/// 83 and 84 close the eights.
					/// </summary>
					public static string EventType83Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event83");
					}

					public static string EventType84Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event84");
					}

					/// <summary>
					/// 9 opens the final group of 90, 91, 94 to 99, 997 and 999. The gap after 91
					/// leaves 92 and 93 without accessors.
					/// </summary>
					public static string EventType9Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event9");
					}

					public static string EventType90Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event90");
					}

					public static string EventType91Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event91");
					}

					public static string EventType94Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event94");
					}

					public static string EventType95Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event95");
					}

					public static string EventType96Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event96");
					}

					public static string EventType97Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event97");
					}

					public static string EventType98Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event98");
					}

					public static string EventType99Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event99");
					}

					/// <summary>
					/// 997 follows 99 because "99" is a prefix of "997". 998 has no accessor, so
					/// 999 comes next.
					/// </summary>
					public static string EventType997Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event997");
					}

					/// <summary>
					/// Last event-type accessor. Under the text ordering used throughout, a new
					/// number goes wherever its digits compare, which is not necessarily at the
					/// end.
					/// </summary>
					public static string EventType999Description()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.EventTypeDescription.Event999");
					}
				}

				/// <summary>
				/// Unlike its sibling classes, this one is not declared partial, so its whole
				/// member set is the three accessors inside this declaration. Any further pass-mode
				/// string has to be added here. Its keys use the group segment PassMode rather than
				/// the class name.
				/// </summary>
				public static class PassModeDescriptions
				{
					/// <summary>
					/// Each key suffix is the method name without its PassMode prefix: Input here,
					/// NotSelected and Output below. A new member following the same pattern keeps
					/// the naming predictable.
					/// </summary>
					public static string PassModeInput()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.PassMode.Input");
					}

					/// <summary>
					/// Only the display text for the not-selected case is returned. Nothing here
					/// maps the three pass-mode strings to values or states, so choosing which one
					/// to show is left to callers.
					/// </summary>
					public static string PassModeNotSelected()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.PassMode.NotSelected");
					}

					/// <summary>
					/// Output reads the PassMode.Output key. It follows the same fetch-and-return
					/// path as the other two pass-mode accessors and returns GetString's result
					/// unaltered.
					/// </summary>
					public static string PassModeOutput()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.PassMode.Output");
					}
				}

				public static partial class OrionSettingsStrings
				{
					/// <summary>
					/// Settings keys drop the Label suffix that the method names carry, so
					/// CancelButtonLabel reads Settings.CancelButton. Renaming a method leaves the
					/// lookup unchanged, while editing the literal changes which entry is read.
					/// </summary>
					public static string CancelButtonLabel()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.CancelButton");
					}

					/// <summary>
					/// Only the caption text comes back. No connection state is read or formatted
					/// here, so any status value shown beside it has to come from elsewhere.
					/// </summary>
					public static string ConnectionStatusLabel()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.ConnectionStatus");
					}

					/// <summary>
					/// Last accessor in the settings group. ConnectionTab follows the same
					/// prefix-plus-Settings key pattern and the same per-call store lookup as every
					/// other member of the document.
					/// </summary>
					public static string ConnectionTabLabel()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.ConnectionTab");
					}
				}
			}
		}
	}
}

/*
 * Gives the rest of the program one accessor per display string. Each public static method asks
 * the shared LocalizationStore instance for a single fixed key, made of the "OrionPlugin." prefix
 * and a suffix, and returns the result unchanged. The class has no fields, so every call goes back
 * to the store and gets whatever it returns at that moment; nothing is cached here. No method
 * takes arguments, so a caller picks a string only by choosing the method. The methods do not call
 * one another and need no particular call order.
 */
namespace Localization
{
    /// <summary>
    /// Static, so it is never instantiated. Methods are listed in ordinal text order of their
    /// names, not numeric order, which is why Event17Text follows Event165Text: comparing "165"
    /// with "17" first differs at the second character, and '6' comes before '7'.
    /// </summary>
    public static class TextKeys
    {
        /// <summary>
        /// This is the pattern for every method below: get the store through GetInstance, then look
        /// up the literal key. Renaming a method leaves its key unchanged, while editing the
        /// literal makes the method ask for a different entry.
        /// </summary>
        public static string ApplyText()
        {
            // GetInstance is called on every use instead of being kept in a static field, so this
            // class holds no reference to the store between calls.
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Apply");
        }

        /// <summary>
        /// The suffix BD is used as written, and the literal is passed straight through with no
        /// trimming or case change in this class.
        /// </summary>
        public static string BDText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.BD");
        }

        /// <summary>
        /// Paired with ComeOutText below. The two differ only in the key suffix, so changing one
        /// literal does not touch the other.
        /// </summary>
        public static string ComeInText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.ComeIn");
        }

        public static string ComeOutText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.ComeOut");
        }

        /// <summary>
        /// DoorIndex is one of three keys here ending in Index, along with RazdIndex and
        /// ReaderIndex. Each has its own literal and its own method.
        /// </summary>
        public static string DoorIndexText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.DoorIndex");
        }

        /// <summary>
        /// The bare "OrionPlugin.Event" key is a prefix of every numbered event key that follows,
        /// but only this exact literal is requested; no number is appended at run time.
        /// </summary>
        public static string EventText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event");
        }

        /// <summary>
        /// Numbered event keys are fixed literals, not built from an integer. Supporting another
        /// number means adding a method like this one. Event1Text is a separate key from
        /// Event1035Text even though one key starts with the other.
        /// </summary>
        public static string Event1Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1");
        }

        /// <summary>
        /// Event1035Text sits before Event109Text because the names compare as text: "1035" and
        /// "109" share "10", and then '3' comes before '9'.
        /// </summary>
        public static string Event1035Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1035");
        }

        public static string Event109Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event109");
        }

        public static string Event110Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event110");
        }

        public static string Event1133Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1133");
        }

        public static string Event1136Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1136");
        }

        public static string Event117Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event117");
        }

        public static string Event118Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event118");
        }

        public static string Event119Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event119");
        }

        public static string Event1204Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1204");
        }

        public static string Event1205Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1205");
        }

        public static string Event121Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event121");
        }

        public static string Event1211Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1211");
        }

        public static string Event1212Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1212");
        }

        public static string Event122Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event122");
        }

        public static string Event123Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event123");
        }

        public static string Event126Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event126");
        }

        public static string Event127Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event127");
        }

        public static string Event149Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event149");
        }

        public static string Event152Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event152");
        }

        /// <summary>
        /// Event1531Text through Event1533Text are three consecutive numbers, but each is still its
        /// own method with its own key literal.
        /// </summary>
        public static string Event1531Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1531");
        }

        public static string Event1532Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1532");
        }

        public static string Event1533Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event1533");
        }

        public static string Event158Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event158");
        }

        public static string Event165Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event165");
        }

        public static string Event17Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event17");
        }

        /// <summary>
        /// Event187Text through Event191Text form a run of five consecutive numbers, each looked up
        /// on its own.
        /// </summary>
        public static string Event187Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event187");
        }

        public static string Event188Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event188");
        }

        public static string Event189Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event189");
        }

        public static string Event190Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event190");
        }

        public static string Event191Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event191");
        }

        /// <summary>
        /// Event2Text comes after Event191Text in this order because every name whose number starts
        /// with '1' sorts before any whose number starts with '2'.
        /// </summary>
        public static string Event2Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event2");
        }

        public static string Event201Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event201");
        }

        /// <summary>
        /// Event214Text through Event219Text are six consecutive keys. Event220 and Event221 have
        /// no accessor here, so the next one is Event222Text.
        /// </summary>
        public static string Event214Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event214");
        }

        public static string Event215Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event215");
        }

        public static string Event216Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event216");
        }

        public static string Event217Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event217");
        }

        public static string Event218Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event218");
        }

        public static string Event219Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event219");
        }

        public static string Event222Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event222");
        }

        /// <summary>
        /// Event23Text follows Event222Text: "222" and "23" match on the first '2', then '2' comes
        /// before '3' at the second character.
        /// </summary>
        public static string Event23Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event23");
        }

        public static string Event238Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event238");
        }

        public static string Event239Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event239");
        }

        public static string Event24Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event24");
        }

        public static string Event240Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event240");
        }

        public static string Event241Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event241");
        }

        public static string Event242Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event242");
        }

        public static string Event25Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event25");
        }

        public static string Event250Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event250");
        }

        public static string Event251Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event251");
        }

        public static string Event26Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event26");
        }

        public static string Event265Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event265");
        }

        public static string Event27Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event27");
        }

        /// <summary>
        /// Event270Text through Event274Text form a run of five consecutive keys. Each is fetched
        /// independently, so a caller that needs several makes one store call per method.
        /// </summary>
        public static string Event270Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event270");
        }

        public static string Event271Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event271");
        }

        public static string Event272Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event272");
        }

        public static string Event273Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event273");
        }

        public static string Event274Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event274");
        }

        public static string Event28Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event28");
        }

        public static string Event280Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event280");
        }

        public static string Event281Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event281");
        }

        public static string Event29Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event29");
        }

        /// <summary>
        /// Event3Text sits after Event29Text and before Event30Text. "3" is a prefix of "30", and
        /// the shorter string sorts first.
        /// </summary>
        public static string Event3Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event3");
        }

        public static string Event30Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event30");
        }

        public static string Event31Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event31");
        }

        public static string Event32Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event32");
        }

        public static string Event33Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event33");
        }

        public static string Event35Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event35");
        }

        public static string Event36Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event36");
        }

        public static string Event37Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event37");
        }

        public static string Event41Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event41");
        }

        public static string Event44Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event44");
        }

        public static string Event45Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event45");
        }

        public static string Event47Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event47");
        }

        /// <summary>
        /// From here the numbered keys jump straight to the sixties. An event number without a
        /// method in this class cannot be fetched through it.
        /// </summary>
        public static string Event67Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event67");
        }

        public static string Event69Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event69");
        }

        public static string Event70Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event70");
        }

        public static string Event73Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event73");
        }

        public static string Event76Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event76");
        }

        public static string Event78Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Event78");
        }

        /// <summary>
        /// Named with the Event prefix, but placed after all the numbered methods because letters
        /// sort after digits in ordinal order. Its key is not one of the numbered event keys.
        /// </summary>
        public static string EventGeneratorText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.EventGenerator");
        }

        /// <summary>
        /// One of three keys ending in Connect, along with SuccessConnectText and TryConnectText.
        /// They share nothing beyond the common lookup pattern, so each can be changed on its own.
        /// </summary>
        public static string FailedConnectText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.FailedConnect");
        }

        public static string HozGuestText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.HozGuest");
        }

        public static string HozOrganText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.HozOrgan");
        }

        /// <summary>
        /// Key "OrionPlugin.ID" is a prefix of the key used by IDCompText below, yet the two are
        /// separate literals; neither is derived from the other.
        /// </summary>
        public static string IDText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.ID");
        }

        public static string IDCompText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.IDComp");
        }

        public static string ModeText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Mode");
        }

        /// <summary>
        /// The key suffix is written NullFileds and passed exactly as spelled.
        /// </summary>
        public static string NullFiledsText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.NullFileds");
        }

        /// <summary>
        /// Par1Text through Par4Text are a numbered run of four keys, each a fixed literal. No
        /// method returns them together, so a caller that needs all four calls each one.
        /// </summary>
        public static string Par1Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Par1");
        }

        public static string Par2Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Par2");
        }

        public static string Par3Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Par3");
        }

        public static string Par4Text()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Par4");
        }

        /// <summary>
        /// Returns only whatever string the store holds under the Password key. This class reads
        /// and keeps no credential of its own.
        /// </summary>
        public static string PasswordText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Password");
        }

        /// <summary>
        /// Second of the three Index keys, with the suffix RazdIndex used exactly as it stands.
        /// </summary>
        public static string RazdIndexText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.RazdIndex");
        }

        public static string ReaderIndexText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.ReaderIndex");
        }

        /// <summary>
        /// Like every accessor here, this returns the store's result without checking it, so any
        /// null or empty value from the store reaches the caller unchanged.
        /// </summary>
        public static string ServerText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Server");
        }

        public static string SettingsText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Settings");
        }

        /// <summary>
        /// Forms a pair with FailedConnectText above. The two are separate keys, so their texts are
        /// fetched independently.
        /// </summary>
        public static string SuccessConnectText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.SuccessConnect");
        }

        /// <summary>
        /// TestConnection and TryConnect are distinct keys despite the similar names; swapping one
        /// method for the other changes which entry is shown.
        /// </summary>
        public static string TestConnectionText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.TestConnection");
        }

        public static string TryConnectText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.TryConnect");
        }

        /// <summary>
        /// UserText and PasswordText each fetch their own key; neither method depends on the other
        /// having been called.
        /// </summary>
        public static string UserText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.User");
        }

        /// <summary>
        /// Last accessor in name order. A new accessor goes in its sorted place and copies this
        /// one-line body with a new key literal.
        /// </summary>
        public static string ZoneText()
        {
            return LocalizationStore.GetInstance().GetString("OrionPlugin.Zone");
        }
    }
}

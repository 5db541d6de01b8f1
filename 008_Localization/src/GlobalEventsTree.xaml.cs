/*
 * Supplies the event tree's videowall caption, fetched from the current language on each read.
 */
namespace Localization {
    public static class EventTreeKeys { // EventTree
        public static string Videowall {
            get {
                return LocalizationStore.CurrentLanguage.GetString ("EventTree.Videowall");
            }
        }
    }
}

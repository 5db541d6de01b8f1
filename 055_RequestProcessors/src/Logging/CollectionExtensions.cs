using System.Collections.Generic;
using System.Linq;
using Gardalor;

namespace Logging
{
    /// <summary>Selections of items (all, nothing, or some) as the archive searches take them.</summary>
    public static class CollectionExtensions
    {
        /// <summary>Whether the selection takes the item: all does, nothing does not, else when it is listed.</summary>
        public static bool ContainsItem<T>(SelectedItems<T> selection, T item)
        {
            if (selection == null || selection.Nothing)
                return false;
            return selection.All || selection.Items.Contains(item);
        }

        /// <summary>The listed items as a strict selection; null for no list (then the search takes all).</summary>
        public static SelectedItemsStrict<T> ToSelectionOrNull<T>(IEnumerable<T> items) =>
            items == null ? null : SelectedItemsStrict<T>.CreateStrictSelective(items.ToList());
    }
}

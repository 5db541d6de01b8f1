/*
 * Adds a membership test in which an "all" selection contains every item. Also adds a shortcut
 * that wraps a list in a strict selection.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Common;

namespace Gardalor.Common
{
    public static class SelectedItemsExtensions
    {
        public static bool Contains<T>(this SelectedItems<T> selectedItems, T item)
        {
            // All is checked first because an "all" selection is built with an empty item list, so
            // the list alone would answer false.
            if (selectedItems.All)
                return true;
            return selectedItems.Items.Contains(item);
        }
        public static SelectedItemsStrict<T> ToStrictSelection<T>(this List<T> items)
        {
            return SelectedItemsStrict<T>.CreateStrictSelective(items);
        }
    }
    
}

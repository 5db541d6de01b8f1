/*
 * A selection that holds either specific items or nothing, with no "all" state. Both private
 * constructors go through the base class, and the only factories here create a selective selection
 * or an empty one. GetStrictCopy rebuilds the same kind of selection as a new SelectedItemsStrict.
 */
using System;
using System.Collections.Generic;
using Gardalor.Common;

namespace Gardalor
{

/// <summary>
    /// Задает выбранные элементы без возможности выбрать все
    /// </summary>
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class SelectedItemsStrict<T> : SelectedItems<T>
    {
        private SelectedItemsStrict(IEnumerable<T> items)
            : base(items)
        { }

        private SelectedItemsStrict()
            : base(nothing: true)
        { }

        public SelectedItemsStrict<T> GetStrictCopy()
        {
            // The base constructor copies Items into a new list, so the copy does not share
            // storage with this selection. An empty item list also ends up marked Nothing, so both
            // branches yield an item-free selection in that case.
            if (Nothing)
                return CreateStrictNothing();
            return CreateStrictSelective(Items);
        }

        public static SelectedItemsStrict<T> CreateStrictNothing()
        {
            return new SelectedItemsStrict<T>();
        }

        public static SelectedItemsStrict<T> CreateStrictSelective(IEnumerable<T> items)
        {
            return new SelectedItemsStrict<T>(items);
        }

    }


}

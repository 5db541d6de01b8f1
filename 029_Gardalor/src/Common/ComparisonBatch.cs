/*
 * Collects comparisons in three parallel lists: column index, comparison type and value, where
 * position i in each list forms one comparison. RawQueryOptionsExtensions.AddComparisons passes
 * the whole batch to RawQueryOptions as one group sharing a single CompareOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;

namespace Gardalor.Common
{
    public class ComparisonBatch
    {
        private readonly List<int> _colIndexes;
        private readonly List<ArchiveDbDataComparisonTypes> _comparisonTypes;
        private readonly List<object> _data;

        /// <summary>
        /// Returns the live list, not a copy, and AddItems appends through these getters. Changes
        /// made by callers alter the batch.
        /// </summary>
        public List<int> GetColIndexes()
        {
            return _colIndexes;
        }

        public List<ArchiveDbDataComparisonTypes> GetComparisonTypes()
        {
            return _comparisonTypes;
        }

        public List<object> GetData()
        {
            return _data;
        }

        public ComparisonBatch()
        {
            _colIndexes = new List<int>();
            _comparisonTypes = new List<ArchiveDbDataComparisonTypes>();
            _data = new List<object>();
        }

        /// <summary>
        /// When selectedItems.All is set, nothing is added. Otherwise each item becomes one entry
        /// with the same column and type: items A and B for column 2 add (2, type, A) and (2, type,
        /// B).
        /// </summary>
        public void AddSelection<T>(int colIndex, ArchiveDbDataComparisonTypes comparisonType,
            Gardalor.SelectedItems<T> selectedItems)
        {
            if (selectedItems.All)
                return;

            List<object> list = selectedItems.Items.Cast<object>().ToList();
            List<int> colIndexes = new List<int>();
            List<ArchiveDbDataComparisonTypes> comparisonTypes = new List<ArchiveDbDataComparisonTypes>();
            List<object> data = new List<object>();

            foreach (object item in list)
            {
                colIndexes.Add(colIndex);
                comparisonTypes.Add(comparisonType);
                data.Add(item);
            }

            AddItems(colIndexes, comparisonTypes, data);
        }

        private void AddItems(List<int> colIndexes, List<ArchiveDbDataComparisonTypes> comparisonTypes,
            List<object> data)
        {
            // The lists must be non-null and of equal length, or ArgumentException is thrown.
            // Empty lists leave the batch unchanged.
            if (colIndexes == null || comparisonTypes == null || data == null || colIndexes.Count != comparisonTypes.Count ||
                colIndexes.Count != data.Count)
                throw new ArgumentException();

            if (colIndexes.Count == 0)
                return;

            GetColIndexes().AddRange(colIndexes);
            GetComparisonTypes().AddRange(comparisonTypes);
            GetData().AddRange(data);
        }
    }
}

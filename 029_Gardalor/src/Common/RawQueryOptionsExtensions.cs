/*
 * Helpers that feed selections or a ComparisonBatch into RawQueryOptions. Each call adds at most
 * one comparison group.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;

namespace Gardalor.Common
{
    public static class RawQueryOptionsExtensions
    {
        /// <summary>
        /// When selectedItems.All is set, nothing is added. Otherwise one comparison per item is
        /// built, and all of them go into a single group sharing one CompareOrder. An empty item
        /// set adds no group.
        /// </summary>
        public static void AddSelectionComparisons<T>(Gardalor.Archiving.RawQueryOptions queryOptions, int colIndex, ArchiveDbDataComparisonTypes comparisonType, Gardalor.SelectedItems<T> selectedItems)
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
            
            queryOptions.AddComparison(colIndexes, comparisonTypes, data);
        }

        public static void AddComparisons(
            Gardalor.Archiving.RawQueryOptions queryOptions,
            ComparisonBatch batch)
        {
            // Passes the batch's live lists. An empty batch adds no group and uses no
            // CompareOrder.
            queryOptions.AddComparison(batch.GetColIndexes(), batch.GetComparisonTypes(), batch.GetData());
        }
    }
}

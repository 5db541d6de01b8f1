/*
 * Builds a database-neutral query description. Filters are grouped comparisons, and each group
 * gets one CompareOrder number from a running counter. The options also carry per-column sort
 * directions, per-column update values and optional limit and offset. RawQueryOptionsItem holds
 * one comparison and turns its comparison type into an operator token when asked.
 */
using System;
using System.Collections.Generic;
using Gardalor.Common;

namespace Gardalor.Archiving
{
    [Serializable]
    [SerializationMarker]
    public class RawQueryOptionsItem
    {
        public int ColIndex;

        public ArchiveDbDataComparisonTypes DbDataComparisonTypes;
        /// <summary>
        /// Computed on each read, so it throws ArgumentException for any comparison type the switch
        /// does not map.
        /// </summary>
        public string DbDataComparisonTypesString => GetStringByDbDataComparisonTypes(DbDataComparisonTypes);

        public object Data;

        // Для сложных запросов сравнения элементы полей запроса, что находится на одном CompareOrder, должны сравниваться через AND, а с другими — через OR
        public int CompareOrder;

        public RawQueryOptionsItem(int colIndex, ArchiveDbDataComparisonTypes dbDataComparisonTypes, object data, int order)
        {
            ColIndex = colIndex;
            DbDataComparisonTypes = dbDataComparisonTypes;
            Data = data;
            CompareOrder = order;
        }

        public static string GetStringByDbDataComparisonTypes(ArchiveDbDataComparisonTypes types)
        {
            switch (types)
            {
                case ArchiveDbDataComparisonTypes.Smaller:
                    return "<";

                case ArchiveDbDataComparisonTypes.SmallerOrEqual:
                    return "<=";

                case ArchiveDbDataComparisonTypes.Equal:
                    return "=";

                case ArchiveDbDataComparisonTypes.BiggerOrEqual:
                    return ">=";

                case ArchiveDbDataComparisonTypes.Bigger:
                    return ">";

                case ArchiveDbDataComparisonTypes.NotEqual:
                    return "<>";

                case ArchiveDbDataComparisonTypes.Like:
                    return "LIKE";

                // InRangeInclusive maps to an empty token; it has no single operator.
                case ArchiveDbDataComparisonTypes.InRangeInclusive:
                    return "";

                case ArchiveDbDataComparisonTypes.Containing:
                    return "CONTAINING";

                default:
                    throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Comparisons are appended in groups. The counter _maxCompareOrder numbers the groups, so
    /// items in one list share a CompareOrder and separate lists get increasing ones.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class RawQueryOptions
    {
        /// <summary>
        /// Множество сравнений. Сравнения с одинаковыми CompareOrder проходят через AND, а с разными - через OR
        /// </summary>
        public List<List<RawQueryOptionsItem>> Comparisons = new List<List<RawQueryOptionsItem>>();

        /// <summary>
        /// Maps a column index to true for ascending sort; adding the same column again overwrites
        /// its direction.
        /// </summary>
        public Dictionary<int, bool> OrderByMap = new Dictionary<int, bool>();

        /// <summary>
        /// Maps a column index to the value to write to it; the last value set for a column wins.
        /// </summary>
        public Dictionary<int, object> UpdateMap = new Dictionary<int, object>();

        public int? Limit;

        public int? Offset;

        /// <summary>
        /// Next CompareOrder to hand out; each non-empty group added through AddComparison uses one
        /// value.
        /// </summary>
        private int _maxCompareOrder;

        public void Clear()
        {
            // Resets the counter, Limit, comparisons and sorting; Offset and UpdateMap are left
            // unchanged.
            _maxCompareOrder = 0;
            Limit = null;
            Comparisons.Clear();
            OrderByMap.Clear();
        }

        public void AddComparison(int colIndex, ArchiveDbDataComparisonTypes dbDataComparisonTypes, object data)
        {
            // The single item forms its own group. After AddComparison(3, Equal, x) on fresh
            // options, it has CompareOrder 0 and the counter becomes 1.
            List<RawQueryOptionsItem> newList = new List<RawQueryOptionsItem>
            {
                new RawQueryOptionsItem(colIndex, dbDataComparisonTypes, data, _maxCompareOrder++)
            };

            Comparisons.Add(newList);
        }

        public void AddComparison(List<int> colsList, List<ArchiveDbDataComparisonTypes> comparisonTypesList,
            List<object> dataList)
        {
            // The three lists must be non-null and of equal length; otherwise ArgumentException is
            // thrown before anything changes.
            if (colsList == null || comparisonTypesList == null || dataList == null ||
                colsList.Count != comparisonTypesList.Count || colsList.Count != dataList.Count)
                throw new ArgumentException();

            // Empty lists add no group and use no CompareOrder.
            if (colsList.Count == 0)
                return;

            List<RawQueryOptionsItem> newList = new List<RawQueryOptionsItem>();

            // All items share the current counter. With the counter at 1, three columns become
            // three items with CompareOrder 1, and the counter then becomes 2.
            for (int i = 0; i < colsList.Count; i++)
                newList.Add(new RawQueryOptionsItem(colsList[i], comparisonTypesList[i], dataList[i], _maxCompareOrder));

            Comparisons.Add(newList);
            _maxCompareOrder++;
        }

        public void AddOrderBy(int colIndex, bool isAscending)
        {
            if (!OrderByMap.ContainsKey(colIndex))
            {
                OrderByMap.Add(colIndex, isAscending);
            }
            else
            {
                OrderByMap[colIndex] = isAscending;
            }
        }

        public void AddUpdate(int colIndex, object value)
        {
            if (!UpdateMap.ContainsKey(colIndex))
            {
                UpdateMap.Add(colIndex, value);
            }
            else
            {
                UpdateMap[colIndex] = value;
            }
        }

        /// <summary>
        /// Equals the number of groups added through AddComparison since the last Clear, not
        /// Comparisons.Count if that list is changed directly.
        /// </summary>
        public int ComparisonsCount => _maxCompareOrder;
        public int OrderCount => OrderByMap.Count;

        /// <summary>
        /// Does a linear search for the first non-empty group whose first item has the given
        /// CompareOrder. A missing order returns a new empty list, never null.
        /// </summary>
        public List<RawQueryOptionsItem> GetComparison(int comparisonIndex)
        {
            for (int i = 0; i < Comparisons.Count; i++)
                if (Comparisons[i].Count > 0 && Comparisons[i][0].CompareOrder == comparisonIndex)
                    return Comparisons[i];

            return new List<RawQueryOptionsItem>();
        }
    }
}

/*
 * Holds one page produced by Paginator.Page: the starting offset, the number of items actually
 * returned as portion, the total count before paging, and the items. The setters let Paginator
 * fill it step by step.
 */
using System.Collections.Generic;

namespace PlateDatabase
{
    internal class PagedResult<T>
    {
        private int _offset;
        private int _portion;
        private int _totalCount;
        private IEnumerable<T> _items;

        public int GetOffset() => _offset;

        public void SetOffset(int offset) => _offset = offset;

        public int GetPortion() => _portion;

        public void SetPortion(int portion) => _portion = portion;

        public int GetTotalCount() => _totalCount;

        public void SetTotalCount(int totalCount) => _totalCount = totalCount;

        public IEnumerable<T> GetItems() => _items;

        public void SetItems(IEnumerable<T> items) => _items = items;
    }
}

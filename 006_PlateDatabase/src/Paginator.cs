/*
 * Pages an in-memory copy of a sequence: Page clamps the requested portion to what remains after
 * the offset and copies that range into a new list.
 */
using System.Collections.Generic;
using System.Linq;

namespace PlateDatabase
{
    internal class Paginator<T>
    {
        private readonly List<T> _items;

        public Paginator(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public PagedResult<T> Page(int offset, int portion)
        {
            var result = new PagedResult<T>();
            result.SetTotalCount(_items.Count);
            var count = GetPageSize(offset, portion);
            result.SetItems(TakeRange(offset, count));
            // Portion reports the clamped count, not the requested one.
            result.SetPortion(count);
            result.SetOffset(offset);
            return result;
        }

        private int GetPageSize(int offset, int portion)
        {
            // An offset beyond the end leaves 0 available items, so offset 30 over 25 items yields
            // an empty page with a TotalCount of 25.
            var available = _items.Count - offset;
            if (available < 0)
                available = 0;
            return portion < available ? portion : available;
        }

        private IEnumerable<T> TakeRange(int offset, int count)
        {
            var range = new List<T>(count);
            for (var i = offset; i < offset + count; i++)
                range.Add(_items[i]);
            return range;
        }
    }
}

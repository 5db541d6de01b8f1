/*
 * Cuts one page out of an in-memory list. GetPage clamps the requested size to what remains after
 * the offset, copies that slice into a new list, and records offset, actual size and total count
 * in a PagedResult.
 */
namespace FaceStorage
{
    using System.Collections.Generic;

    internal class Paginator<T>
    {
        private readonly IList<T> items;

        public Paginator(IList<T> items)
        {
            this.items = items;
        }

        public PagedResult<T> GetPage(
        int offset, int portion)
        {
            var page = 
            new PagedResult<T>();
            page.SetTotalCount(this.items.Count);
            int portionSize = this.GetPortionSize(offset, portion);
            page.SetItems(
            this.TakeItems(offset, portionSize));
            page.SetPortion(portionSize);
            page.SetOffset(offset);
            return page;
        }

        private int GetPortionSize(int offset, int portion)
        {
            // This is the count of items left after the offset, floored at zero. The result is the
            // smaller of that and the requested portion. Example: with 10 items, offset 8 and
            // portion 5, the page size is 2.
            int num = this.items.Count - offset;
            if (num < 0)
            {
                num = 0;
            }

            if (portion < num)
            {
                num = portion;
            }

            if (portion >= num)
            {
                return num;
            }

            return portion;
        }

        private IEnumerable<T> TakeItems(int offset, int count)
        {
            List<T> list = new List<T>(count);
            // The last index taken is inclusive. A count of zero makes it offset - 1, so the loop
            // adds nothing.
            int num = offset + count - 1;
            for (int i = offset; i <= num; i++)
            {
                T item = this.items[i];
                list.Add(item);
            }

            return list;
        }
    }
}

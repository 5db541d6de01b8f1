/*
 * Combines record filters so an item passes only when every added filter accepts it, checking them
 * in the order they were added.
 */
namespace FaceStorage
{
    using System.Collections.Generic;

    internal class AndFilter<T> :
    IRecordFilter<T>
    {
        private readonly List<IRecordFilter<T>> filters = new List<IRecordFilter<T>>();

        public bool Matches2(T item)
        {
            using (List<IRecordFilter<T>>.Enumerator enumerator = this.filters.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (!enumerator.Current.Matches2(item))
                    {
                        return false;
                    }
                }
            }

            // Reached only when no filter rejected the item, so an AndFilter with no members
            // matches everything.
            return true;
        }

        public void Add(IRecordFilter<T> filter)
        {
            this.filters.Add(filter);
        }
    }
}

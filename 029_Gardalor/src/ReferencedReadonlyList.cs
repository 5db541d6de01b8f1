/*
 * Adds abstract Count, indexer and IndexOf to ReferencedEnumerable, giving positional read access
 * over the wrapped sequence with no member that changes it.
 */
using System.Collections.Generic;

namespace Gardalor
{
    public abstract class ReferencedReadonlyList <T> : ReferencedEnumerable <T>
        where T : IReferencedData
    {
        public abstract int Count { get; }

        public abstract T this [int index] { get; }

        public abstract int IndexOf (T item);



        protected ReferencedReadonlyList (IEnumerable <T> enumerable)
            : base (enumerable)
        {
        }
    }
}

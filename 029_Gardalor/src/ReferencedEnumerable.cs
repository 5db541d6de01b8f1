/*
 * Base for sequences of IReferencedData items: it wraps a supplied enumerable, enumerates it
 * directly and disposes every item on Dispose. The 'using' on items requires them to be
 * disposable. Subclasses decide how CreateReferencedCopy duplicates the sequence.
 */
using System;
using System.Collections.Generic;

namespace Gardalor
{
    public abstract class ReferencedEnumerable <T> : IEnumerable <T>, IReferencedData
        where T : IReferencedData
    {
        protected readonly IEnumerable <T> Enumerable;

        public void Dispose ()
        {
            // A using block on a null item calls nothing, so null entries are skipped.
            foreach (var item in Enumerable)
                using (item) { }
        }



        public IEnumerator <T> GetEnumerator ()
        {
            return Enumerable.GetEnumerator ();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
        {
            return GetEnumerator ();
        }

        #region Члены IReferencedData



        public abstract IReferencedData CreateReferencedCopy ();

        #endregion



        protected ReferencedEnumerable (IEnumerable <T> enumerable)
        {
            // Rejects null at construction, so Enumerable is never null for enumeration or
            // Dispose.
            if (enumerable == null)
                throw new ArgumentNullException ("enumerable");
            Enumerable = enumerable;
        }
    }
}

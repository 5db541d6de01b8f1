/*
 * A list that owns reference copies of its items. Add and Insert store the result of each item's
 * CreateReferencedCopy, not the item itself, so the caller still owns what it passed in and must
 * dispose it. Clear, RemoveAt and Dispose dispose what the list holds. The backing List<T> goes to
 * the base class and is also kept as _list, so enumeration and indexed access share one storage.
 */
using System;
using System.Collections.Generic;

namespace Gardalor
{
    public class ReferencedList <T> : ReferencedReadonlyList <T>
        where T : IReferencedData
    {
        public override int Count
        {
            get { return _list.Count; }
        }

        public override T this [int index]
        {
            get { return _list [index]; }
        }

        public override int IndexOf (T item)
        {
            return _list.IndexOf (item);
        }



        #region Члены IReferencedData

        public override IReferencedData CreateReferencedCopy ()
        {
            // Builds the copy through Add, so every item is copied again. If any copy fails, the
            // partial list is disposed before the exception is rethrown.
            var result = new ReferencedList <T> ();
            try
            {
                foreach (var item in _list)
                    result.Add (item);
                return result;
            }
            catch (Exception)
            {
                result.Dispose ();
                throw;
            }
        }

        public ReferencedList <T> CreateReferencedListCopy ()
        {
            return (ReferencedList <T>) CreateReferencedCopy ();
        }

        #endregion



        public ReferencedList ()
            : base (new List <T> ())
        {
            // This cast holds because the constructor passed a List<T>.
            _list = (IList <T>) Enumerable;
        }



        public void Add (T item)
        {
            // Null items are stored as default without copying. If storing fails, the fresh copy
            // is disposed so it is not left owned by nobody.
            var @ref = item != null ? (T) item.CreateReferencedCopy () : default (T);
            try
            {
                _list.Add (@ref);
            }
            catch (Exception)
            {
                using (@ref) { }
                throw;
            }
        }

        public void Clear ()
        {
            // Items are disposed before they are removed, because the list owns them.
            foreach (var item in _list)
                using (item) { }
            _list.Clear ();
        }

        public void Insert (int index, T item)
        {
            var @ref = item != null ? (T) item.CreateReferencedCopy () : default (T);
            try
            {
                _list.Insert (index, @ref);
            }
            catch (Exception)
            {
                using (@ref) { }
                throw;
            }
        }

        public void RemoveAt (int index)
        {
            // An invalid index throws from the indexer before anything is removed. Otherwise the
            // item is removed, then disposed when the using ends.
            using (var item = _list [index])
                _list.RemoveAt (index);
        }

        private readonly IList <T> _list;
    }
}

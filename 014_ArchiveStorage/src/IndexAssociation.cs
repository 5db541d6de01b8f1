using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    /// <summary>
    /// Holds at most two index GUIDs, with Guid.Empty marking a free slot, so a file can belong to
    /// two indexes at once.
    /// </summary>
    internal struct IndexAssociation : IEnumerable<Guid>
    {
        private Guid firstGuid;
        private Guid secondGuid;

        public int GetCount()
        {
            int count = 0;

            if (!this.firstGuid.Equals(Guid.Empty))
            {
                count++;
            }

            if (!this.secondGuid.Equals(Guid.Empty))
            {
                count++;
            }

            return count;
        }

        public Guid GetFirstGuid() => this.firstGuid;

        public IEnumerator<Guid> GetEnumerator()
        {
            if (!firstGuid.Equals(Guid.Empty))
            {
                yield return this.firstGuid;
            }

            if (!this.secondGuid.Equals(Guid.Empty))
            {
                yield return this.secondGuid;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

        /// <summary>
        /// Возвращает <c>true</c>, если GUID указанного в аргументе индекса содержится в ассоциации.
        /// </summary>
        public Boolean Contains(ArchiveIndex index)
        {
            return this.firstGuid.Equals(index.Key.indexId) ||
                   this.secondGuid.Equals(index.Key.indexId);
        }

        /// <summary>
        /// Удаляет из ассоциаации первый или второй индекс с тем GUID, который передается
        /// в качестве аргумента.
        /// </summary>
        public void Remove(ArchiveIndex index)
        {
            if (this.firstGuid.Equals(index.Key.indexId))
            {
                // The second GUID moves into the first slot so that a single remaining entry
                // always sits first.
                this.firstGuid = this.secondGuid;
                this.secondGuid = Guid.Empty;
            }
            else if (this.secondGuid.Equals(index.Key.indexId))
            {
                this.secondGuid = Guid.Empty;
            }
        }

        /// <summary>
        /// Добавляет к ассоциации указанный индекс. Если первая позиция занята, то добавляет
        /// его во вторую, если вторая занята - генерирует исключение.
        /// </summary>
        /// <param name="index">Индекс для добавления к ассоциации</param>
        public void Add(ArchiveIndex index)
        {
            // Add does not check for duplicates; adding the same index twice fills both slots.
            if (this.firstGuid.Equals(Guid.Empty))
            {
                this.firstGuid = index.Key.indexId;
            }
            else if (this.secondGuid.Equals(Guid.Empty))
            {
                this.secondGuid = index.Key.indexId;
            }
            else
            {
                throw new Gardalor.NewArchive.ArchiveInternalException("Attempt to add an association to a third index file");
            }
        }
    }
}

/*
 * Holds one page of results through get/set method pairs. It stores the page's starting offset,
 * the number of items it actually carries, the size of the whole source list and the items
 * themselves.
 */
namespace FaceStorage
{
    using FaceRecognition.Server.Rest.JsonObjects;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    internal class PagedResult<T>
    {
        private int offset;

        private int portion;

        private int totalCount;

        private IEnumerable<T> items;

        #region Свойства

        public int GetOffset() => this.offset;

        public void SetOffset(int value) => this.offset = value;

        public int GetPortion() => this.portion;

        public void SetPortion(int value) => this.portion = value;

        public int GetTotalCount() => this.totalCount;

        public void SetTotalCount(int value) => this.totalCount = value;

        public IEnumerable<T> GetItems() => this.items;

        public void SetItems(IEnumerable<T> value) => this.items = value;

        #endregion
    }
}

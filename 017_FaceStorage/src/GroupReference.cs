namespace FaceStorage
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// A reference to a group by id, used to list the groups a face belongs to.
    /// </summary>
    internal class GroupReference
    {
        private Guid id;

        /// <summary>
        /// Возвращает или задает идентификатор группы.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id
        {
            get => this.id;
            set => this.id = value;
        }
    }
}

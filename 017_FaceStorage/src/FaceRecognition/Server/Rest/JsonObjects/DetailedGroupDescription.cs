namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Описание записи о группе лиц.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class DetailedGroupDescription : ShortGroupDescription
    {
        /// <summary>
        /// Возвращает или задает цвет рамки лица в формате RGB HEX.
        /// </summary>
        [JsonProperty("color", Order = 0)]
        public string Color { get; set; }
    }
}

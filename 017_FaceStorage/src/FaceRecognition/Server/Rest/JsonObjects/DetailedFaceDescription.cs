namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using FaceStorage;

    /// <summary>
    /// Описание записи о лице с расширенными данными.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class DetailedFaceDescription : ShortFaceDescription
    {
        /// <summary>
        /// Возвращает или задает список изображений лица в формате base64.
        /// </summary>
        [JsonProperty("face_images", Order = 0)]
        public IEnumerable<string> FaceImagesInBase64 { get; set; }

        /// <summary>
        /// Возвращает или задает список групп, в которых состоит запись о лице.
        /// </summary>
        [JsonProperty("groups", Order = 0)]
        public IEnumerable<GroupReference> Groups { get; set; }
    }
}

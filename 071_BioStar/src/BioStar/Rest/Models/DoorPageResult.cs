/*
 * Holds one JSON page of doors: a total kept as text, and the rows.
 */
using System.Collections.Generic;

namespace BioStar.Rest.Models
{
    internal class DoorPageResult
    {
        [Newtonsoft.Json.JsonProperty("total")]
        public string Total { get; set; }

        /// <summary>
        /// A JSON null is ignored, so a null or missing rows leaves the empty list from _rows in
        /// place after deserialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rows", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<Door2> Rows {
            get => _rows;
            set => _rows = value;
        }

        private List<Door2> _rows = new List<Door2>();
    }
}

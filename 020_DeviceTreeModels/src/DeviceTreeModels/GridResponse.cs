/*
 * Holds a paged grid reply read from JSON: the rows of type T plus the page, total and record
 * counts, mapped by Newtonsoft.Json property names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeviceTreeModels
{
    internal class GridResponse<T>
    {
        [JsonProperty("rows")]
        public List<T> Rows { get; set; }

        [JsonProperty("page")]
        public int Page { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("records")]
        public int Records { get; set; }
    }
}

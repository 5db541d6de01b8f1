using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    /// <summary>
    /// The part of an interactive search that compares object appearance (search index data).
    /// </summary>
    [Serializable]
    public partial class InteractiveSearchIndexatorParams
    {
        /// <summary>
        /// Looks for the same object on other cameras.
        /// </summary>
        public bool IsInterCameraSearch { get; set; }
    }
}

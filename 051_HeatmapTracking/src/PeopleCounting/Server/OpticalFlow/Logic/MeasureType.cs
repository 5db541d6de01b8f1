namespace PeopleCounting.Server.OpticalFlow.Logic
{
    /// <summary>
    ///     Represents a type of measure of distance
    /// </summary>
    public enum MeasureType
    {
        /// <summary>
        ///     Use implementation specific measure as default
        /// </summary>
        Default = 0,

        /// <summary>
        /// Smallest of the candidate distances.
        /// </summary>
        Min = 1,

        /// <summary>
        /// Largest of the candidate distances.
        /// </summary>
        Max = 2,

        /// <summary>
        ///     Average of Min and Max
        /// </summary>
        Average = 3,

        /// <summary>
        ///     Euclidean distance
        /// </summary>
        Euclid = 4
    }
}

/*
 * Sets the direction in which archive episodes are ordered.
 */
namespace Gardalor.GUI.ArchiveEpisodes
{
    public enum SortOrder
    {
        Descending,

        Ascending,
    }
}

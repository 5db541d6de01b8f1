/*
 * Search filter kinds, bounded by FirstFilter, valued 0, and LastFilter at the ends.
 */
namespace CommonTools.Indexing
{
    public enum SearchFilterType
    {
        FirstFilter = 0,
        Humans,
        Vehicles,
        Misc,
        Motion,
        Position,
        LineCross,
        Faces,
        LastFilter
    }
}

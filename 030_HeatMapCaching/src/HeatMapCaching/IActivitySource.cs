/*
 * Returns motion activity for a query criteria; RefreshAll passes its provider as one.
 */
using HeatMaps.Common;

namespace HeatMapCaching
{
    public interface IActivitySource
    {
        MotionActivity<double> GetActivity(QueryCriteria criteria);
    }
}

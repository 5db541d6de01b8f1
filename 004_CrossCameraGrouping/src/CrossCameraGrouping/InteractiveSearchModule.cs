/*
 * Supplies the analysis factories for search: detection from RouteTimeCalculator, tracking from
 * TrackInfoFactory and classification from SearchIndexSelector, each created new on every call.
 */
using ArchiveAccess;
using Timing;

namespace CrossCameraGrouping
{
    public class InteractiveSearchModule : IAnalyseSystemFabric, IModuleDescriptor
    {
        public IDetectionFactory GetDetectionFactory()
        {
            return new RouteTimeCalculator();
        }

        public ITrackInfoFactory GetTrackerFactory()
        {
            return new TrackInfoFactory();
        }

        public IClassificationFactory GetClassificationFactory()
        {
            return new SearchIndexSelector();
        }
    }
}

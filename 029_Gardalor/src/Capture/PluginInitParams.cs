namespace Capture
{
    public class PluginInitParams : IPluginInitParams
    {
        public PluginInitParams(ChnAnalyticParams analyticParams)
        {
            AnalyticParams = analyticParams;
        }

        public ChnAnalyticParams AnalyticParams { get; }
    }
}

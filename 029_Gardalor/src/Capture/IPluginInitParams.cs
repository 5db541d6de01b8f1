namespace Capture
{
    public interface IPluginInitParams
    {
        ChnAnalyticParams AnalyticParams { get; }
    }
}

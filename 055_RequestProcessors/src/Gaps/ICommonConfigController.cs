namespace Gardalor.Config
{
    /// <summary>Gives the shared config for reading or changing.</summary>
    public interface ICommonConfigController
    {
        CommonConfig GetCommonConfig();
    }
}

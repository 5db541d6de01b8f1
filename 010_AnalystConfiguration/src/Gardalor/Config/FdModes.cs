namespace Gardalor.Config
{
    public enum FdModes
    {
    }
}

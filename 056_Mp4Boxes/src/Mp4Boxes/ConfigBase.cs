namespace Mp4Boxes
{
    /// <summary>
    /// Common root for codec settings classes.
    /// </summary>
    public abstract class ConfigBase
    {
    }
}

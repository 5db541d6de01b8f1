namespace ImageTampering.Detection
{
    /// <summary>
    /// What a detector computes from one frame before deciding.
    /// </summary>
    public abstract class DetectorFrame
    {
    }
}

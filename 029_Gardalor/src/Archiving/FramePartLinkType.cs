namespace Gardalor.Archiving
{
    /// <summary>
    /// What found a part of a frame: motion, a moving object track, a face or another detector.
    /// </summary>
    public enum FramePartLinkType
    {
        Motion = 0,
        MotionObject = 1,
        Face = 2,
        Detector = 3
    }
}

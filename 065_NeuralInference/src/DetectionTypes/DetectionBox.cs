namespace DetectionTypes
{
    /// <summary>
    /// A detected region in units of the picture (0..1): top-left corner and size.
    /// </summary>
    public struct DetectionBox
    {
        public BoxLocation Location;
        public BoxSize Size;
    }

    public struct BoxLocation
    {
        public float X;
        public float Y;
    }

    public struct BoxSize
    {
        public float Width;
        public float Height;
    }
}

namespace Mp4Boxes
{
    /// <summary>
    /// Container of MoofType with an 8-byte header.
    /// </summary>
    public class FullBoxFour : ContainerBox15
    {
        public FullBoxFour() : base(8, BoxTypes.MoofType)
        {
        }

        public FullBoxFour(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.MoofType, 0u, stream, parent)
        {
        }
    }
}

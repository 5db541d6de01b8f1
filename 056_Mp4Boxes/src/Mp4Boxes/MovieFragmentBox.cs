namespace Mp4Boxes
{
    /// <summary>
    /// Container of MoofType with an 8-byte header.
    /// </summary>
    public class MovieFragmentBox : ContainerBox15
    {
        public MovieFragmentBox() : base(8, BoxTypes.MoofType)
        {
        }

        public MovieFragmentBox(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.MoofType, 0u, stream, parent)
        {
        }
    }
}

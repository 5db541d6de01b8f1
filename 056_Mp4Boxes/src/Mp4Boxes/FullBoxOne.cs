namespace Mp4Boxes
{
    /// <summary>
    /// Container of MdiaType with an 8-byte header.
    /// </summary>
    public class FullBoxOne : ContainerBox15
    {
        public FullBoxOne() : base(8, BoxTypes.MdiaType)
        {
        }

        public FullBoxOne(uint size, BoxStream stream, BoxParser parent) :
            base(size, BoxTypes.MdiaType, 0u, stream, parent)
        {
        }
    }
}

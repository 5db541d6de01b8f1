namespace Mp4Boxes
{
    /// <summary>
    /// Container of MinfType with an 8-byte header.
    /// </summary>
    public class FullBoxThree : ContainerBox15
    {
        public FullBoxThree() : base(8, BoxTypes.MinfType)
        {
        }

        public FullBoxThree(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.MinfType, 0u, stream, parent)
        {
        }
    }
}

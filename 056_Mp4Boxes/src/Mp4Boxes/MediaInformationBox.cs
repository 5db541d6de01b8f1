namespace Mp4Boxes
{
    /// <summary>
    /// Container of MinfType with an 8-byte header.
    /// </summary>
    public class MediaInformationBox : ContainerBox15
    {
        public MediaInformationBox() : base(8, BoxTypes.MinfType)
        {
        }

        public MediaInformationBox(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.MinfType, 0u, stream, parent)
        {
        }
    }
}

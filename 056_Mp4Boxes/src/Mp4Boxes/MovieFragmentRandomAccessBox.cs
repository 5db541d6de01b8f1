namespace Mp4Boxes
{
    /// <summary>
    /// Container of MfraType with an 8-byte header.
    /// </summary>
    public class MovieFragmentRandomAccessBox : ContainerBox15
    {
        public MovieFragmentRandomAccessBox():base(8, BoxTypes.MfraType)
        {
        }
        public MovieFragmentRandomAccessBox(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.MfraType, 0u, stream, parent)
        {
        }
    }
    


}

namespace Mp4Boxes
{
    /// <summary>
    /// Container of MfraType with an 8-byte header.
    /// </summary>
    public class FullBoxTwo : ContainerBox15
    {
        public FullBoxTwo():base(8, BoxTypes.MfraType)
        {
        }
        public FullBoxTwo(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.MfraType, 0u, stream, parent)
        {
        }
    }
    


}

/*
 * Container box of type MdiaType, built empty at size 8 or parsed from a stream.
 */
namespace Mp4Boxes
{
    public class MediaBox : ContainerBox15
    {
        public MediaBox() : base(8, BoxTypes.MdiaType)
        {
        }

        public MediaBox(uint size, BoxStream stream, BoxParser parent) :
            base(size, BoxTypes.MdiaType, 0u, stream, parent)
        {
        }
    }
}

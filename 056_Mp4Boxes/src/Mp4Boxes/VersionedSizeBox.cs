/*
 * Container box of type MetaType whose header is 12 bytes, or larger when the size field signals
 * an extended size.
 */
using System.Web;
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    public class VersionedSizeBox : ContainerBox15
    {
        public VersionedSizeBox() : base(12, BoxTypes.MetaType)
        {
        }

        public VersionedSizeBox(uint size, BoxStream stream, BoxParser parent) :
            base(size, BoxTypes.MetaType, 0, stream, parent)
        {
        }

        public override int GetHeaderSize()
        {
            // A size field of 1 means a 64-bit size follows, so the header grows by 8, from 12 to
            // 20.
            return 12 + (GetSize() == 1 ? 8 : 0);
        }
    }
}

/*
 * Wraps a single child ContainerBox in a full box of type IodsType. The building constructor
 * starts at size 12 and adds the child's total size. The parsing constructor reads one descriptor
 * and keeps it only if it is a ContainerBox. Writing delegates to the child.
 */
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    public class ChildBoxContainer : FullBox
    {
        public ChildBoxContainer(ContainerBox av1CBoxConfigurationRecord)
            : base(12, BoxTypes.IodsType)
        {
            SetChildBox(av1CBoxConfigurationRecord);


            // With a null child the size stays 12.
            if (GetChildBox() != null)
            {
                SetSize(GetSize() + GetChildBox().GetTotalSize());
            }
        }

        public ChildBoxContainer(uint size, BoxStream stream) : base(size, BoxTypes.IodsType, 0, stream)
        {
            Mp4Descriptor atomHeaderUncompressed = new DescriptorReader().ReadDescriptor(stream);
            // The as cast yields null for any other descriptor type, and WritePayload then writes
            // nothing.
            SetChildBox(atomHeaderUncompressed as ContainerBox);
        }

        public override void WritePayload(BoxStream stream)
        {
            GetChildBox()?.Write2(stream);
        }

        public ContainerBox GetChildBox()
        {
            return childBox;
        }

        private void SetChildBox(ContainerBox value)
        {
            childBox = value;
        }

        private ContainerBox childBox;
    }
}

/*
 * An Avc1Type sample entry that owns a DescriptorAtom child and reads four byte values from it.
 * The parsing constructor finds that child among the atoms the base has read. The building
 * constructor adds the given descriptor as a child and grows its own size to match. All the byte
 * accessors go through Header(), so they depend on the descriptor set at construction.
 */
using Basic.Exceptions;


namespace Mp4Boxes
{
    public class CodecConfigAtom : SampleEntryBase2
    {
        /// <summary>
        /// Set once by either constructor and never replaced afterwards.
        /// </summary>
        private DescriptorAtom header;

        public CodecConfigAtom(uint a, BoxStream b, BoxParser d)
            : base(a, BoxTypes.Avc1Type, b, d)
        {
            // вытаскивает формат потока
            SetHeader(this.FindChild<DescriptorAtom>(BoxTypes.AvcCType));
        }

        /// <summary>
        /// Builds the atom from its values
        /// </summary>
        public CodecConfigAtom(ushort first, ushort second, ushort third, string name, DescriptorAtom descriptor)
            : base(BoxTypes.Avc1Type, first, second, third, name)
        {
            // The descriptor is added as a child before the size is updated, so the stored size
            // counts it.
            AddChild(descriptor);
            // вытаскивает формат потока
            SetHeader(descriptor);

            // The size grows by the descriptor's own size plus 8 more bytes; for example, a
            // descriptor reporting 40 adds 48.
            SetSize(((Atom)this).GetSize() + (descriptor.GetSize() + 8u));
        }

        /// <summary>
        /// Вытаскивает формат видео потока
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public DescriptorAtom Header()
        {
            return header;
        }

        /// <summary>
        /// Вытаскивает формат видео потока
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private void SetHeader(DescriptorAtom a)
        {
            header = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte Revision()
        {
            return Header().GetRevision();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte ProfileCompatibility()
        {
            // Returns the descriptor's byte-width value, not a separately stored field.
            return Header().GetByteWidth();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte LevelIndication()
        {
            return Header().GetSubtype();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte TierFlags()
        {
            // Returns the descriptor's locale byte.
            return Header().GetLocale();
        }

    }
}

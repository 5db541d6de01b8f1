/*
 * Parses and writes a box whose body is a 16-bit flags word, an optional length-prefixed UTF-8
 * title, then a run of child descriptors. The constructor splits the flags into a language value
 * and a title bit and reads the title if that bit is set. It then hands a LimitedStream over the
 * rest of the box to DescriptorReader until the reader returns null. Write emits the same layout
 * in the same order, ending with each child's Write2.
 */
namespace Mp4Boxes{
    using System.Collections.Generic;
    using System.Text;
    using Basic.Parsing.ContentLevel.Mp4Parser;
    
    
    public class ContainerBox : Mp4Descriptor {
        
        private ushort language;
        
        private List<Mp4Descriptor> children;
        
        private string title;
        
        private bool hasTitle;
        
        public ContainerBox(BoxStream stream, Mp4DescriptorTag tag, uint headerSize, uint size):
                base(tag, headerSize, size) {
            Mp4Descriptor descriptor;
            long startPosition = stream.GetPosition();
            ushort flags = stream.ReadUInt16();
            // Language is the top 10 bits and bit 5 (value 32) marks a title; e.g. flags 0x0A20
            // gives language 40 with a title, and the low 5 bits are ignored.
            this.SetLanguage(((ushort)((flags >> 6))));
            this.SetHasTitle(((flags & 32) 
                        != 0));
            long position;
            DescriptorReader reader;
            LimitedStream limitedStream;
            if (this.GetHasTitle()) {
                byte titleLength = stream.ReadByte();
                // A one-byte length is at most 255, so the 256-byte buffer always has room for the
                // terminator written below.
                byte[] titleBytes = new byte[256];
                stream.Read(titleBytes, titleLength);
                titleBytes[titleLength] = 0;
                this.SetTitle(System.Text.Encoding.UTF8.GetString(titleBytes, 0, titleLength));
            }
            position = stream.GetPosition();
            this.SetChildren(new System.Collections.Generic.List<Mp4Descriptor>());
            reader = new DescriptorReader();
            // The limit is size less the bytes this constructor consumed; e.g. 2 flag bytes + 1
            // length byte + 5 title bytes leave size - 8 for the children.
            limitedStream = new LimitedStream(stream, position, (size - ((uint)((position - startPosition)))));
            while ((descriptor = reader.ReadDescriptor(limitedStream)) != null) {
                this.GetChildren().Add(descriptor);
            }
        }
        
        public ushort GetLanguage() {
            return this.language;
        }
        
        public void SetLanguage(ushort value) {
            this.language = value;
        }
        
        public List<Mp4Descriptor> GetChildren() {
            return this.children;
        }
        
        public void SetChildren(List<Mp4Descriptor> value) {
            this.children = value;
        }
        
        public string GetTitle() {
            return this.title;
        }
        
        public void SetTitle(string value) {
            this.title = value;
        }
        
        public bool GetHasTitle() {
            return this.hasTitle;
        }
        
        public void SetHasTitle(bool value) {
            this.hasTitle = value;
        }
    
        public override void Write(BoxStream writer) {
            // Language 40 with a title packs to 40<<6 | 32 | 31 = 0x0A3F, so the low 5 bits are
            // always written as ones.
            writer.WriteUInt16(((ushort)(((this.GetLanguage() << 6) | (this.GetHasTitle() ? 32 : 0)) | 31)));
            if (this.GetHasTitle()) {
                byte[] titleBytes = System.Text.Encoding.UTF8.GetBytes(this.GetTitle() ?? string.Empty);
                writer.WriteByte(((byte)(titleBytes.Length)));
                writer.WriteBytes(titleBytes, titleBytes.Length);
            }
            foreach (Mp4Descriptor child in this.GetChildren()) {
                child.Write2(writer);
            }
        }
    }
}

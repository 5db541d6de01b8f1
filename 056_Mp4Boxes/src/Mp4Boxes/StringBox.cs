/*
 * Box typed NameType whose whole body is one UTF-8 string: the parsing constructor decodes every
 * byte after the header into Name, and WriteContent encodes it back, writing no bytes when Name is
 * null.
 */
namespace Mp4Boxes{
    using System.Text;
    
    
    public class StringBox : Atom {
        
        private string name;
        
        public StringBox(uint size, BoxStream stream):
                base(size, BoxTypes.NameType) {
            // Without this check the unsigned subtraction below would wrap to a huge array length.
            if (size < this.GetHeaderSize()) {
                throw new System.IO.InvalidDataException("Box size is smaller than its header.");
            }
            byte[] data = new byte[(size - this.GetHeaderSize())];
            stream.Read(data, data.Length);
            this.Name = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        }
        
        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }
    
        public override void WriteContent(BoxStream stream) {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(this.Name ?? string.Empty);
            stream.WriteBytes(data, data.Length);
        }
    }
}

/*
 * Full box typed NmhdType with no body fields: default size 12, and nothing is read or written
 * past the FullBox part.
 */
namespace Mp4Boxes{
    
    
    public class NullMediaHeaderBox : FullBox {
        
        public NullMediaHeaderBox():
                base(12, BoxTypes.NmhdType) {
        }
        
        public NullMediaHeaderBox(uint size, BoxStream stream):
                base(size, BoxTypes.NmhdType, 0, stream) {
        }
        
        public override void Write(BoxStream stream) {
        }
    }
}

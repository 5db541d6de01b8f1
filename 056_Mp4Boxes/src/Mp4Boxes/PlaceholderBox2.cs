namespace Mp4Boxes{
    
    
    /// <summary>
    /// Size 12 is a full-box header with no payload, which is why Write emits nothing.
    /// </summary>
    public class PlaceholderBox2 : FullBox {
        
        public PlaceholderBox2():
                base(12, BoxTypes.NmhdType) {
        }
        
        public PlaceholderBox2(uint size, BoxStream stream):
                base(size, BoxTypes.NmhdType, 0, stream) {
        }
        
        public override void Write(BoxStream stream) {
        }
    }
}

/*
 * Passes size, type, stream and parser straight to SampleEntryBase2, adding no fields of its own.
 */
namespace Mp4Boxes{
    
    public class SampleEntryBox : SampleEntryBase2 {
        
        public SampleEntryBox(uint size, uint type, BoxStream stream, BoxParser parser):
                base(size, type, stream, parser) {
        }
    }
}

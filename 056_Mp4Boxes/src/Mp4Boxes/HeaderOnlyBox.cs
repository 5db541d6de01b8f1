/*
 * Container box typed BoxTypes.MvexType; the empty constructor starts at size 8, the other passes
 * stream and parser to the base.
 */
namespace Mp4Boxes{
    
    public class HeaderOnlyBox : Mp4ContainerBox {
        
        public HeaderOnlyBox():
                base(8, BoxTypes.MvexType) {
        }
        
        public HeaderOnlyBox(uint size, BoxStream stream, BoxParser parser):
                base(size, BoxTypes.MvexType, 0, stream, parser) {
        }
    }
}

/*
 * A DecoderBase that holds no resources: NeedLock is false and FreeUnmanaged does nothing.
 */
namespace FrameDecoding
{
   using Gardalor.Decoders.Decoders.Video;
   
   public class UnlockedResource: DecoderBase
   {
       static int instanceCounter;
       
       public UnlockedResource()
       {
        
       }
       

       
       public override bool NeedLock => false;       
       
       public override void FreeUnmanaged()
       {
           
       }

   }
    
}

namespace Gardalor.Decoders.PlatformInvoke
{
    public enum Mpeg4FrameTypes
    {
        /// <summary>
        /// An I-VOP (Intra coded) contains the entire picture independently as an
        /// I-frame in other video compression schemes. 
        /// </summary>
        I = 0,

        /// <summary>
        /// A P-VOP (predictive coded) is coded with respect to a temporally prior 
        /// reference VOP (which may be an I-VOP or a P-VOP). 
        /// </summary>
        P = 1,

        /// <summary>
        /// A B-VOP (bidirectionally predictive coded) is a VOP that is coded with 
        /// respect to a single prior reference VOP, a single future reference VOP,
        /// or an average of the two references. 
        /// </summary>
        B = 2,


        /// <summary>
        /// Other takes 3, after I, P and B at 0 to 2, so those three values keep the order
        /// documented above.
        /// </summary>
        Other = 3
    }

}

/*
 * Creates the native object from a managed options struct. Initialize wraps the options and pins
 * the wrapper so the garbage collector cannot move it while the native factory behind CreateTarget
 * reads it. It stores the returned handle in target and unpins in finally, even if creation
 * throws.
 */
using System.Runtime.InteropServices;

namespace Analysis.Bricks
{
    public abstract class Initializable<OPT> : Invokable where OPT : struct
    {
        public unsafe virtual void Initialize(OPT opt)
        {
            OptionsWrapper<OPT> owOpt = Marshaling.Wrap(opt, 0x0F0F0F0F);
            GCHandle vOpt = GCHandle.Alloc(owOpt, GCHandleType.Pinned);
            try
            {
                Options* opts = (Options*)Marshaling.GetDataPtr(vOpt.AddrOfPinnedObject()).ToPointer();
                target = CreateTarget(opts);
            }
            finally
            {
                vOpt.Free();
            }
        }
    }
}

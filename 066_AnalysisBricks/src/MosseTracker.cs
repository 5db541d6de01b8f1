/*
 * Tracker built as an Updatable: the native object comes from MosseTrackerOptions. ConvertResult
 * reads the update result, rather than a process result, as a MosseTrackerResult and wraps a copy
 * in SafeMosseTrackerResult.
 */
using System.Drawing.Imaging;

namespace Analysis.Bricks
{
    public sealed class MosseTracker : Updatable<MosseTrackerOptions, MosseTrackerData, MosseTrackerResult>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr rectex;
            ImportDeclarations.CreateCVMosseTracker(out rectex, (MosseTrackerOptions*)opt);
            return rectex;
        }

        protected override unsafe SafeData<MosseTrackerResult> ConvertResult(UpdateResult* resptr)
        {
          MosseTrackerResult* res = (MosseTrackerResult*)resptr;
          return new SafeMosseTrackerResult(*res);
        }
    }
}

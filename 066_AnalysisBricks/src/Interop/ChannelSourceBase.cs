/*
 * Shared base for ScoreHolder-configured processors that wraps native results as
 * JONF7pmfHneRJdECc22C; derived classes supply CreateHandle.
 */
namespace Analysis.Bricks.Interop
{
    public abstract class ChannelSourceBase : ProcessorBase<ScoreHolder, jwnFuymTDtxFl5kqA3Zv, lTZ7RWmGAPPWIZ1EfGuD>
    {
        protected override unsafe NativeViewBase<lTZ7RWmGAPPWIZ1EfGuD> WrapResult(HandleWrapper* h) =>
            new JONF7pmfHneRJdECc22C(*(lTZ7RWmGAPPWIZ1EfGuD*)h);
    }
}

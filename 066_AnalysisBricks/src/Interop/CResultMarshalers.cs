/*
 * Supplies BuildView for two stage families. Each override reinterprets the native PixelCell
 * pointer as its result struct and wraps the dereferenced value in a view.
 */
namespace Analysis.Bricks.Interop
{
    #region Marshalers

    public abstract class StructResultMarshaler<TParams> : AnalysisStageBase<TParams, PixelMatrixPair, MatrixResult>
        where TParams : struct
    {
        protected override unsafe NativeViewBase<MatrixResult> BuildView(PixelCell* cell)
        {
            MatrixResult* result = (MatrixResult*)cell;
            // The dereference reads the struct value at the cast pointer before the view is built.
            return new MatrixResultView(*result);
        }
    }

    public abstract class ResultMarshalBase : AnalysisStageBase<OpticalFlowParameters, PixelBlock, PixelGrid>
    {
        protected override unsafe NativeViewBase<PixelGrid> BuildView(PixelCell* cell)
        {
            // This is the same cast-and-dereference step, here for PixelGrid results.
            PixelGrid* grid = (PixelGrid*)cell;
            return new PixelGridView(*grid);
        }
    }

    #endregion
}

/*
 * Packs managed views into blittable structs that can be handed to native code. Each constructor
 * copies the Data of the views it receives into one struct and stores it as Data. Each accessor
 * builds a new view from the matching stored field every time it is called, so no view object is
 * shared between calls.
 */
namespace Analysis.Bricks.Interop
{
    #region DataWrappers

    public class FlaggedRegionWrapper : NativeViewBase<ModedBlock>
    {
        /// <summary>
        /// The mode byte is stored as given. The label's Data is copied into Info next to the image
        /// body.
        /// </summary>
        public FlaggedRegionWrapper(RasterImage source, byte mode, LabelView label)
        {
            Data = new ModedBlock() { Body = source.Data, Mode = mode, Info = label.Data };
        }

        public RasterImage Source()
        {
            return new RasterImage(Data.Body);
        }

        /// <summary>
        /// Only the byte value 1 counts as flagged. For example, a mode of 0 or 2 both give false.
        /// </summary>
        public bool IsFlagged()
        {
            return Data.Mode == 1;
        }

        public LabelView Label()
        {
            return new LabelView(Data.Info);
        }
    }

    public class FlaggedValueWrapper : NativeViewBase<PixelModeBlock>
    {
        public FlaggedValueWrapper(RasterImage source, byte mode)
        {
            Data = new PixelModeBlock() { Body = source.Data, Mode = mode };
        }

        public RasterImage Source()
        {
            return new RasterImage(Data.Body);
        }

        /// <summary>
        /// This uses the same rule as FlaggedRegionWrapper: true only when Mode equals 1.
        /// </summary>
        public bool IsFlagged()
        {
            return Data.Mode == 1;
        }
    }

    public class TripleFieldWrapper : NativeViewBase<TripleBlock>
    {
        public TripleFieldWrapper(RasterImage source, VectorView primary, VectorView secondary)
        {
            // Primary and Secondary keep the order of the constructor arguments, and Second and
            // Third read them back in that order.
            Data = new TripleBlock() { Body = source.Data, Primary = primary.Data, Secondary = secondary.Data };
        }

        public RasterImage First()
        {
            return new RasterImage(Data.Body);
        }

        public VectorView Second()
        {
            return new VectorView(Data.Primary);
        }

        public VectorView Third()
        {
            return new VectorView(Data.Secondary);
        }
    }

    public class SingleFieldWrapper : NativeViewBase<PixelBlock>
    {
        public SingleFieldWrapper(RasterImage source)
        {
            Data = new PixelBlock() { Body = source.Data };
        }

        public RasterImage Source()
        {
            return new RasterImage(Data.Body);
        }
    }

    public class QuadFieldWrapper : NativeViewBase<GridSegment>
    {
        public QuadFieldWrapper(PixelGridView grid, FloatPoint start, FloatPoint end, int count)
        {
            // Count is stored unchanged, with no check against Start, End or the grid.
            Data = new GridSegment() { Grid = grid.Data, Start = start, End = end, Count = count };
        }

        public PixelGridView Primary()
        {
            return new PixelGridView(Data.Grid);
        }

        /// <summary>
        /// FloatPoint is returned straight from the stored struct, without being wrapped in a view.
        /// </summary>
        public FloatPoint Start()
        {
            return Data.Start;
        }

        public FloatPoint End()
        {
            return Data.End;
        }

        public int Count()
        {
            return Data.Count;
        }
    }

    #endregion
}

/*
 * GetCenter dereferences the wrapped RegionHandle's Region pointer, which must be valid, and
 * builds a new o25NWkmmkYpc9KMe4ngR.
 */
namespace Analysis.Bricks.Interop
{
    public class CenterView : NativeViewBase<RegionHandle>
    {
        public unsafe o25NWkmmkYpc9KMe4ngR GetCenter() => new o25NWkmmkYpc9KMe4ngR(*mfjmxIhPTUW.Region);
        internal CenterView(RegionHandle value) : base(value)
        {
        }
    }
}

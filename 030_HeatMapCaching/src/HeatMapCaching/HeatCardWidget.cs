/*
 * A report layer that shows the colour-scale legend in a fixed 150×70 box at the bottom-right of
 * the layer, and marks itself dirty when its criteria or renderer changes.
 */
using System.Drawing;

namespace HeatMapCaching
{
    public class HeatCardWidget : ReportLayer
    {
        private QueryCriteria _controlSettings;
        private IHeatMapRenderer _scheme;

        private Size _scaleImageSize;

        public HeatCardWidget(ReportLayer next, QueryCriteria controlSettings, IHeatMapRenderer scheme)
        {
            nextLayer = next;
            _controlSettings = controlSettings;
            _scheme = scheme;

            _scaleImageSize = new Size(150, 70);
        }

        public void SetHeatCard(QueryCriteria controlSettings)
        {
            // The check compares references, so only a different criteria object marks the layer
            // dirty, and null is ignored.
            if (controlSettings != null && controlSettings != _controlSettings)
            {
                _controlSettings = controlSettings;

                isDirty = true;
            }
        }

        public void SetRenderer(IHeatMapRenderer scheme)
        {
            _scheme = scheme;

            isDirty = true;
        }


        protected override Rectangle GetBounds()
        {
            // Anchors the legend box to the bottom-right corner of the layer's current size.
            return new Rectangle(
                GetSize().Width - _scaleImageSize.Width,
                GetSize().Height - _scaleImageSize.Height,
                _scaleImageSize.Width, _scaleImageSize.Height);
        }

        protected override void UpdateImage()
        {
            // The legend is rebuilt from the current renderer at the fixed box size.
            Image = _scheme.CreateBackground(_scaleImageSize, 1);
            isDirty = true;
        }
    }
}

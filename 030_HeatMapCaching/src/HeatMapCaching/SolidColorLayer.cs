using System.Drawing;

namespace HeatMapCaching
{
    /// <summary>
    /// End-of-chain layer that sets the report size.
    /// </summary>
    public class SolidColorLayer : ReportLayer
    {
        private Size size;

        private Color color;

        public SolidColorLayer(Size layerSize, Color layerColor)
        {
            size = layerSize;
            color = layerColor;
            nextLayer = null;
        }

        protected override Size GetSize()
        {
            return size;
        }

        public void SetSize(Size layerSize)
        {
            size = layerSize;
            // Size and color changes leave the layer clean, so a cached image is not rebuilt.
            isDirty = false;
        }

        public void SetColor(Color layerColor)
        {
            color = layerColor;
            isDirty = false;
        }

        protected override void UpdateImage()
        {
            // The color is not used here; the bitmap keeps its initial pixels.
            Image = new Bitmap(size.Width, size.Height);
            isDirty = false;
        }
    }
}

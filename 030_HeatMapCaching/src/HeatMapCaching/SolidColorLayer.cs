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
            // Size and color changes mark the layer dirty, so a cached image is rebuilt.
            isDirty = true;
        }

        public void SetColor(Color layerColor)
        {
            color = layerColor;
            isDirty = true;
        }

        protected override void UpdateImage()
        {
            // The bitmap is filled with the layer color.
            Image = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(Image))
            {
                graphics.Clear(color);
            }
            isDirty = false;
        }
    }
}

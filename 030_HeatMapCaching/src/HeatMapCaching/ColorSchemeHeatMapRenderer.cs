/*
 * Turns a normalized heat-map field into a coloured ARGB bitmap and draws a colour-scale legend. A
 * palette is split into separate red, green and blue byte arrays. A scale strategy chosen by the
 * Scale setting then maps each cell value onto one byte per channel from those arrays. Cells below
 * the minimum activity become transparent, and the rest take the configured opacity. The legend
 * renders a synthetic gradient through the same path, so it matches the heat-map colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using HeatMaps.Common;
using LocalizedTexts;

namespace HeatMapCaching
{
    public class ColorSchemeHeatMapRenderer : IHeatMapRenderer, IByteScaler
    {
        /// <summary>
        /// Palette ordered from low to high; the three byte arrays below mirror it index by index.
        /// </summary>
        private List<Color> _colors;
        private byte[] _red;
        private byte[] _green;
        private byte[] _blue;
        private Scale _scale;
        /// <summary>
        /// Strategy that maps a value and one channel array to a byte; it is chosen from _scale.
        /// </summary>
        private IByteScaler _scaleProc;
        /// <summary>
        /// Cells below this value are drawn fully transparent.
        /// </summary>
        private double _minActivity;
        /// <summary>
        /// Multiplied by 255 to give the alpha byte of every visible pixel.
        /// </summary>
        private double _opacity;

        public List<Color> GetPalette()
        {
            return _colors;
        }

        public Scale GetScale()
        {
            return _scale;
        }

        /// <summary>
        /// Passing -1 as minActivity means no threshold.
        /// </summary>
        public ColorSchemeHeatMapRenderer(ImageColorScheme scheme, Scale scale, double opacity, double minActivity)
        {
            // запоминаем параметры.
            Configure(scheme, scale, opacity, minActivity);

            // Вычисляем параметры временной шкалы.
            PrecalculateTimeScaleParams();
        }

        /// <summary>
        /// Uses the caller's palette as given, with no threshold and low opacity.
        /// </summary>
        public ColorSchemeHeatMapRenderer(List<Color> colors, Scale scale)
        {
            _colors = colors;
            _scale = scale;
            _minActivity = 0.0;

            // Must run after _colors is assigned, because this method reads it.
            PrecalculateTimeScaleParams();

            _opacity = OpacityHelper.GetOpacity(OpacityTypes.Low);
        }

        private void PrecalculateTimeScaleParams()
        {
            // An unrecognized Scale leaves the previous strategy in place.
            switch (_scale)
            {
                // выбираем класс, обсчитывающий правило линейной шкалы.
                case Scale.Linear:
                    _scaleProc = new LinearScale();
                    break;
                case Scale.Logarithmic:
                    _scaleProc = new LogScale();
                    break;
                case Scale.Exponential:
                    _scaleProc = new PowerScale(10.0);
                    break;
                default:
                    break;
            }
            
            // Splits the palette into per-channel arrays once, so rendering never touches Color
            // values per pixel.
            var size = _colors.Count;
            _red = new byte[size];
            _green = new byte[size];
            _blue = new byte[size];
            int i = 0;
            foreach (var color in _colors)
            {
                _red[i] = color.R;
                _green[i] = color.G;
                _blue[i] = color.B;
                i++;
            }
        }

        public void Configure(ImageColorScheme scheme, Scale scale, double opacity, double minActivity = -1.0)
        {
            // -1 (within 0.001) is the no-threshold sentinel and becomes 0.
            _minActivity = Math.Abs(minActivity + 1.0) < 0.001 ? 0 : minActivity;

            switch (scheme)
            {
                case ImageColorScheme.BlueGreenYellowRed:
                    _colors = new List<Color> { Color.Blue, Color.Green, Color.Yellow, Color.Red };
                    break;
                case ImageColorScheme.BlueRed:
                    _colors = new List<Color> { Color.Blue, Color.Red };
                    break;
                case ImageColorScheme.VioletYellow:
                    _colors = new List<Color> { Color.DarkViolet, Color.Red, Color.Yellow };
                    break;
                // Unknown schemes fall back to the four-colour blue-green-yellow-red palette.
                default:
                    _colors = new List<Color> { Color.Blue, Color.Green, Color.Yellow, Color.Red };
                    break;
            }

           _scale = scale;
            _opacity = opacity;

            // Rebuilds the strategy and the channel arrays for the new palette and scale.
            PrecalculateTimeScaleParams();
        }


        /// <summary>
        /// Returns null for a null field, or for a flat field when ignoreZeros is set; each pixel's
        /// colour comes from ScaleValues applied to the raw cell value.
        /// </summary>
        public Bitmap RenderActivity(MotionActivity<double> image, bool ignoreZeros)
        {
            if (image == null) return null;

            var maxActivity = image.Field.Max();
            var minActivity = image.Field.Min();
            var maxMinDelta = maxActivity - minActivity;

            var width = image.Width;
            var height = image.Height;

            // A field is flat when its maximum and minimum differ by less than 0.001, as an
            // all-zero field does.
            if (maxMinDelta < 0.001 && ignoreZeros)
                return null;


            // создаем битмап
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var rect = new Rectangle(0, 0, width, height);
            // The locked buffer is filled in one copy from a managed array and then unlocked.
            var bmpData = bitmap.LockBits(rect, ImageLockMode.WriteOnly, bitmap.PixelFormat);

            // Get the address of the first line.
            var ptr = bmpData.Scan0;

            // Declare an array to hold the bytes of the bitmap.
            var byteCount = bmpData.Stride * bitmap.Height;
            // Stride can exceed 4 × width because of row padding, so the offsets below use Stride
            // for each row.
            var bytes = new byte[byteCount];

            for (var row = 0; row < height; row++)
            {
                for (var column = 0; column < width; column++)
                {
                    var value = image.Field[row * width + column];
                    if (value < _minActivity)
                    {
                        // Format32bppArgb stores each pixel as blue, green, red, alpha; all zeros
                        // gives transparent black.
                        bytes[row * bmpData.Stride + 4 * column] = 0; // blue
                        bytes[row * bmpData.Stride + 4 * column + 1] = 0;
                        bytes[row * bmpData.Stride + 4 * column + 2] = 0;
                        bytes[row * bmpData.Stride + 4 * column + 3] = 0;
                    }
                    else
                    {
                        var color = ScaleValues(_blue, value);
                        bytes[row * bmpData.Stride + 4 * column] = color; // blue
                        color = ScaleValues(_green, value);
                        bytes[row * bmpData.Stride + 4 * column + 1] = color;
                        color = ScaleValues(_red, value);
                        bytes[row * bmpData.Stride + 4 * column + 2] = color;
                        // Alpha comes from opacity and is truncated, so 0.5 gives 127.
                        bytes[row * bmpData.Stride + 4 * column + 3] = (byte) (_opacity * 255);
                    }
                }
            }
            // Copies the whole buffer, padding bytes included.
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, ptr, byteCount);

            // Unlock the bits.
            bitmap.UnlockBits(bmpData);

            return bitmap;
        }

        /// <summary>
        /// Draws a black backdrop, a title, a gradient strip inset 10 px at the sides and 20 px at
        /// top and bottom, and percentage labels beneath it. For the widget's 150×70 size, the
        /// strip is 130×30 and is drawn at (10, 20).
        /// </summary>
        public Bitmap CreateBackground(Size size, double maxTime)
        {
            var w = size.Width;
            var h = size.Height;
            var image = new Bitmap(w, h);
            using (var graph = Graphics.FromImage(image))
            {
                // рисуем цветную шкалу в размер 
                var cropSize = 20;
                var sw = w - cropSize;
                var sh = h - 2 * cropSize;
                var scale = new double[sw * sh];
                for (var column = 0; column < sh; column++)
                {
                    for (var row = 0; row < sw; row++)
                    {
                        // The value depends only on horizontal position, rising from 0 at the left
                        // to (sw−1)/sw, so the strip runs through the palette from left to right.
                        scale[row + sw*(column)] = (double) (row)/sw;
                    }
                }
                
                graph.FillRectangle(Brushes.Black, 0, 0, w, h);

                var title = LocalizedStrings.ReportStrings.HeatMapScaleAxisY();

                graph.DrawString(title, new Font("Lucida Console", 12, GraphicsUnit.Pixel), Brushes.White, 25, 5);


                var motActivity = new MotionActivity<double> {Field = scale, Height = sh, Width = sw};
                using (var scaleImage = RenderActivity(motActivity, true))
                    graph.DrawImage(scaleImage, cropSize/2, cropSize);
                
                // The labels 25, 50 and 75 sit at quarter steps of the strip width; for a
                // 130-pixel strip they fall at x = 32, 64 and 96.
                var lineWeigth = sw/4;

                graph.DrawString("0", new Font("Lucida Console", 12, GraphicsUnit.Pixel), Brushes.White, cropSize/2 - 3,
                    cropSize + 4 + sh);
                for (var counter = 1; counter < 4; ++counter)
                {
                    var str = (100*counter/4).ToString();
                    graph.DrawString(str, new Font("Lucida Console", 12, GraphicsUnit.Pixel), Brushes.White, lineWeigth*counter, cropSize + 4 + sh);
                }

                // "100" is placed 30 px from the right edge of the image, not at a computed tick.
                graph.DrawString("100", new Font("Lucida Console", 12, GraphicsUnit.Pixel), Brushes.White, w - 30, cropSize + sh + 5);

                
            }

            return image;
        }

        /// <summary>
        /// IByteScaler implementation that forwards to the current strategy.
        /// </summary>
        public byte ScaleValues(byte[] colors, double value)
        {
            return _scaleProc.ScaleValues(colors, value);
        }
    }
}

/*
 * Collects stateless colour conversions and distance measures: HSV to and from RGB in byte and
 * float forms, RGB to CIE Lab (which ColorLookupTable uses to fill its grid), a Euclidean Lab
 * difference, an HSV difference that handles near-grey colours separately, luminance weightings,
 * and a combined colour and spatial weight. The only shared state is a palette of sixteen pens. It
 * is created once with the class, and every caller receives the same array.
 */
using System;
using System.Drawing;

namespace ColorTools
{
    public class ColorMath
    {
        /// <summary>
        /// Hue is in degrees, and saturation and value are fractions from 0 to 1. The hue picks one
        /// of six 60° sectors, and f is the position inside that sector. Convert.ToInt32 rounds
        /// halves to even, so hue 90 with s = v = 1 gives sector 1, f = 0.5 and t = 128, which
        /// yields RGB (128, 255, 0). A negative hue gives a negative sector, and that falls through
        /// to the default case.
        /// </summary>
        public static void HsvToRgb(double hue, double saturation, double value, out byte red, out byte green, out byte blue)
        {
            int sector = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = hue / 60 - Math.Floor(hue / 60);

            value = value * 255;

            int p = Convert.ToInt32((value));
            int q = Convert.ToInt32((value * (1 - saturation)));
            int t = Convert.ToInt32((value * (1 - f * saturation)));
            int k = Convert.ToInt32((value * (1 - (1 - f) * saturation)));

            // Each sector takes the full level p, the floor level q and one ramp (t falling or k
            // rising) in a different channel order.
            switch (sector)
            {
                case 0:
                    (red) = ((byte)(p)); (green) = ((byte)(k)); (blue) = ((byte)(q));
                    break;
                case 1:
                    (red) = ((byte)(t)); (green) = ((byte)(p)); (blue) = ((byte)(q));
                    break;
                case 2:
                    (red) = ((byte)(q)); (green) = ((byte)(p)); (blue) = ((byte)(k));
                    break;
                case 3:
                    (red) = ((byte)(q)); (green) = ((byte)(t)); (blue) = ((byte)(p));
                    break;
                case 4:
                    (red) = ((byte)(k)); (green) = ((byte)(q)); (blue) = ((byte)(p));
                    break;
                default:
                    (red) = ((byte)(p)); (green) = ((byte)(q)); (blue) = ((byte)(t));
                    break;
            }

        }

        /// <summary>
        /// Finds max and min through nested comparisons, then takes the hue from whichever channel
        /// is the maximum, with offsets of 0, 2 and 4 sixths of the circle. Example: (255, 128, 0)
        /// has red as max, f = 255, and h = 128/255 × 60 ≈ 30.1°, with saturation 1 and value 1.
        /// </summary>
        public static void RgbToHsv(byte red, byte green, byte blue, out double hue, out double saturation, out double value)
        {
            int max, min;
            if (green >= blue)
            {
                if (red > green)
                {
                    max = red;
                }
                else
                {
                    max = green;
                }
            }
            else
            {
                if (red > blue)
                {
                    max = red;
                }
                else
                {
                    max = blue;
                }
            }
            if (green <= blue)
            {
                if (red < green)
                {
                    min = red;
                }
                else
                {
                    min = green;
                }
            }
            else
            {
                if (red < blue)
                {
                    min = red;
                }
                else
                {
                    min = blue;
                }
            }

            // When all channels are equal, max − min is 0, so the hue is fixed at 0 to avoid
            // dividing by zero.
            if (red == green && green == blue)
            {
                hue = 0;
            }
            else
            {
                double h = 0;
                double f = max - min;

                if (red == max)
                {
                    h = (green - blue) / f;
                }
                else
                {
                    if (green == max)
                    {
                        h = 2 + (blue - red) / f;
                    }
                    else
                    {
                        if (blue == max)
                        {
                            h = 4 + (red - green) / f;
                        }
                    }
                }

                h = h * 60;

                // A red maximum with blue above green gives a negative angle. For example, (255,
                // 0, 128) gives −30.1°, which becomes 329.9°.
                if (h < 0)
                {
                    h = h + 360;
                }

                hue = h;
            }

            // Max is 0 only for black, which is given saturation 0 to avoid dividing by zero.
            saturation = max == 0 ? 0 : 1 - (1.0 * min / max);
            value = (double)max / 255;
        }

        /// <summary>
        /// Uses the same algorithm as the byte overload. Hue and saturation do not depend on the
        /// input scale, but value is still divided by 255, so channels are expected on a 0–255
        /// scale.
        /// </summary>
        public static void RgbToHsv(float red, float green, float blue, out double hue, out double saturation, out double value)
        {
            float max, min;
            if (green >= blue)
            {
                if (red > green)
                {
                    max = red;
                }
                else
                {
                    max = green;
                }
            }
            else
            {
                if (red > blue)
                {
                    max = red;
                }
                else
                {
                    max = blue;
                }
            }
            if (green <= blue)
            {
                if (red < green)
                {
                    min = red;
                }
                else
                {
                    min = green;
                }
            }
            else
            {
                if (red < blue)
                {
                    min = red;
                }
                else
                {
                    min = blue;
                }
            }

            if (red == green && green == blue)
            {
                hue = 0;
            }
            else
            {
                double h = 0;
                double f = max - min;

                if (red == max)
                {
                    h = (green - blue) / f;
                }
                else
                {
                    if (green == max)
                    {
                        h = 2 + (blue - red) / f;
                    }
                    else
                    {
                        if (blue == max)
                        {
                            h = 4 + (red - green) / f;
                        }
                    }
                }

                h = h * 60;

                if (h < 0)
                {
                    h = h + 360;
                }

                hue = h;
            }

            saturation = max == 0 ? 0 : 1 - (1.0 * min / max);
            value = (double)max / 255;
        }
        /// <summary>
        /// Returns a squared distance. Two achromatic colours are compared only by value, weighted
        /// by 3. Two chromatic colours add half the squared value gap to the squared distance
        /// between hue points on circles of radius 0.5 + 0.5·v·s. For inputs in 0–1, those results
        /// stay at or below 3 and 4.5, so the fixed 100 for a mixed pair is always larger. Example:
        /// hues 0° and 180° with s = v = 1 give 4.
        /// </summary>
        public static double ColorDifference(double hue1, double saturation1, double value1, double hue2, double saturation2, double value2)
        {
            double valueDiff = Math.Pow(value1 - value2, 2);

            bool firstAchromatic = IsAchromatic(hue1, saturation1, value1);
            bool secondAchromatic = IsAchromatic(hue2, saturation2, value2);

            if ((firstAchromatic && secondAchromatic))
            {
                return valueDiff * 3;
            }
            if (firstAchromatic == false && secondAchromatic == false)
            {
                valueDiff = valueDiff * 0.5;

                double sinDiff = Math.Pow((value1 * saturation1 * 0.5 + 0.5) * Math.Sin(hue1 * Math.PI / 180) - (value2 * saturation2 * 0.5 + 0.5) * Math.Sin(hue2 * Math.PI / 180), 2);
                double cosDiff = Math.Pow((value1 * saturation1 * 0.5 + 0.5) * Math.Cos(hue1 * Math.PI / 180) - (value2 * saturation2 * 0.5 + 0.5) * Math.Cos(hue2 * Math.PI / 180), 2);

                return valueDiff + sinDiff + cosDiff;
            }
            else
            {
                return 100;
            }
        }
        /// <summary>
        /// A colour counts as achromatic if it is dark (value below 0.2), weakly saturated (below
        /// 0.1), or has saturation under 2·(value − 1)⁴. That last threshold grows as value drops:
        /// at value 0.5 it is 0.125, and at value 0.2 it is about 0.82.
        /// </summary>
        public static bool IsAchromatic(double hue, double saturation, double value)
        {
            if (value < 0.2 || saturation<0.1)
            {
                return true;
            }

            double threshold = 2 * ((value - 1) * (value - 1) * (value - 1) * (value - 1));
            if (saturation < threshold)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Each weight set sums to about 1, so the result keeps the input's scale. The default case
        /// uses the rounded Rec. 601 luma weights 0.30, 0.59 and 0.11.
        /// </summary>
        public static double GetLuminance(double red, double green, double blue, byte standard = 0)
        {
            switch (standard)
            {
                case 0:
                    return 0.2126729 * red + 0.7151522 * green + 0.0721750 * blue; // стандарт 6709
                case 1:
                    return 0.2220379 * red + 0.7066384 * green + 0.0713236 * blue;
                default:
                    return 0.30 * red + 0.59 * green + 0.11 * blue;
            }
        }
        /// <summary>
        /// Takes 0–255 sRGB, undoes the sRGB transfer curve, scales to 0–100, and converts to XYZ
        /// with the sRGB matrix. It then divides by the D65 white point and applies the Lab
        /// cube-root or linear curve. Worked ends: white gives Y = 100 and L = 100 with a ≈ 0,
        /// while black gives 16/116 on every axis and so L = 0.
        /// </summary>
        public static void RgbToLab(double red, double green, double blue, out double l, out double a, out double b)
        {
            double rLinear = red / 255;
            double gLinear = green / 255;
            double bLinear = blue / 255;

            // 0.04045 is where the sRGB curve switches from its linear toe to the power segment.
            if (rLinear > 0.04045)
            {
                rLinear = Math.Pow((rLinear + 0.055) / 1.055, 2.4);
            }
            else
            {
                rLinear = rLinear / 12.92;
            }
            if (gLinear > 0.04045)
            {
                gLinear = Math.Pow((gLinear + 0.055) / 1.055, 2.4);
            }
            else
            {
                gLinear = gLinear / 12.92;
            }
            if (bLinear > 0.04045)
            {
                bLinear = Math.Pow((bLinear + 0.055) / 1.055, 2.4);
            }
            else
            {
                bLinear = bLinear / 12.92;
            }

            rLinear = rLinear * 100;
            gLinear = gLinear * 100;
            bLinear = bLinear * 100;

            double xLab1 = rLinear * 0.4124 + gLinear * 0.3576 + bLinear * 0.1805;
            double yLab1 = rLinear * 0.2126 + gLinear * 0.7152 + bLinear * 0.0722;
            double zLab1 = rLinear * 0.0193 + gLinear * 0.1192 + bLinear * 0.9505;

            double xLab = xLab1 / 95.047;
            double yLab = yLab1 / 100.000;
            double zLab = zLab1 / 108.883;

            // Below 0.008856 the Lab curve uses the linear segment 7.787·t + 16/116 instead of the
            // cube root.
            if (xLab > 0.008856)
            {
                xLab = Math.Pow(xLab, 1.0 / 3);
            }
            else
            {
                xLab = 7.787 * xLab + 16.0 / 116.0;
            }
            if (yLab > 0.008856)
            {
                yLab = Math.Pow(yLab, 1.0 / 3);
            }
            else
            {
                yLab = 7.787 * yLab + 16.0 / 116.0;
            }
            if (zLab > 0.008856)
            {
                zLab = Math.Pow(zLab, 1.0 / 3);
            }
            else
            {
                zLab = 7.787 * zLab + 16.0 / 116.0;
            }

            l = 116 * yLab - 16;
            a = 500 * (xLab - yLab);
            b = 200 * (yLab - zLab);
        }

        /// <summary>
        /// Plain Euclidean distance in Lab, known as the CIE76 colour difference.
        /// </summary>
        public static double DeltaE(double l1, double a1, double b1, double l2, double a2, double b2)
        {
            return Math.Sqrt((l1 - l2) * (l1 - l2) + (a1 - a2) * (a1 - a2) + (b1 - b2) * (b1 - b2));
        }

        /// <summary>
        /// Scales channels to 0–1 and multiplies a colour Gaussian with variance 0.1 by a spatial
        /// Gaussian with variance 1 in coordinate units, then returns the reciprocal. Identical
        /// pixels give 1, and the same colour one unit apart gives about 1.65. Black against white
        /// gives about 3.3 million. If the exponent underflows to 0, the double division yields
        /// infinity.
        /// </summary>
        public static double InverseGaussianWeight(double red1, double green1, double blue1, double x1, double y1, double red2, double green2, double blue2, double x2, double y2)
        {
            red1 = red1 / 255;
            green1 = green1 / 255;
            blue1 = blue1 / 255;
            red2 = red2 / 255;
            green2 = green2 / 255;
            blue2 = blue2 / 255;

            double colorWeight = Math.Exp(-((red1 - red2) * (red1 - red2) + (green1 - green2) * (green1 - green2) + (blue1 - blue2) * (blue1 - blue2)) / 2 / 0.1);
            double spatialWeight = Math.Exp(-((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2)) / 2 / 1);

            double weight = colorWeight * spatialWeight;
            return 1 / weight;
        }

        /// <summary>
        /// Euclidean distance in whatever scale the channels are given in.
        /// </summary>
        public static double ColorDistance(double red1, double green1, double blue1, double red2, double green2, double blue2)
        {
            return Math.Sqrt((red1 - red2) * (red1 - red2) + (green1 - green2) * (green1 - green2) + (blue1 - blue2) * (blue1 - blue2));
        }


        /// <summary>
        /// Built once when the class initialises, and shared by all callers.
        /// </summary>
        static readonly PenPalette palette = new PenPalette();

        class PenPalette
        {
            public Pen[] Pens { get; private set; }

            public PenPalette()
            {
                Pens = new Pen[16]
                {
                    new Pen(new SolidBrush(Color.BlueViolet)),//сирень  
                    new Pen(new SolidBrush(Color.LightGreen)),//светло зелёный
                    new Pen(new SolidBrush(Color.Red)),//Красный    
                    new Pen(new SolidBrush(Color.Green)),//Зелёный 
                    new Pen(new SolidBrush(Color.Black)),//Чёрный       
                    new Pen(new SolidBrush(Color.Yellow)),//Жёлтый   
                    new Pen(new SolidBrush(Color.White)),//Белый
                    new Pen(new SolidBrush(Color.Chocolate)),//Шоколадный    
                    new Pen(new SolidBrush(Color.Brown)),//Коричневый
                    new Pen(new SolidBrush(Color.Aquamarine)),//аквамариновый  
                    new Pen(new SolidBrush(Color.SteelBlue)),//сталеной   
                    new Pen(new SolidBrush(Color.Bisque)),//бисквитный!!!
                    new Pen(new SolidBrush(Color.DarkOrange)),//темнооранжевый    
                    new Pen(new SolidBrush(Color.ForestGreen)),//лесной зелёный 
                    new Pen(new SolidBrush(Color.WhiteSmoke)),//белый дымка     
                    new Pen(new SolidBrush(Color.Silver))//Серебряный
                };
            }
        }

        /// <summary>
        /// Returns the same array every time, so a change a caller makes to an element is seen by
        /// every other caller.
        /// </summary>
        public static Pen[] GetPens()
        {
            return palette.Pens;
        }
    }
}

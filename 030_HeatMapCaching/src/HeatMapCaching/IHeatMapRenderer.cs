/*
 * Turns motion activity into a bitmap, optionally transparent, and creates background images of a
 * given size.
 */
using System;
using System.Drawing;
using HeatMaps.Common;

namespace HeatMapCaching
{
    public interface IHeatMapRenderer
    {
        Bitmap RenderActivity(MotionActivity<Double> activity, Boolean useTransparency);
        Bitmap CreateBackground(Size size, Double transparency);
    }
}

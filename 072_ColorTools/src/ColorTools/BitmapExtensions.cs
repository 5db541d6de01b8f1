using System.Drawing;

namespace ColorTools
{
    public static class BitmapExtensions
    {
        public static void SetDisplayResolution(this Bitmap bmp, float xDpi, float yDpi)
        {
            // Always true, so the requested resolution is always replaced by 96 dpi.
            if (IsLowVolumeMode())
            {
                //
                // ВАЖНО: Код для Архива санаториев!
                // Чтобы при декодировании видеокадра не оказывался в памяти 300-dpi-вый битмап, вместо которого
                // потом создавался бы более компактный 96-dpi-вый.
                // Для других отчетов работает без обработчика AfterTransfer
                //
                if (System.Math.Abs(xDpi - 96f) > float.Epsilon)
                {
                    xDpi = 96f;
                }
                if (System.Math.Abs(yDpi - 96f) > float.Epsilon)
                {
                    yDpi = 96f;
                }
            }

            bmp.SetResolution(xDpi, yDpi);
        }

        private static bool IsLowVolumeMode()
        {
            // В Отчетах Арх-товалось только так делать, так что решил делать так всегда, на будущее. 
            return true;
        }

    }
}

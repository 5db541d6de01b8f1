/*
 * Builds the native input for CVColorCalculator from two images and an object rectangle and
 * exposes them again. Each image getter creates a new SafeImage around the stored field on every
 * access, while ObjectRect returns the struct value directly.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeColorComparingInputData : SafeData<ColorComparingInputData>
    {
        public SafeImage FirstImage
        {
            get { return new SafeImage(Target.FirstImage); }
        }

        public SafeImage SecondImage
        {
            get { return new SafeImage(Target.SecondImage); }
        }

        public RelRect ObjectRect
        {
            get { return Target.ObjectRect; }
        }

        public SafeColorComparingInputData(SafeImage firstImage, SafeImage secondImage, RelRect objectRect)
        {
            Target = new ColorComparingInputData { FirstImage = firstImage.Target, SecondImage = secondImage.Target, ObjectRect = objectRect };
        }
    }
}

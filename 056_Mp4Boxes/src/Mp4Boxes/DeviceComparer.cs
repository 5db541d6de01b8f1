namespace Mp4Boxes
{
    /// <summary>
    /// Orders records with video first, then by descending width and height
    /// </summary>
    public class DeviceComparer : ComparerBase<IVideoMetrics>
    {
        /// <summary>
        /// Records with video come first, then larger Width, then larger Height. For example,
        /// 1920x1080 sorts before 1280x720.
        /// </summary>
        protected override int Compare(IVideoMetrics x, IVideoMetrics y)
        {
            if (x.HasVideo && !y.HasVideo)
            {
                return -1;
            }

            if (!x.HasVideo && y.HasVideo)
            {
                return 1;
            }

            // Plain subtraction, which is correct only while dimensions are far from the int range
            // limits.
            int widthDifference = y.Width - x.Width;
            if (widthDifference != 0)
            {
                return widthDifference;
            }

            return y.Height - x.Height;
        }
    }
}

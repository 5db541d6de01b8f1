using System;
using MacroscopSdk.Json;

namespace MotionBlur.Common
{
    /// <summary>
    /// Represents motion blur command.
    /// </summary>
    [Serializable]
    [ObfuscateType]
    public class MotionBlurGetMaskAndSettingsCommand
    {
        #region Public Properties
        /// <summary>
        /// Gets frame width.
        /// </summary>
        public int FrameWidth { get; }

        /// <summary>
        /// Gets frame height.
        /// </summary>
        public int FrameHeight { get; }
        #endregion

        #region Construction
        /// <summary>
        /// Constructs <see cref="MotionBlurGetMaskAndSettingsCommand"/> object.
        /// </summary>
        /// <param name="frameWidth">New frame width.</param>
        /// <param name="frameHeight">New frame height.</param>
        public MotionBlurGetMaskAndSettingsCommand(int frameWidth, int frameHeight)
        {
            // Width and height are stored as given, with no range check. Zero or negative values
            // pass through unchanged.
            FrameWidth = frameWidth;
            FrameHeight = frameHeight;
        }
        #endregion
    }
}

using System.ComponentModel;

namespace MotionBlur.Common
{
    /// <summary>
    /// Represents blur options.
    /// </summary>
    public enum BlurOptions
    {
        /// <summary>
        /// Low.
        /// </summary>
        [Description("Plugins.MotionBlur.BlurLow")] 
        Low,
        
        /// <summary>
        /// Medium.
        /// </summary>
        [Description("Plugins.MotionBlur.BlurMedium")]
        Medium,

        /// <summary>
        /// High.
        /// </summary>
        [Description("Plugins.MotionBlur.BlurHigh")] 
        High
    }
}

using System;
using MacroscopSdk;
using MacroscopSdk.Json;

namespace MotionBlur.Common
{
    /// <summary>
    /// <see cref="MotionBlurGetMaskAndSettingsCommand "/> command result.
    /// </summary>
    [Serializable]
    [ObfuscateType]
    public class MotionBlurGetMaskAndSettingsCommandResult
    {
        #region Public Properties
        /// <summary>
        /// Gets motion mask updated with new command's frame resolution.
        /// </summary>
        public short[,] MotionMask { get; }

        /// <summary>
        /// Gets current blur options.
        /// </summary>
        public BlurOptions BlurOptions { get; }
        #endregion

        #region Construction
        /// <summary>
        /// Constructs <see cref="MotionBlurGetMaskAndSettingsCommandResult"/> object.
        /// </summary>
        /// <param name="mask">Motion mask.</param>
        /// <param name="blurOpt">Blur options.</param>
        public MotionBlurGetMaskAndSettingsCommandResult(short[,] mask, BlurOptions blurOpt)
        {                   
            // The mask array is kept by reference, so whoever builds the result must not reuse or
            // modify it afterwards. No size check against the frame is made here.
            MotionMask = mask;
            BlurOptions = blurOpt;
        }
        #endregion
    }
}

/*
 * Holds one channel's serializable recognition settings on top of the ChannelSettings base. These
 * cover the recognition area, plate size limits, decision and suppression options with lower and
 * upper bounds, country templates, and the UseNnDetector and UseNnRecognizer switches. Instances
 * come from three places: GetDefaultSettings, which fills fixed values through the private
 * constructor; the copy constructor, which copies these members and the inherited ones property by
 * property; and deserialization, after which a hook raises PlateProbabilityMin to at least 40.
 * Only the plate width and height setters clamp values. The Lower and Upper pairs are stored for
 * callers, and nothing here enforces them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using AutoVPRSPlugin;

namespace PlateRecognition.Common.Settings.AutoMarshal
{
    [Serializable]
    public class AutoMarshalChannelSettings : ChannelSettings
    {
        #region  private but editable

        /// <summary>
        /// Region of the frame to analyse. GetDefaultSettings sets it to a 1 by 1 rectangle at the
        /// origin, and the setter accepts any Rect.
        /// </summary>
        private Rect _recognitionArea;

        /// <summary>
        /// Minimum plate size. The width and height setters keep each value no larger than its
        /// maximum, but MinPlateSize writes both without that check.
        /// </summary>
        private double _minPlateWidth;
        private double _minPlateHeight;

        /// <summary>
        /// Maximum plate size. It mirrors the minimum, and the single-value setters keep it no
        /// smaller than the minimum.
        /// </summary>
        private double _maxPlateWidth;
        private double _maxPlateHeight;

        private bool _isMotionDetectorEnabled;
        /// <summary>
        /// Switches for suppressing a repeated decision on the same plate. GetDefaultSettings turns
        /// on the last-plate switch and leaves the first-plate switch off.
        /// </summary>
        private bool _isSupressIdenticalDecisionOfLastPlate;
        private bool _isSupressIdenticalDecisionOfFirstPlate;

        /// <summary>
        /// Suppression time used with the switches above; it defaults to 30, inside the stored
        /// range 0 to 300.
        /// </summary>
        private int _supressIdenticalDecisionTimeS;
        /// <summary>
        /// Defaults to 3 frames, inside the stored range 1 to 100.
        /// </summary>
        private int _minDecisionFrames;
        /// <summary>
        /// Defaults to 2, inside the stored range 0 to 10.
        /// </summary>
        private int _unrecognizedSymbolsMaxCount;

        /// <summary>
        /// Per-direction suppression switches; all three are off by default.
        /// </summary>
        private bool _isEntranceDecisionSupressed;
        private bool _isExitDecisionSupressed;
        private bool _isUndefinedDirectionDecisionSupressed;

        /// <summary>
        /// Range bounds stored beside each tunable value for callers to read. The defaults are 1 to
        /// 100, 0 to 10 and 0 to 300, in the order of the three values they bound.
        /// </summary>
        private int _minDecisionFramesLower;
        private int _minDecisionFramesUpper;
        private int _unrecognizedSymbolsMaxCountLower;
        private int _unrecognizedSymbolsMaxCountUpper;
        private int _supressIdenticalDecisionTimeSLower;
        private int _supressIdenticalDecisionTimeSUpper;

        /// <summary>
        /// Off by default.
        /// </summary>
        private bool _makeUnrecogDecisionByMotion;

        /// <summary>
        /// Defaults to 14, with stored bounds 1 to 100.
        /// </summary>
        private int _minUnrecogDecisionFrames;
        private int _minUnrecogDecisionFramesLower;
        private int _minUnrecogDecisionFramesUpper;

        /// <summary>
        /// OptionalField lets data that lacks this field deserialize; the field is then null, and
        /// the copy constructor passes that null on.
        /// </summary>
        [OptionalField]
        private Dictionary<string, List<string>> _checkedCountries;

        /// <summary>
        /// OptionalField: reads false when absent from deserialized data, and GetDefaultSettings
        /// leaves it false as well.
        /// </summary>
        [OptionalField]
        private bool _useNnDetector;

        /// <summary>
        /// Same OptionalField rule as the detector switch: false when absent, and false by default.
        /// </summary>
        [OptionalField]
        private bool _useNnRecognizer;

        // other properties -- see ChannelSettings base class

        #endregion

        #region Languages' properties

        public Dictionary<string, List<string>> CheckedCountries
        {
            // Keyed by country code, each with a list of template names, as in the ru default. The
            // setter stores the reference with no copy and no check.
            get { return _checkedCountries; }
            set
            {
                _checkedCountries = value;
            }
        }

        #endregion

        #region Public properties. Setters check validity of values.

        public Rect RecognitionArea
        {
            get { return _recognitionArea; }
            // No validation: an empty rectangle, or one partly outside the frame, is stored as
            // given.
            set { _recognitionArea = value; }
        }

        public double MinPlateWidth
        {
            get { return _minPlateWidth; }
            // Clamped to the current maximum: with MaxPlateWidth at 0.18, setting 0.25 stores
            // 0.18. On an instance whose maximum is still 0, any positive value stores 0, so
            // assign the maximum first or use MinPlateSize.
            set { _minPlateWidth = value > MaxPlateWidth ? MaxPlateWidth : value; }
        }

        public double MinPlateHeight
        {
            get { return _minPlateHeight; }
            // Same clamp against MaxPlateHeight: with it at 0.04, setting 0.05 stores 0.04.
            set { _minPlateHeight = value > MaxPlateHeight ? MaxPlateHeight : value; }
        }

        public double MaxPlateWidth
        {
            get { return _maxPlateWidth; }
            // Clamped from below: with MinPlateWidth at 0.09, setting 0.05 stores 0.09.
            set { _maxPlateWidth = value < MinPlateWidth ? MinPlateWidth : value; }
        }

        public double MaxPlateHeight
        {
            get { return _maxPlateHeight; }
            // Same lower clamp against MinPlateHeight: with it at 0.02, setting 0.01 stores 0.02.
            set { _maxPlateHeight = value < MinPlateHeight ? MinPlateHeight : value; }
        }

        /// <summary>
        /// The getter builds a WPF Size, which throws for a negative width or height. The setter
        /// writes both fields directly, skipping the clamps above, so a minimum larger than the
        /// maximum is stored unchanged.
        /// </summary>
        public System.Windows.Size MinPlateSize
        {
            get { return new Size(_minPlateWidth, _minPlateHeight); }
            set
            {
                _minPlateWidth = value.Width;
                _minPlateHeight = value.Height;
            }
        }

        /// <summary>
        /// Same direct write for the maximum. GetDefaultSettings and the copy constructor assign
        /// through these two properties, so the clamps cannot alter the values whatever the order.
        /// </summary>
        public System.Windows.Size MaxPlateSize
        {
            get { return new Size(_maxPlateWidth, _maxPlateHeight); }
            set
            {
                _maxPlateWidth = value.Width;
                _maxPlateHeight = value.Height;
            }
        }

        public bool IsMotionDetectorEnabled
        {
            get { return _isMotionDetectorEnabled; }
            set { _isMotionDetectorEnabled = value; }
        }

        public bool IsSupressIdenticalDecisionOfLastPlate
        {
            get { return _isSupressIdenticalDecisionOfLastPlate; }
            set { _isSupressIdenticalDecisionOfLastPlate = value; }
        }

        public bool IsSupressIdenticalDecisionOfFirstPlate
        {
            get { return _isSupressIdenticalDecisionOfFirstPlate; }
            set { _isSupressIdenticalDecisionOfFirstPlate = value; }
        }

        /// <summary>
        /// These setters store any int. Nothing checks a value against its Lower and Upper bounds,
        /// so that check stays with the caller.
        /// </summary>
        public int SupressIdenticalDecisionTimeS
        {
            get { return _supressIdenticalDecisionTimeS; }
            set { _supressIdenticalDecisionTimeS = value; }
        }

        public int MinDecisionFrames
        {
            get { return _minDecisionFrames; }
            set { _minDecisionFrames = value; }
        }

        public int UnrecognizedSymbolsMaxCount
        {
            get { return _unrecognizedSymbolsMaxCount; }
            set { _unrecognizedSymbolsMaxCount = value; }
        }

        public bool IsEntranceDecisionSupressed
        {
            get { return _isEntranceDecisionSupressed; }
            set { _isEntranceDecisionSupressed = value; }
        }

        public bool IsExitDecisionSupressed
        {
            get { return _isExitDecisionSupressed; }
            set { _isExitDecisionSupressed = value; }
        }

        public bool IsUndefinedDirectionDecisionSupressed
        {
            get { return _isUndefinedDirectionDecisionSupressed; }
            set { _isUndefinedDirectionDecisionSupressed = value; }
        }

        /// <summary>
        /// Bound values are stored as given, and nothing stops a Lower value from exceeding its
        /// Upper value.
        /// </summary>
        public int MinDecisionFramesLower
        {
            get { return _minDecisionFramesLower; }
            set { _minDecisionFramesLower = value; }
        }

        public int MinDecisionFramesUpper
        {
            get { return _minDecisionFramesUpper; }
            set { _minDecisionFramesUpper = value; }
        }

        public int UnrecognizedSymbolsMaxCountLower
        {
            get { return _unrecognizedSymbolsMaxCountLower; }
            set { _unrecognizedSymbolsMaxCountLower = value; }
        }

        public int UnrecognizedSymbolsMaxCountUpper
        {
            get { return _unrecognizedSymbolsMaxCountUpper; }
            set { _unrecognizedSymbolsMaxCountUpper = value; }
        }

        public int SupressIdenticalDecisionTimeSLower
        {
            get { return _supressIdenticalDecisionTimeSLower; }
            set { _supressIdenticalDecisionTimeSLower = value; }
        }

        public int SupressIdenticalDecisionTimeSUpper
        {
            get { return _supressIdenticalDecisionTimeSUpper; }
            set { _supressIdenticalDecisionTimeSUpper = value; }
        }

        public bool MakeUnrecogDecisionByMotion
        {
            get { return _makeUnrecogDecisionByMotion; }
            set { _makeUnrecogDecisionByMotion = value; }
        }

        public int MinUnrecogDecisionFrames
        {
            get { return _minUnrecogDecisionFrames; }
            set { _minUnrecogDecisionFrames = value; }
        }

        public int MinUnrecogDecisionFramesLower
        {
            get { return _minUnrecogDecisionFramesLower; }
            set { _minUnrecogDecisionFramesLower = value; }
        }

        public int MinUnrecogDecisionFramesUpper
        {
            get { return _minUnrecogDecisionFramesUpper; }
            set { _minUnrecogDecisionFramesUpper = value; }
        }

        /// <summary>
        /// Backed by OptionalField fields, so both read false from data that lacks them.
        /// </summary>
        public bool UseNnDetector
        {
            get { return _useNnDetector; }
            set { _useNnDetector = value; }
        }

        public bool UseNnRecognizer
        {
            get { return _useNnRecognizer; }
            set { _useNnRecognizer = value; }
        }

        #endregion

        /// <summary>
        /// Copies the given settings property by property through the public setters, covering this
        /// class's members and the inherited ChannelSettings members. A null argument throws
        /// NullReferenceException on the first read. A member added to either class must also be
        /// added here, or copies keep its initial value.
        /// </summary>
        public AutoMarshalChannelSettings(AutoMarshalChannelSettings channelSettings)
        {
            RecognitionArea = channelSettings.RecognitionArea;
            // Sizes go through MinPlateSize and MaxPlateSize, which skip the clamps, so the copy
            // keeps the source values. Assigning MinPlateWidth before MaxPlateWidth here would
            // clamp the width to 0.
            MinPlateSize = channelSettings.MinPlateSize;
            MaxPlateSize = channelSettings.MaxPlateSize;
            IsMotionDetectorEnabled = channelSettings.IsMotionDetectorEnabled;

            MinDecisionFrames = channelSettings.MinDecisionFrames;
            UnrecognizedSymbolsMaxCount = channelSettings.UnrecognizedSymbolsMaxCount;
            SupressIdenticalDecisionTimeS = channelSettings.SupressIdenticalDecisionTimeS;
            
            IsSupressIdenticalDecisionOfFirstPlate = channelSettings.IsSupressIdenticalDecisionOfFirstPlate;
            IsSupressIdenticalDecisionOfLastPlate = channelSettings.IsSupressIdenticalDecisionOfLastPlate;

            IsEntranceDecisionSupressed = channelSettings.IsEntranceDecisionSupressed;
            IsExitDecisionSupressed = channelSettings.IsExitDecisionSupressed;
            IsUndefinedDirectionDecisionSupressed = channelSettings.IsUndefinedDirectionDecisionSupressed;

            MinDecisionFramesLower = channelSettings.MinDecisionFramesLower;
            MinDecisionFramesUpper = channelSettings.MinDecisionFramesUpper;

            UnrecognizedSymbolsMaxCountLower = channelSettings.UnrecognizedSymbolsMaxCountLower;
            UnrecognizedSymbolsMaxCountUpper = channelSettings.UnrecognizedSymbolsMaxCountUpper;

            SupressIdenticalDecisionTimeSLower = channelSettings.SupressIdenticalDecisionTimeSLower;
            SupressIdenticalDecisionTimeSUpper = channelSettings.SupressIdenticalDecisionTimeSUpper;

            MakeUnrecogDecisionByMotion = channelSettings.MakeUnrecogDecisionByMotion;

            MinUnrecogDecisionFrames = channelSettings.MinUnrecogDecisionFrames;
            MinUnrecogDecisionFramesLower = channelSettings.MinUnrecogDecisionFramesLower;
            MinUnrecogDecisionFramesUpper = channelSettings.MinUnrecogDecisionFramesUpper;

            // The inherited barrier, timing, direction, auto-save, module and plate settings
            // follow as plain assignments.
            PluginBarrierControlEnabled = channelSettings.PluginBarrierControlEnabled;
            PluginBarrierManualControlEnabled = channelSettings.PluginBarrierManualControlEnabled;
            PluginBarrierAutomaticControlEnabled = channelSettings.PluginBarrierAutomaticControlEnabled;
            IsBarrierSupportAutoClose = channelSettings.IsBarrierSupportAutoClose;
            PluginBarrierAutomaticCloseTimeDely = channelSettings.PluginBarrierAutomaticCloseTimeDely;

            DynamicDurationWithoutAccess = channelSettings.DynamicDurationWithoutAccess;
            DynamicOutputTimeout = channelSettings.DynamicOutputTimeout;
            TimeSecNotRecognizeSamePlate = channelSettings.TimeSecNotRecognizeSamePlate;
            DynamicOutputFrameCount = channelSettings.DynamicOutputFrameCount;

            PluginUseDirection = channelSettings.PluginUseDirection;
            PluginMotionDirection = channelSettings.PluginMotionDirection;

            PluginUseAutoSave = channelSettings.PluginUseAutoSave;
            AutoSaveFullPath = channelSettings.AutoSaveFullPath;
            AutoSaveMaxFolderSize = channelSettings.AutoSaveMaxFolderSize;

            ModuleEnableFastMode = channelSettings.ModuleEnableFastMode;
            ModuleEnableDebugLog = channelSettings.ModuleEnableDebugLog;
            PlateExtraAngleAnalise = channelSettings.PlateExtraAngleAnalise;
            ModuleEnableAutoScale = channelSettings.ModuleEnableAutoScale;
            ModuleEnableMotionDetector = channelSettings.ModuleEnableMotionDetector;

            PlateStarMax = channelSettings.PlateStarMax;
            PlateProbabilityMin = channelSettings.PlateProbabilityMin;

            PlateMinSize = channelSettings.PlateMinSize;
            PlateMaxSize = channelSettings.PlateMaxSize;
            // A list that is present is copied into a new List, so adding or removing entries on
            // the copy leaves the source alone. A null source list leaves the target property
            // unassigned.
            if (channelSettings.FrameAnalisedZones != null)
                FrameAnalisedZones = new List<Rect>(channelSettings.FrameAnalisedZones);

            DynamicComparableSymbolsMin = channelSettings.DynamicComparableSymbolsMin;

            PlateScaleFactorWidth = channelSettings.PlateScaleFactorWidth;
            PlateScaleFactorHeight = channelSettings.PlateScaleFactorHeight;
            PlatePixSizeMax = channelSettings.PlatePixSizeMax;
            PlatePixSizeMin = channelSettings.PlatePixSizeMin;

            if (channelSettings.AutoVPRSCountries != null)
                AutoVPRSCountries = new List<AutoVPRSCountry>(channelSettings.AutoVPRSCountries);

            if (channelSettings.AvailableFeatures != null)
                AvailableFeatures = new List<int>(channelSettings.AvailableFeatures);
            
            UseConfCountrySettings = channelSettings.UseConfCountrySettings;
            // Assigned by reference, so the copy and the source share one dictionary and its
            // template lists.
            CheckedCountries = channelSettings.CheckedCountries;
            DbId = channelSettings.DbId;

            UseNnDetector = channelSettings.UseNnDetector;
            UseNnRecognizer = channelSettings.UseNnRecognizer;
        }

        /// <summary>
        /// Runs after deserialization has filled the fields. It raises a PlateProbabilityMin below
        /// 40 to 40: a stored 25 becomes 40, while 40 or 55 stays as is.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (PlateProbabilityMin < 40)
            {
                PlateProbabilityMin = 40;
            }
        }

        /// <summary>
        /// Private, so code outside the class gets instances only through GetDefaultSettings, the
        /// copy constructor or deserialization.
        /// </summary>
        private AutoMarshalChannelSettings()
        {
        }

        /// <summary>
        /// Builds defaults through the private constructor and an initializer that writes most
        /// fields directly, bypassing the setters. The minimum plate size becomes 0.09 by 0.02 and
        /// the maximum 0.18 by 0.04. Each tunable value sits inside its stored bounds: 3, 2, 30 and
        /// 14. PlateProbabilityMin is 50, above the deserialization floor of 40. Inherited settings
        /// not named here keep what the base constructor gives them.
        /// </summary>
        public static AutoMarshalChannelSettings GetDefaultSettings()
        {
            return new AutoMarshalChannelSettings
            {
                _recognitionArea = new Rect(new System.Windows.Size(1, 1)),
                MinPlateSize = new System.Windows.Size(0.09, 0.02),
                MaxPlateSize = new System.Windows.Size(0.18, 0.04),
                _isMotionDetectorEnabled = false,
                _minDecisionFrames = 3,
                _unrecognizedSymbolsMaxCount = 2,
                _supressIdenticalDecisionTimeS  = 30,
                _isSupressIdenticalDecisionOfFirstPlate = false,
                _isSupressIdenticalDecisionOfLastPlate = true,
                _isEntranceDecisionSupressed = false,
                _isExitDecisionSupressed = false,
                _isUndefinedDirectionDecisionSupressed = false,
                _minDecisionFramesLower = 1,
                _minDecisionFramesUpper = 100,
                _unrecognizedSymbolsMaxCountLower = 0,
                _unrecognizedSymbolsMaxCountUpper = 10,
                _supressIdenticalDecisionTimeSLower = 0,
                _supressIdenticalDecisionTimeSUpper = 300,
                _makeUnrecogDecisionByMotion = false,
                _minUnrecogDecisionFrames = 14,
                MinUnrecogDecisionFramesLower = 1,
                MinUnrecogDecisionFramesUpper = 100,
                _checkedCountries = DefaultPlateTemplates,
                PlateProbabilityMin = 50
            };
        }

        /// <summary>
        /// Builds a new dictionary on each read, so each default instance gets its own copy. It
        /// holds one ru entry with three template names.
        /// </summary>
        private static Dictionary<string, List<string>> DefaultPlateTemplates
        {
            get
            {
                return new Dictionary<string, List<string>> { { "ru", new List<string> { "RU_N01_a000aa00", "RU_N02_a000aa100", "RU_N03_a000aa700" } } };
            }
        }
    }
}

/*
 * Per-channel recognition settings, kept through .NET serialization and copied between
 * configurations. The protected constructor sets base defaults, GetDefaultSettings puts first-open
 * values on top of them, the copy constructor clones another instance, and OnDeserializedMethod
 * repairs fields that older stored data may lack. Members marked OptionalField can be absent from
 * stored data. Deserialization does not run a constructor, so these members arrive with type
 * defaults until OnDeserializedMethod fills them. SettingsAssigned, RequiredSettingAssigned and
 * MissedRequiredSettings hold the completeness state, and SetAssignedSettings updates all three in
 * one call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using AutoVPRSPlugin.Util;
using Markers;

namespace AutoVPRSPlugin
{
    /// <summary>
    /// Настройки канала
    /// </summary>
    [Serializable]
    [EventMarker]
    public class ChannelSettings
    {
        public bool PluginBarrierControlEnabled { set; get; }

        public bool PluginBarrierManualControlEnabled { set; get; }

        public bool PluginBarrierAutomaticControlEnabled { set; get; }

        public bool IsBarrierSupportAutoClose { set; get; }

        public int PluginBarrierAutomaticCloseTimeDely { set; get; }

        public bool PluginUseDirection { set; get; }

        public VodiMotiondir PluginMotionDirection { set; get; }

        public bool ModuleEnableMotionDetector { set; get; }

        public bool ModuleEnableAutoScale { set; get; }

        public bool ModuleEnableDebugLog { set; get; }

        /// <summary>
        /// Nullable: the base constructor sets it to null and GetDefaultSettings leaves it that
        /// way, so readers must handle the unset case.
        /// </summary>
        public bool? ModuleEnableFastMode { set; get; }

        public uint DynamicOutputFrameCount { set; get; }

        public long DynamicOutputTimeout { set; get; }

        public long DynamicDurationWithoutAccess { set; get; }

        public long DynamicComparableTimeMax { set; get; }

        public uint DynamicComparableSymbolsMin { set; get; }

        public double PlateScaleFactorWidth { set; get; }

        public double PlateScaleFactorHeight { set; get; }

        public int PlatePixSizeMax { set; get; }

        public int PlatePixSizeMin { set; get; }

        public int ShouldBelarusPlateBeTranslatedFromCyrillic { set; get; }

        public bool PlateExtraAngleAnalise { set; get; }

        public uint PlateStarMax { set; get; }

        public uint PlateProbabilityMin { set; get; }

        public double PlateMaxSize { set; get; }

        public double PlateMinSize { set; get; }

        /// <summary>
        /// Zones are WPF Rect values. The copy constructor builds a new list, but leaves this
        /// member null when the source has none.
        /// </summary>
        public List<Rect> FrameAnalisedZones { set; get; }

        [Obsolete("Not used with SDK version 2.5.8")]
        public bool PlateInverseAnalise { set; get; }

        [OptionalField] private int _imageThreshold;

        /// <summary>
        /// Backed by an optional field. Data saved without it reads 0, and OnDeserializedMethod
        /// turns 0 into 40.
        /// </summary>
        public int ImageThreshold
        {
            get { return _imageThreshold; }
            set { _imageThreshold = value; }
        }

        [Obsolete ("Ability to turn off the recognition of the numbers is removed in 3.6")]
        private bool PluginPlateAnaliseEnabled { get; set; }

        [OptionalField] private List<AutoVPRSCountry> _autoVPRSCountries;

        /// <summary>
        /// Optional field. When it is missing from stored data it reads null, and
        /// OnDeserializedMethod replaces null with an empty list, not with the constructor's
        /// one-country default.
        /// </summary>
        public List<AutoVPRSCountry> AutoVPRSCountries
        {
            set { _autoVPRSCountries = value; }
            get { return _autoVPRSCountries; }
        }

        /// <summary>
        /// Public field that the protected constructor leaves null; only the copy constructor fills
        /// it, with a new list.
        /// </summary>
        public List<int> AvailableFeatures;

        [Obsolete("Not used with SDK version 2.5.8")] private List<CheckedCountries> _userCountries;

        [Obsolete("Not used with SDK version 2.5.8")]
        public List<CheckedCountries> UsedCountries
        {
            set { _userCountries = value; }
            get { return _userCountries; }
        }

        [Obsolete("Not used with SDK version 2.5.8")]
        public List<int> AvailableCountries;

        public bool UseConfCountrySettings { set; get; }


        public double TimeSecNotRecognizeSamePlate { set; get; }

        public bool PluginUseAutoSave { get; set; }

        public string AutoSaveFullPath { get; set; }

        public int AutoSaveMaxFolderSize { get; set; }


        /// <summary>
        /// OnDeserializedMethod sets this to true on every load, whatever value was stored.
        /// </summary>
        [OptionalField] private bool settingsAssigned;

        public bool SettingsAssigned
        {
            get { return settingsAssigned; }
            set { settingsAssigned = value; }
        }


        [OptionalField] private bool requiredSettingAssigned;

        public bool RequiredSettingAssigned
        {
            get { return requiredSettingAssigned; }
            set { requiredSettingAssigned = value; }
        }

        /// <summary>
        /// The copy constructor does not copy this, so a copy starts with null here.
        /// </summary>
        [OptionalField] private string missedRequiredSettings;

        public string MissedRequiredSettings
        {
            get { return missedRequiredSettings; }
            set { missedRequiredSettings = value; }
        }
        [OptionalField]
        private bool _useDnnDetector;
        /// <summary>
        /// Используется антропогенный признак при детектировании
        /// </summary>
        public bool UseDnnDetector
        {
            get { return _useDnnDetector; }
            set { _useDnnDetector = value; }
        }

        /// <summary>
        /// Используемый метод анализа
        /// </summary>
        public PlateAnalyseMethod AnalyseMethod
        {
            get { return _analyseMethod; }
            set { _analyseMethod = value; }
        }

        /// <summary>
        /// Использовать АШ анализатор. Устарел. Оставлен для совместимости.
        /// <see cref="AnalyseMethod"/>
        /// </summary>
        public bool UseDnnAnalyser
        {
            get { return _analyseMethod == PlateAnalyseMethod.Dnn; }
            // The getter is true only for Dnn. Setting false always resets to Default, so it also
            // replaces any other method that was not Dnn; setting true selects Dnn.
            set { _analyseMethod = value ? PlateAnalyseMethod.Dnn : PlateAnalyseMethod.Default; }
        }

        /// <summary>
        /// Shared by AnalyseMethod and UseDnnAnalyser. Stored data without it reads the enum's zero
        /// value.
        /// </summary>
        [OptionalField]
        private PlateAnalyseMethod _analyseMethod;


        /// <summary>
        /// Использовать более точный анализ
        /// </summary>
        public bool UsePreciseAnalysis
        {
            get { return _usePreciseAnalysis; }
            set { _usePreciseAnalysis = value; }
        }

        [OptionalField]
        private bool _usePreciseAnalysis;

        /// <summary>
        /// Использовать дополнительный анализ по углам
        /// </summary>
        public bool UseExtraAngleAnalysis
        {
            get { return _useExtraAngleAnalysis; }
            set { _useExtraAngleAnalysis = value; }
        }

        [OptionalField]
        private bool _useExtraAngleAnalysis;

        /// <summary>
        /// Использоать дополнительный анализ по пороговым оттенкам серого
        /// </summary>
        public bool UseExtraRangesAnalysis
        {
            get { return _useExtraRangesAnalysis; }
            set { _useExtraRangesAnalysis = value; }
        }

        [OptionalField]
        private bool _useExtraRangesAnalysis;

        /// <summary>
        /// Идентификатор БД для сохранения записей потока
        /// Если идентификатор пуст то сохраняется в БД по умолчанию
        /// </summary>
        public string DbId
        {
            get { return _dbId; }
            set { _dbId = value; }
        }

        /// <summary>
        /// The constructors and OnDeserializedMethod store an empty string instead of null.
        /// DbIdValidator checks this value against letters, digits and underscore, 0 to 32
        /// characters long.
        /// </summary>
        [OptionalField]
        private string _dbId;


        /// <summary>
        /// Base defaults. GetDefaultSettings starts from these and overrides some of them;
        /// deserialization does not call this constructor.
        /// </summary>
        protected ChannelSettings()
        {
            PluginBarrierControlEnabled = false;
            PluginBarrierManualControlEnabled = true;
            PluginBarrierAutomaticControlEnabled = true;
            IsBarrierSupportAutoClose = true;
            PluginBarrierAutomaticCloseTimeDely = 30;

            DynamicDurationWithoutAccess = 2000000;
            DynamicOutputTimeout = 2000000;
            TimeSecNotRecognizeSamePlate = 0;
            DynamicOutputFrameCount = 6;

            PluginUseDirection = false;
            PluginMotionDirection = VodiMotiondir.VodiK_NORTH_MDIR;

            PluginUseAutoSave = false;
            AutoSaveMaxFolderSize = 2000;

            ModuleEnableFastMode = null;
            ModuleEnableDebugLog = true;
            ModuleEnableAutoScale = true;
            ModuleEnableMotionDetector = false;

            PlateStarMax = 1;
            PlateProbabilityMin = 35;
            PlateMinSize = 0;
            PlateMaxSize = 1;
            // Starts empty, with room reserved for 20 rectangles.
            FrameAnalisedZones = new List<Rect>(20);
            DynamicComparableSymbolsMin = 80;


            PlateScaleFactorWidth = -1;
            PlateScaleFactorHeight = -1;
            PlatePixSizeMax = -1;
            PlatePixSizeMin = -1;


            ShouldBelarusPlateBeTranslatedFromCyrillic = 0;


            //Дефолтные настройки, чтобы не было проблем на старых конфигах
            AutoVPRSCountries = new List<AutoVPRSCountry>
            {
                new AutoVPRSCountry
                {
                    DllName = "vpwi-ru.dll",
                    AutoTemplates = new List<int> {1, 2},
                    FeatureId = 4002
                }
            };
            UseConfCountrySettings = false;

            // The base constructor marks the settings as complete; GetDefaultSettings then clears
            // both flags for a first-open instance.
            SettingsAssigned = true;
            RequiredSettingAssigned = true;
            ImageThreshold = 40;

            _useDnnDetector = false;
            _analyseMethod = PlateAnalyseMethod.Default;
            _dbId = string.Empty;
        }

        /// <summary>
        /// Настроки по умлочанию для каждого плагина. Для первого открытия
        /// </summary>
        /// <returns></returns>
        public static ChannelSettings GetDefaultSettings()
        {
            // The object initializer runs after the protected constructor, so only the members
            // listed here differ from its defaults. PlateMinSize and PlateMaxSize get exactly the
            // values that MinWidthMissed and MaxWidthMissed treat as unset, so a new default
            // reports both sizes as missing until they are changed.
            return new ChannelSettings           
            {
                ModuleEnableAutoScale = false,
                ModuleEnableMotionDetector = false,
                PlateStarMax = 2,
                PlateProbabilityMin = 25,
                PlateMinSize = 0.050002,
                PlateMaxSize = 0.49999,
                ShouldBelarusPlateBeTranslatedFromCyrillic = 0,
                SettingsAssigned = false,
                RequiredSettingAssigned = false,
                _analyseMethod = PlateAnalyseMethod.Default,
                _dbId = string.Empty
            };
        }

        /// <summary>
        /// Runs after the fields are filled and patches values that older or edited data may carry.
        /// A null country list becomes empty, a PlateStarMax above 10 is capped (15 becomes 10),
        /// and an ImageThreshold of 0 becomes 40. On every load both assigned flags are forced to
        /// true and the missed list is cleared, so stored completeness state is not kept.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            if (AutoVPRSCountries == null)
            {
                AutoVPRSCountries = new List<AutoVPRSCountry>();
            }

            if (PlateStarMax > 10)
            {
                PlateStarMax = 10;
            }

            if (ImageThreshold == 0)
            {
                ImageThreshold = 40;
            }

            settingsAssigned = true;
            requiredSettingAssigned = true;
            missedRequiredSettings = string.Empty;

            if (_dbId == null)
            {
                _dbId = string.Empty;
            }
        }

        /// <summary>
        /// Updates the three completeness members in one call. SettingsWithAllowedCountries passes
        /// the current values of the last two so that only the first one changes.
        /// </summary>
        public void SetAssignedSettings(bool settingsAssigned, bool requiredSettingAssigned, string missedRequiredSettings)
        {
            SettingsAssigned = settingsAssigned;
            RequiredSettingAssigned = requiredSettingAssigned;
            MissedRequiredSettings = missedRequiredSettings;
        }

        /// <summary>
        /// Reports a minimum width as not set when it lies outside the open range (0, 1) or within
        /// 0.001 of the 0.050002 default. Example: 0.0505 differs by about 0.0005 and counts as
        /// missed, 0.06 does not, and both 0 and 1 do.
        /// </summary>
        public static bool MinWidthMissed(double w)
        {
            return (w <= 0 || w >= 1 || (Math.Abs(w - 0.050002) < 0.001));
        }

        /// <summary>
        /// Same test for the maximum width, against the 0.49999 default: 0.4995 counts as missed
        /// and 0.45 does not.
        /// </summary>
        public static bool MaxWidthMissed(double w)
        {
            return (w <= 0 || w >= 1 || (Math.Abs(w - 0.49999) < 0.001));
        }


        /// <summary>
        /// This copy constructor does not chain to the protected one, so any member it skips keeps
        /// its type default. MissedRequiredSettings, the obsolete country members and
        /// PlateInverseAnalise stay unset. FrameAnalisedZones, AutoVPRSCountries and
        /// AvailableFeatures stay null when the source's are null.
        /// </summary>
        public ChannelSettings(ChannelSettings channelSettings)
        {
            PluginBarrierControlEnabled = channelSettings.PluginBarrierControlEnabled;
            PluginBarrierManualControlEnabled = channelSettings.PluginBarrierManualControlEnabled;
            PluginBarrierAutomaticControlEnabled = channelSettings.PluginBarrierAutomaticControlEnabled;
            IsBarrierSupportAutoClose = channelSettings.IsBarrierSupportAutoClose;
            PluginBarrierAutomaticCloseTimeDely = channelSettings.PluginBarrierAutomaticCloseTimeDely;

            DynamicDurationWithoutAccess = channelSettings.DynamicDurationWithoutAccess;
            DynamicComparableTimeMax = channelSettings.DynamicComparableTimeMax;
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
            ModuleEnableAutoScale = channelSettings.ModuleEnableAutoScale;
            ModuleEnableMotionDetector = channelSettings.ModuleEnableMotionDetector;

            PlateStarMax = channelSettings.PlateStarMax;
            PlateProbabilityMin = channelSettings.PlateProbabilityMin;
            PlateMinSize = channelSettings.PlateMinSize;
            PlateMaxSize = channelSettings.PlateMaxSize;

            if (channelSettings.FrameAnalisedZones != null)
            {
                // A new list, so editing zones on the copy does not change the source. Rect is a
                // value type, so the elements are copied as well.
                FrameAnalisedZones = new List<Rect>(channelSettings.FrameAnalisedZones);
            }

            DynamicComparableSymbolsMin = channelSettings.DynamicComparableSymbolsMin;

            PlateScaleFactorWidth = channelSettings.PlateScaleFactorWidth;
            PlateScaleFactorHeight = channelSettings.PlateScaleFactorHeight;
            PlatePixSizeMax = channelSettings.PlatePixSizeMax;
            PlatePixSizeMin = channelSettings.PlatePixSizeMin;

            PlateExtraAngleAnalise = channelSettings.PlateExtraAngleAnalise;
            ImageThreshold = channelSettings.ImageThreshold;

            if (channelSettings.AutoVPRSCountries != null)
            {
                // A new list, but the AutoVPRSCountry objects inside it are shared with the
                // source, so editing a country's fields affects both instances.
                AutoVPRSCountries = new List<AutoVPRSCountry>(channelSettings.AutoVPRSCountries);
            }

            if (channelSettings.AvailableFeatures != null)
            {
                AvailableFeatures = new List<int>(channelSettings.AvailableFeatures);
            }

            UseConfCountrySettings = channelSettings.UseConfCountrySettings;

            SettingsAssigned = channelSettings.SettingsAssigned;
            RequiredSettingAssigned = channelSettings.RequiredSettingAssigned;

            UseDnnDetector = channelSettings.UseDnnDetector;
            // Copies the backing field directly, which keeps AnalyseMethod values other than Dnn
            // and Default that UseDnnAnalyser could not express.
            _analyseMethod = channelSettings._analyseMethod;
            UsePreciseAnalysis = channelSettings.UsePreciseAnalysis;
            UseExtraAngleAnalysis = channelSettings.UseExtraAngleAnalysis;
            UseExtraRangesAnalysis = channelSettings.UseExtraRangesAnalysis;
            DbId = channelSettings.DbId;
            ShouldBelarusPlateBeTranslatedFromCyrillic = channelSettings.ShouldBelarusPlateBeTranslatedFromCyrillic;
        }
    }
}

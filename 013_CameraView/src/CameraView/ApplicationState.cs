/*
 * Holds process-wide viewer state in static fields and mirrors part of it to isolated-storage
 * application settings. The static constructor loads the saved settings once, on first use of the
 * type. LoadGridType and SaveGridConfig round-trip the grid layout, SaveSettings writes the
 * viewing options back, and the sound properties read or write their keys on every access. In a
 * design tool, or when storage is unavailable, Settings stays null and every load and save does
 * nothing, so the field defaults remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Navigation;
using CameraView.Grids;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Utils;

namespace CameraView
{
    public static class ApplicationState
    {
        public enum RatioValues
        {
            Fill,
            Uniform,
            Auto
        };
        public static BrirarelManager Brirarel = null;
        public static Guid SelectedChannelId;
        /// <summary>
        /// Для открытия в один клик по номеру канала в видео
        /// </summary>
        public static int SelectedChannelNumber = -1;
        public static NavigationService NavigationService;
        /// <summary>
        /// Используется только для того, чтобы 
        /// AddingChildWindow мог узнать в каталог какой сетки 
        /// нужно добавлять сам канал.
        /// </summary>
        public static GridConfig Grid1Config = new GridConfig();
        public static IsolatedStorageSettings Settings;
        /// <summary>
        /// Stays true until a grid configuration has been loaded from storage or saved to it.
        /// </summary>
        public static bool FirstTimeLoad = true;
        public class RatioSettings
        { 
            public RatioValues Ratio;
        }
        public static RatioSettings RatioValue = new RatioSettings {Ratio = RatioValues.Auto};
        public static int FrameRate = 10;
        public static int NetworkId;
        public static bool EnableH264 = true;

        public static bool ShowDebugInfo = false;
        public static bool ShowChannelDescription = false;

        /// <summary>
        /// Exceptions are swallowed because a throwing static constructor would leave the whole
        /// type unusable for the rest of the run; the fields then keep their defaults.
        /// </summary>
        static ApplicationState()
        {
            try
            {
                if (!DesignerProperties.IsInDesignTool && IsolatedStorageSettings.ApplicationSettings != null)
                {
                    Settings = IsolatedStorageSettings.ApplicationSettings;
                    LoadSettings();
                }
            }
            catch (Exception)
            { 
            }
        }

        public static void SaveGridConfig()
        { 
            if (Settings != null)
            {
                Settings["GridConfig"] = Grid1Config;
                Settings.Save();
                FirstTimeLoad = false;
            }
        }

        /// <summary>
        /// Replaces Grid1Config with the stored copy when one exists. It then gives every grid type
        /// allowed by default a channel dictionary, so lookups by grid type find an entry even in a
        /// fresh config. Failures are logged, not thrown.
        /// </summary>
        public static void LoadGridType()
        { 
            try
            { 
                if (Settings != null)
                {
                    if (Settings.Contains("GridConfig"))
                    {
                        Grid1Config = Settings["GridConfig"] as GridConfig;
                        FirstTimeLoad = false;
                    }
                }

                foreach (var gridType in GridTypesHelper.GridTypesAllowedByDefault)
                {
                    if (!Grid1Config.GridsChannels.ContainsKey(gridType))
                        Grid1Config.GridsChannels.Add(gridType, new Dictionary<int, Guid>());
                }

            }
            catch (Exception e)
            {
                SLogger.LogException(e);

            }
        }

        /// <summary>
        /// Each key is read only if present, so a missing key leaves the field's current value.
        /// Boolean options are stored as text by SaveSettings ("True"/"False"), which bool.TryParse
        /// reads case-insensitively.
        /// </summary>
        public static void LoadSettings()
        {
            if (Settings == null) return;
            
            if (Settings.Contains("ratio"))
                RatioValue = Settings["ratio"] as RatioSettings; 
            // A stored value of another type yields null; the fallback RatioSettings has Ratio =
            // Fill, the enum's zero value, not the Auto of the field initializer.
            if (RatioValue == null) RatioValue = new RatioSettings();

            if (Settings.Contains("framerate"))
                FrameRate = (int)Settings["framerate"];

            if (Settings.Contains("networkid"))
                NetworkId = (int)Settings["networkid"];

            // A non-string value falls back to "true"; text that is not a boolean turns EnableH264
            // off.
            if (Settings.Contains("EnableH264"))
                if (!bool.TryParse(Settings["EnableH264"] as string ?? "true", out EnableH264))
                    EnableH264 = false;

            if (Settings.Contains("ShowDebugInfo"))
                if (!bool.TryParse(Settings["ShowDebugInfo"] as string ?? "true", out ShowDebugInfo))
                {
                    ShowDebugInfo = false;
                    ShowDebugInfo = true;
                }

            if (Settings.Contains("ShowChannelDescription"))
                ShowChannelDescription = ParseSettings("ShowChannelDescription", true);
        }

        /// <summary>
        /// Callers check Contains first. Returns defaultValue when the entry isn't a string or
        /// doesn't parse; for example, "yes" gives defaultValue while "False" gives false.
        /// </summary>
        private static bool ParseSettings(string attrName, bool defaultValue)
        {
            var settingsString = Settings[attrName] as string ;
            if (settingsString == null) return defaultValue;

            bool settingsValue;
            if (bool.TryParse(settingsString, out settingsValue)) return settingsValue;

            return defaultValue;
        }

        /// <summary>
        /// True only when a "sound" entry parses as true and the user group may receive sound.
        /// Because it reads Brirarel.ServerConfig, a login must have completed once the key exists.
        /// The setter stores lower-case text and saves at once.
        /// </summary>
        public static bool IsSoundOn
        {
            get
            {
                if (Settings == null) return false;
                if (!Settings.Contains("sound")) return false;

                if (! Brirarel.ServerConfig.UserGroup.CanReceiveSound.GetValueOrDefault()) return false;
                bool val;
                if (bool.TryParse(Settings["sound"] as string ?? "false", out val))
                    return val;
                return false;
            }
            set
            {
                if (Settings == null) return;
                Settings["sound"] = value.ToString().ToLower();
                Settings.Save();
            }

        }
        /// <summary>
        /// Defaults to 0.5 when nothing is stored or the text doesn't parse, and to 0.0 if isolated
        /// storage throws. The setter keeps two decimals in the current culture, so 0.756 is stored
        /// as 0.76 and parsed back with the same culture.
        /// </summary>
        public static double SoundVolume
        {
            get
            {
                try
                {
                    if (Settings == null) return 0.5;
                    if (!Settings.Contains("soundvolume")) return 0.5;
                    double val;
                    if (double.TryParse(Settings["soundvolume"] as string ?? "0", out val))
                        return val;
                    return 0.5;
                }
                catch (IsolatedStorageException e)
                {
                    SLogger.LogException(e);
                }
                return 0.0;
            }
            set
            {
                try
                {
                    if (Settings == null) return;
                    Settings["soundvolume"] = value.ToString("F2").ToLower();
                    Settings.Save();
                }
                catch (IsolatedStorageException e)
                {
                    SLogger.LogException(e);
                }

            }

        }
        /// <summary>
        /// Writes all viewing options and saves them in one call; EnableH264 is also copied to
        /// CydaTra.LibState.EnableH264, not only stored.
        /// </summary>
        public static void SaveSettings()
        { 
            if(Settings==null)
                return;
            Settings["ratio"] = RatioValue;
            Settings["framerate"] = FrameRate;
            Settings["networkid"] = NetworkId;
            Settings["EnableH264"] = EnableH264.ToString();
            Settings["ShowDebugInfo"] = ShowDebugInfo.ToString();
            Settings["ShowChannelDescription"] = ShowChannelDescription.ToString();
            CydaTra.LibState.EnableH264 = EnableH264;

            Settings.Save();
            
        }
    }
}

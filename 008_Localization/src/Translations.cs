/*
 * Turns fixed resource keys into display text: every method in these static classes takes no
 * arguments and returns LocalizationStore.GetInstance().GetString for one literal key. The classes
 * group keys by the dotted prefix of the key, and nested classes add a second segment, so a caller
 * reaches a string as Class.Nested.Method(). No type here holds a field or other state. The only
 * shared state is whatever the store instance keeps, and each method fetches that instance again.
 * No call order is needed here, beyond the store being able to hand out an instance whenever a
 * method runs.
 */
namespace Localization
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Every key in this class starts with "IpCam.", so the class name plays no part in the key
    /// text. Methods are kept in alphabetical order by name. To add a string, copy one method and
    /// change both the name and the literal key. The method name and the key are written separately
    /// and are never derived from each other. What comes back for a key the store does not hold
    /// depends on GetString, not on anything here.
    /// </summary>
    public static class SettingsKeys
    {
        /// <summary>
        /// SpecialNameAttribute only sets the special-name flag on the method in metadata. Callers
        /// still invoke it as an ordinary static method with parentheses, and the attribute has no
        /// effect on the string that comes back.
        /// </summary>
        [SpecialNameAttribute()]
        public static string AlternativeStreamEnabled()
        {
            // GetInstance is called on every access and no reference is kept in a field. Each call
            // therefore asks whichever instance the store hands out at that moment. The result is
            // not cached either, so two calls do two lookups and may return different text if the
            // store's answer changes in between.
            return LocalizationStore.GetInstance().GetString("IpCam.AlternativeStreamEnabled");
        }

        [SpecialNameAttribute()]
        public static string AppHeader()
        {
            // AppHeader and AppSettings are separate keys with a shared "IpCam.App" stem. Each is
            // fetched on its own call, so using one does not load the other.
            return LocalizationStore.GetInstance().GetString("IpCam.AppHeader");
        }

        [SpecialNameAttribute()]
        public static string AppSettings()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.AppSettings");
        }

        [SpecialNameAttribute()]
        public static string Capturers()
        {
            // The key text matches the method name after the "IpCam." prefix. That holds for every
            // method in this class, but it is a convention kept by hand, not a rule the code
            // checks.
            return LocalizationStore.GetInstance().GetString("IpCam.Capturers");
        }

        [SpecialNameAttribute()]
        public static string ChangePort()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.ChangePort");
        }

        [SpecialNameAttribute()]
        public static string ChangePush()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.ChangePush");
        }

        [SpecialNameAttribute()]
        public static string ColorAndFontSettings()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.ColorAndFontSettings");
        }

        [SpecialNameAttribute()]
        public static string Compression()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Compression");
        }

        [SpecialNameAttribute()]
        public static string ConverterIsEnabled()
        {
            // ConverterIsEnabled and Converters are neighbouring but distinct keys. Alphabetical
            // order puts the longer name first here because 'I' sorts before 's'.
            return LocalizationStore.GetInstance().GetString("IpCam.ConverterIsEnabled");
        }

        [SpecialNameAttribute()]
        public static string Converters()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Converters");
        }

        [SpecialNameAttribute()]
        public static string EnablePreview()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.EnablePreview");
        }

        [SpecialNameAttribute()]
        public static string Fps()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Fps");
        }

        [SpecialNameAttribute()]
        public static string Hide()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Hide");
        }

        [SpecialNameAttribute()]
        public static string InputDeviceHeader()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.InputDeviceHeader");
        }

        [SpecialNameAttribute()]
        public static string InputDeviceSettings()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.InputDeviceSettings");
        }

        [SpecialNameAttribute()]
        public static string InputDevicesSettings()
        {
            // InputDevicesSettings differs from InputDeviceSettings above only by the plural s, in
            // both the method name and the key. They are two separate lookups, so a caller must
            // pick the method whose key text it means.
            return LocalizationStore.GetInstance().GetString("IpCam.InputDevicesSettings");
        }

        [SpecialNameAttribute()]
        public static string IsHideMode()
        {
            // IsHideMode and Hide are unrelated lookups that happen to share a word. Each passes
            // its own literal key, and neither calls the other.
            return LocalizationStore.GetInstance().GetString("IpCam.IsHideMode");
        }

        [SpecialNameAttribute()]
        public static string MessageErrorNoCamera()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.MessageErrorNoCamera");
        }

        [SpecialNameAttribute()]
        public static string OverlayAddress()
        {
            // The methods from OverlayAddress to OverlayText all share the "IpCam.Overlay" stem
            // and sit together only because of alphabetical order. They share no code beyond the
            // same one-line lookup.
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayAddress");
        }

        [SpecialNameAttribute()]
        public static string OverlayColor()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayColor");
        }

        [SpecialNameAttribute()]
        public static string OverlayConstant()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayConstant");
        }

        [SpecialNameAttribute()]
        public static string OverlayDateTime()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayDateTime");
        }

        [SpecialNameAttribute()]
        public static string OverlayDynamic()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayDynamic");
        }

        [SpecialNameAttribute()]
        public static string OverlayFont()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayFont");
        }

        [SpecialNameAttribute()]
        public static string OverlayHeader()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayHeader");
        }

        [SpecialNameAttribute()]
        public static string OverlaySettings()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlaySettings");
        }

        [SpecialNameAttribute()]
        public static string OverlayText()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.OverlayText");
        }

        [SpecialNameAttribute()]
        public static string Port()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Port");
        }

        [SpecialNameAttribute()]
        public static string PreviewDisabled()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.PreviewDisabled");
        }

        [SpecialNameAttribute()]
        public static string PushAddress()
        {
            // The methods from PushAddress to PushSettings share the "IpCam.Push" stem. Like every
            // method here, each returns only the text stored under its key, never a value entered
            // by a user.
            return LocalizationStore.GetInstance().GetString("IpCam.PushAddress");
        }

        [SpecialNameAttribute()]
        public static string PushChannelName()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.PushChannelName");
        }

        [SpecialNameAttribute()]
        public static string PushEnabled()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.PushEnabled");
        }

        [SpecialNameAttribute()]
        public static string PushHeader()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.PushHeader");
        }

        [SpecialNameAttribute()]
        public static string PushLogin()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.PushLogin");
        }

        [SpecialNameAttribute()]
        public static string PushPassword()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.PushPassword");
        }

        [SpecialNameAttribute()]
        public static string PushSettings()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.PushSettings");
        }

        [SpecialNameAttribute()]
        public static string Rotation()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Rotation");
        }

        [SpecialNameAttribute()]
        public static string Senders()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Senders");
        }

        [SpecialNameAttribute()]
        public static string ServiceIsEnabled()
        {
            // ServiceIsEnabled and ServiceUsageIsEnabled are distinct keys, differing by the
            // "Usage" segment. Swapping one method for the other would show a different string
            // with no error raised.
            return LocalizationStore.GetInstance().GetString("IpCam.ServiceIsEnabled");
        }

        [SpecialNameAttribute()]
        public static string ServiceUsageIsEnabled()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.ServiceUsageIsEnabled");
        }

        [SpecialNameAttribute()]
        public static string SettingsChanged()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.SettingsChanged");
        }

        [SpecialNameAttribute()]
        public static string SettingsSaved()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.SettingsSaved");
        }

        [SpecialNameAttribute()]
        public static string StartedConsole()
        {
            // StartedConsole comes before Starting because "Starte" sorts before "Starti". The
            // same holds for StoppedConsole and Stopping below.
            return LocalizationStore.GetInstance().GetString("IpCam.StartedConsole");
        }

        [SpecialNameAttribute()]
        public static string Starting()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Starting");
        }

        [SpecialNameAttribute()]
        public static string StoppedConsole()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.StoppedConsole");
        }

        [SpecialNameAttribute()]
        public static string Stopping()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.Stopping");
        }

        [SpecialNameAttribute()]
        public static string UnknownArgs()
        {
            return LocalizationStore.GetInstance().GetString("IpCam.UnknownArgs");
        }

        [SpecialNameAttribute()]
        public static string Visible()
        {
            // Last entry of this class. New "IpCam." methods go in alphabetical position rather
            // than being appended after it.
            return LocalizationStore.GetInstance().GetString("IpCam.Visible");
        }
    }

    /// <summary>
    /// Holds only the nested MainWindowMessages class. Callers write
    /// LicenceInstallerResources.MainWindowMessages.Name(), while the key each method passes begins
    /// "LicenceInstaller.MainWindow.". The "Resources" and "Messages" parts of the class names
    /// never appear in a key.
    /// </summary>
    public static class LicenceInstallerResources
    {
        /// <summary>
        /// All ten keys here share the "LicenceInstaller.MainWindow." prefix. As in SettingsKeys,
        /// the part after the prefix is written to match the method name.
        /// </summary>
        public static class MainWindowMessages
        {
            [SpecialNameAttribute()]
            public static string BrowseButton()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.BrowseButton");
            }

            [SpecialNameAttribute()]
            public static string ErrorBoxTitle()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.ErrorBoxTitle");
            }

            [SpecialNameAttribute()]
            public static string FilePathLabel()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.FilePathLabel");
            }

            [SpecialNameAttribute()]
            public static string InstallButton()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.InstallButton");
            }

            [SpecialNameAttribute()]
            public static string InstallProcessError()
            {
                // InstallProcessError and InstallProcessException are separate keys that differ
                // only in their last word, so each must be requested by its own method.
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.InstallProcessError");
            }

            [SpecialNameAttribute()]
            public static string InstallProcessException()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.InstallProcessException");
            }

            [SpecialNameAttribute()]
            public static string LicenceFileNotFound()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.LicenceFileNotFound");
            }

            [SpecialNameAttribute()]
            public static string LicenceInstalled()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.LicenceInstalled");
            }

            [SpecialNameAttribute()]
            public static string OpenFileDialogFilter()
            {
                // Only the text for this key is returned here. Any format the text must follow for
                // the caller that uses it is not checked in this method.
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.OpenFileDialogFilter");
            }

            [SpecialNameAttribute()]
            public static string WindowTitle()
            {
                return LocalizationStore.GetInstance().GetString("LicenceInstaller.MainWindow.WindowTitle");
            }
        }
    }

    /// <summary>
    /// Its five nested classes map to key segments under "LogPackUtil.": ExceptionMessages to
    /// Exceptions, GraphVmMessages to GraphVm, LogViewerMessages to LogViewerWindowVm,
    /// PlotTypeNames to PlotTypes, and Window1Messages to Window1. For example,
    /// LogPackUtilResources.LogViewerMessages.LogsNotFound() asks the store for
    /// "LogPackUtil.LogViewerWindowVm.LogsNotFound".
    /// </summary>
    public static class LogPackUtilResources
    {
        /// <summary>
        /// The keys use the segment "Exceptions", not the class name. These methods only return
        /// message text; none of them builds or throws an exception.
        /// </summary>
        public static class ExceptionMessages
        {
            [SpecialNameAttribute()]
            public static string CantParsingLog()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Exceptions.CantParsingLog");
            }

            [SpecialNameAttribute()]
            public static string GuidForParsingIsEmpty()
            {
                // The returned string is the fixed text stored under this key. No argument is
                // passed, so any value a caller wants in the message has to be added after this
                // call returns.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Exceptions.GuidForParsingIsEmpty");
            }

            [SpecialNameAttribute()]
            public static string ParsingUshortToGuidError()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Exceptions.ParsingUshortToGuidError");
            }

            [SpecialNameAttribute()]
            public static string TryParseDateTimeError()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Exceptions.TryParseDateTimeError");
            }

            [SpecialNameAttribute()]
            public static string UnknownPerformanceHeaders()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Exceptions.UnknownPerformanceHeaders");
            }

            [SpecialNameAttribute()]
            public static string UnknownPlotType()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Exceptions.UnknownPlotType");
            }
        }

        /// <summary>
        /// Nine keys under "LogPackUtil.GraphVm.". They come in Default, Found and NotFound
        /// variants for Archive, ChannelsInfo and Performance, and each variant is its own key and
        /// method.
        /// </summary>
        public static class GraphVmMessages
        {
            [SpecialNameAttribute()]
            public static string ArchiveFoundHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.ArchiveFoundHeader");
            }

            [SpecialNameAttribute()]
            public static string ArchiveNotFoundHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.ArchiveNotFoundHeader");
            }

            [SpecialNameAttribute()]
            public static string ChannelsInfoFoundHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.ChannelsInfoFoundHeader");
            }

            [SpecialNameAttribute()]
            public static string ChannelsInfoNotFoundHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.ChannelsInfoNotFoundHeader");
            }

            [SpecialNameAttribute()]
            public static string DefaultArchiveHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.DefaultArchiveHeader");
            }

            [SpecialNameAttribute()]
            public static string DefaultChannelsInfoHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.DefaultChannelsInfoHeader");
            }

            [SpecialNameAttribute()]
            public static string DefaultPerformanceHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.DefaultPerformanceHeader");
            }

            [SpecialNameAttribute()]
            public static string PerformanceFoundHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.PerformanceFoundHeader");
            }

            [SpecialNameAttribute()]
            public static string PerformanceNotFoundHeader()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.GraphVm.PerformanceNotFoundHeader");
            }
        }

        /// <summary>
        /// The key segment here is "LogViewerWindowVm", which is longer than the class name
        /// suggests. Copy an existing key rather than building one from the class name.
        /// </summary>
        public static class LogViewerMessages
        {
            [SpecialNameAttribute()]
            public static string ErrorWhileFindingLogs()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.LogViewerWindowVm.ErrorWhileFindingLogs");
            }

            [SpecialNameAttribute()]
            public static string ErrorWhileParsingLogs()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.LogViewerWindowVm.ErrorWhileParsingLogs");
            }

            [SpecialNameAttribute()]
            public static string FoldersNotFound()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.LogViewerWindowVm.FoldersNotFound");
            }

            [SpecialNameAttribute()]
            public static string LogsNotFound()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.LogViewerWindowVm.LogsNotFound");
            }

            [SpecialNameAttribute()]
            public static string ParsingCanceled()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.LogViewerWindowVm.ParsingCanceled");
            }

            [SpecialNameAttribute()]
            public static string ParsingLogs()
            {
                // The key ends in "Parsinglogs" with a lower-case l, while the method is named
                // ParsingLogs. The literal passed is exactly the text shown, and it is not derived
                // from the method name.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.LogViewerWindowVm.Parsinglogs");
            }

            [SpecialNameAttribute()]
            public static string UnknownError()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.LogViewerWindowVm.UnknownError");
            }
        }

        /// <summary>
        /// Nineteen keys under "LogPackUtil.PlotTypes.", kept in alphabetical order by method name.
        /// The Alt, SecondAlt and ThirdAlt variants each come in a NoFr and a ReceiveFr form,
        /// giving six separate lookups.
        /// </summary>
        public static class PlotTypeNames
        {
            [SpecialNameAttribute()]
            public static string AltNoFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.AltNoFr");
            }

            [SpecialNameAttribute()]
            public static string AltReceiveFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.AltReceiveFr");
            }

            [SpecialNameAttribute()]
            public static string AnalyzedBinary()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.AnalyzedBinary");
            }

            [SpecialNameAttribute()]
            public static string EnqueuedBinary()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.EnqueuedBinary");
            }

            [SpecialNameAttribute()]
            public static string GcMemoryUsed()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.GcMemoryUsed");
            }

            [SpecialNameAttribute()]
            public static string MainNoFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.MainNoFr");
            }

            [SpecialNameAttribute()]
            public static string MainReceiveFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.MainReceiveFr");
            }

            [SpecialNameAttribute()]
            public static string MotionDetector()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.MotionDetector");
            }

            [SpecialNameAttribute()]
            public static string PrivateMemoryUsed()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.PrivateMemoryUsed");
            }

            [SpecialNameAttribute()]
            public static string PrivateProcUsed()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.PrivateProcUsed");
            }

            [SpecialNameAttribute()]
            public static string Saved()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.Saved");
            }

            [SpecialNameAttribute()]
            public static string SecondAltNoFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.SecondAltNoFr");
            }

            [SpecialNameAttribute()]
            public static string SecondAltReceiveFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.SecondAltReceiveFr");
            }

            [SpecialNameAttribute()]
            public static string ShrinkedBinary()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.ShrinkedBinary");
            }

            [SpecialNameAttribute()]
            public static string ThirdAltNoFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.ThirdAltNoFr");
            }

            [SpecialNameAttribute()]
            public static string ThirdAltReceiveFr()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.ThirdAltReceiveFr");
            }

            [SpecialNameAttribute()]
            public static string ThreadsCount()
            {
                // ThreadsCount sorts after ThirdAltReceiveFr because "Thi" comes before "Thr", and
                // TotalProcUsed follows it.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.ThreadsCount");
            }

            [SpecialNameAttribute()]
            public static string TotalProcUsed()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.TotalProcUsed");
            }

            [SpecialNameAttribute()]
            public static string WrittenBinary()
            {
                // Final plot type entry. As elsewhere, the method returns only display text and
                // takes part in no plotting itself.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.PlotTypes.WrittenBinary");
            }
        }

        /// <summary>
        /// Keys under "LogPackUtil.Window1.". Two of them, Analyzelogs and Logpacking, are written
        /// with a lower-case second word that does not match their method names.
        /// </summary>
        public static class Window1Messages
        {
            [SpecialNameAttribute()]
            public static string AnalyzeLogs()
            {
                // The key passed is "Analyzelogs", not "AnalyzeLogs". A change of case here
                // changes which key the store is asked for.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.Analyzelogs");
            }

            [SpecialNameAttribute()]
            public static string ChoosePathNotifyBox()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.ChoosePathNotifyBox");
            }

            [SpecialNameAttribute()]
            public static string LogPacking()
            {
                // The key passed is "Logpacking", with a lower-case p, while the method name is
                // LogPacking.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.Logpacking");
            }

            [SpecialNameAttribute()]
            public static string NeedRestart()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.NeedRestart");
            }

            [SpecialNameAttribute()]
            public static string Restart()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.Restart");
            }

            [SpecialNameAttribute()]
            public static string SaveConfiguration()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.SaveConfiguration");
            }

            [SpecialNameAttribute()]
            public static string SaveFailedResultNotifyBox()
            {
                // SaveFailedResultNotifyBox and SaveSuccessResultNotifyBox are separate keys. A
                // caller chooses between them by calling one method or the other, since nothing
                // here picks one based on a result.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.SaveFailedResultNotifyBox");
            }

            [SpecialNameAttribute()]
            public static string SaveFileDialogFilter()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.SaveFileDialogFilter");
            }

            [SpecialNameAttribute()]
            public static string SaveFileDialogTitle()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.SaveFileDialogTitle");
            }

            [SpecialNameAttribute()]
            public static string SaveSuccessResultNotifyBox()
            {
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.SaveSuccessResultNotifyBox");
            }

            [SpecialNameAttribute()]
            public static string SaveSystemInfo()
            {
                // Last method in the file. Like every other, it fetches the store instance and
                // does one keyed lookup per call, with no caching or fallback text of its own.
                return LocalizationStore.GetInstance().GetString("LogPackUtil.Window1.SaveSystemInfo");
            }
        }
    }
}

namespace Localization
{
    static public partial class GuiStrings
    {
        public static partial class ArchiveSearchManyWindowStrings
        {
            public static string Search1Hour()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search1Hour");
            }

            public static string Search1HourHint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search1HourHint");
            }

            public static string Search2Hours()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search2Hours");
            }

            public static string Search2HoursHint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search2HoursHint");
            }

            public static string Search30Min()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search30Min");
            }

            public static string Search30MinHint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search30MinHint");
            }

            public static string Search4Hours()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search4Hours");
            }

            public static string Search4HoursHint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Search4HoursHint");
            }

            public static string SearchCanceled()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.SearchCanceled");
            }

            public static string SearchCompleted()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.SearchCompleted");
            }

            public static string SearchConfig()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.SearchConfig");
            }

            public static string Searching()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Searching");
            }

            public static string SetFilteringAsPattern()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.SetFilteringAsPattern");
            }

            public static string ShowOnPlan()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.ShowOnPlan");
            }

            public static string SomeNonFaceChannelsSelected()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.SomeNonFaceChannelsSelected");
            }

            public static string TimeHeader()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.TimeHeader");
            }

            public static string Timestamp()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveSearchManyWindow.Timestamp");
            }
        }

        public static class ArchiveViewerStrings
        {
            public static string AddArchiveMarkItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.AddArchiveMarkItem");
            }

            public static string Archive()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.Archive");
            }

            public static string Description()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.Description");
            }

            public static string DialogFilterBMP()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.DialogFilterBMP");
            }

            public static string DialogFilterJpeg()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.DialogFilterJpeg");
            }

            public static string DialogFilterPNG()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.DialogFilterPNG");
            }

            public static string Fragments()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.Fragments");
            }

            public static string PlayWithoutSkipFrames()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.PlayWithoutSkipFrames");
            }

            public static string Seconds()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.Seconds");
            }

            public static string ViewMarksInArchiveItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.ViewMarksInArchiveItem");
            }

            public static string ZoomItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ArchiveViewer.ZoomItem");
            }
        }

        public static class AuthenticateWndStrings
        {
            public static string ClearHistoryItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AuthenticateWnd.ClearHistoryItem");
            }

            public static string OKButton()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AuthenticateWnd.OKButton");
            }

            public static string RememberPassword()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AuthenticateWnd.RememberPassword");
            }

            public static string SecureServerConnectionHelp()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AuthenticateWnd.SecureServerConnectionHelp");
            }

            public static string UseActiveDirectoryCredentials()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AuthenticateWnd.UseActiveDirectoryCredentials");
            }

            public static string UseBrirarelCredentials()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AuthenticateWnd.UseBrirarelCredentials");
            }
        }

        public static class AuthGStrings
        {
            public static string OkBtnText()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AuthG.OkBtnText");
            }
        }

        public static class AutoUpdateStrings
        {
            public static string AutoUpdateErrorTryLoadCurVer()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.AutoUpdateErrorTryLoadCurVer");
            }

            public static string AutoUpdateWarning()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.AutoUpdateWarning");
            }

            public static string CheckingForUpdates()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.CheckingForUpdates");
            }

            public static string ClientIncorrectProtocolVersion()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.ClientIncorrectProtocolVersion");
            }

            public static string ConfIncorrectProtocolVersion()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.ConfIncorrectProtocolVersion");
            }

            public static string ConfIncorrectProtocolVersionUpdateServer()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.ConfIncorrectProtocolVersionUpdateServer");
            }

            public static string DifferentTypesWarning()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.DifferentTypesWarning");
            }

            public static string DifferentTypesWarningConf()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.DifferentTypesWarningConf");
            }

            public static string DifferentVersionsWarning()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.DifferentVersionsWarning");
            }

            public static string DownloadingUpdates()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.DownloadingUpdates");
            }

            public static string NeedAdminPriveleges()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.NeedAdminPriveleges");
            }

            public static string NeedToUpdatePackages()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.NeedToUpdatePackages");
            }

            public static string ProgramInfo()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.ProgramInfo");
            }

            public static string ServerDisconnected()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AutoUpdate.ServerDisconnected");
            }
        }
        public static class AviConverterStrings
        {
            public static string AviSettings()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.AviSettings");
            }

            public static string ChannelsTree()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ChannelsTree");
            }

            public static string ChooseFileDialogCaption()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ChooseFileDialogCaption");
            }

            public static string ChooseFileDialogCaptionRawFormat()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ChooseFileDialogCaptionRawFormat");
            }

            public static string ChooseFileDialogFilter()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ChooseFileDialogFilter");
            }

            public static string ChooseFileDialogFilterRawFormat()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ChooseFileDialogFilterRawFormat");
            }

            public static string ConvertationProcessError()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ConvertationProcessError");
            }

            public static string CopyPlayerInstaller()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.CopyPlayerInstaller");
            }

            public static string EnableSound()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.EnableSound");
            }

            public static string ExportToAvi()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ExportToAvi");
            }

            public static string ExportTypeAvi()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ExportTypeAvi");
            }

            public static string ExportTypeAviHint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ExportTypeAviHint");
            }

            public static string ExportTypeChose()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ExportTypeChose");
            }

            public static string ExportTypeRaw()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ExportTypeRaw");
            }

            public static string ExportTypeRawHint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ExportTypeRawHint");
            }

            public static string FileCreateError()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.FileCreateError");
            }

            public static string FileExistReplaceItQuestion()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.FileExistReplaceItQuestion");
            }

            public static string FileLockedError()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.FileLockedError");
            }

            public static string HideInteractiveViewItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.HideInteractiveViewItem");
            }

            public static string Hours()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.Hours");
            }

            public static string IncorrectDirError()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.IncorrectDirError");
            }

            public static string IncorrectPathError()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.IncorrectPathError");
            }

            public static string MinimizeButton()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.MinimizeButton");
            }

            public static string Minutes()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.Minutes");
            }

            public static string NotEnoughSpaceStatus()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.NotEnoughSpaceStatus");
            }

            public static string NotEnoughSpaceText()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.NotEnoughSpaceText");
            }

            public static string ProgressBarHint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ProgressBarHint");
            }

            public static string ProgressText()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.ProgressText");
            }

            public static string Seconds()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.Seconds");
            }

            public static string SetEndTimeItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.SetEndTimeItem");
            }

            public static string SetStartTimeItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.SetStartTimeItem");
            }

            public static string SettigsOkBtn()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.SettigsOkBtn");
            }

            public static string SetupButton()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.SetupButton");
            }

            public static string SoundBitrateMeasure()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.SoundBitrateMeasure");
            }

            public static string StartConvertItem()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.StartConvertItem");
            }

            public static string SuccessConvertation()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.SuccessConvertation");
            }

            public static string SuccessConvertationAndAskOpen()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.SuccessConvertationAndAskOpen");
            }

            public static string TimeStampsDisabledAtLeastOneVide()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.TimeStampsDisabledAtLeastOneVide");
            }

            public static string VideoAndAudioSettings()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.VideoAndAudioSettings");
            }

            public static string WindowTitle()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.AviConverter.WindowTitle");
            }
        }

        public static class BackgroundRemoverStrings
        {
            public static string Hint()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.BackgroundRemover.Hint");
            }
        }

        public static class ChannelCheckTreeStrings
        {
            public static string AdditionalFilters()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.AdditionalFilters");
            }

            public static string AllChannelsAndObjects()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.AllChannelsAndObjects");
            }

            public static string Auto()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.Auto");
            }

            public static string ClearFilters()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.ClearFilters");
            }

            public static string Face()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.Face");
            }

            public static string FaceDetectionModule()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.FaceDetectionModule");
            }

            public static string FilterChannels()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.FilterChannels");
            }

            public static string InteractiveSearch()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.interactiveSearch");
            }

            public static string InteractiveSearchModule()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.InteractiveSearchModule");
            }

            public static string NameOrIpAddress()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.NameOrIpAddress");
            }

            public static string OnvifReady()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.OnvifReady");
            }

            public static string PtzChannel()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.PtzChannel");
            }

            public static string PTZModule()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.PTZModule");
            }

            public static string SearchBoxDefaultText()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.SearchBoxDefaultText");
            }

            public static string SearchOnName()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.SearchOnName");
            }

            public static string SearchOnNameAndIp()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.SearchOnNameAndIp");
            }

            public static string SoundChannel()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.SoundChannel");
            }

            public static string SoundModule()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.SoundModule");
            }

            public static string TransmitSound()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelCheckTree.TransmitSound");
            }
        }

        public static class ChannelsSelectionWindowStrings
        {
            public static string AndSelectGrid()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelsSelectionWindow.AndSelectGrid");
            }

            public static string ChannelsNotPicked()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelsSelectionWindow.ChannelsNotPicked");
            }

            public static string OpenChannels()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelsSelectionWindow.OpenChannels");
            }

            public static string PreviewChannels()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ChannelsSelectionWindow.PreviewChannels");
            }

        }

        public static partial class ClientViewKeys
        {
            public static string CamerasCount()
            {
                return Localization.LocalizationStore.GetInstance().GetString
                ("GUI.ClientViews.CamerasCount");
            }
        }
    }
}

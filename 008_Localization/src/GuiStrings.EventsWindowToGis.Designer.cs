namespace Localization
{
    public static partial class GuiStrings
    {
        public static partial class EasyCrossCameraTrackingKeys
        {
            public static string NoData() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.NoData" );
            public static string NoMoreMatches() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.NoMoreMatches" );
            public static string ReceiveObjectProcess() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.ReceiveObjProcess" );
            public static string RequestAddData() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.RequestAddData" );
            public static string SelectCamera() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.SelectCamera" );
            public static string SelectCameraDesc() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.SelectCameraDesc" );
            public static string SelectObject() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.SelectObj" );
            public static string ShowChecked() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.ShowChecked" );
            public static string ShowResult() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.ShowResult" );
            public static string TrackingPerson() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.TrackingPerson" );
            public static string TrackPerson() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.TrackPerson" );
            public static string TrackSelectedPerson() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.TrackSelectedPerson" );
            public static string ZoomObject() => LocalizationStore.Instance().GetString( "GUI.EasyCrossCameraTracking.ZoomObj" );
        }

        public static class EventsWindowStrings
        {
            public static string AlarmType() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.AlarmType" );
            public static string BeginSearch() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.BeginSearch" );
            public static string Channel() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Channel" );
            public static string ChannelsSearch() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ChannelsSearch" );
            public static string ChannelsTreeHeader() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ChannelsTreeHeader" );
            public static string Description() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Desc" );
            public static string ErrorChannels() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ErrorChannels" );
            public static string ErrorEvents() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ErrorEvents" );
            public static string ErrorInfoTypes() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ErrorInfoTypes" );
            public static string ErrorInitiators() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ErrorInitiators" );
            public static string ErrorSearch() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ErrorSearch" );
            public static string ErrorType() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ErrorType" );
            public static string Event() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Event" );
            public static string EventDescription() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.EventDescription" );
            public static string EventInit() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.EventInit" );
            public static string EventsSearch() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.EventsSearch" );
            public static string EventsTreeHeader() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.EventsTreeHeader" );
            public static string EventType() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.EventType" );
            public static string EventTypeTreeHeader() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.EventTypeTreeHeader" );
            public static string EventWithoutArchive() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.EventWithoutArchive" );
            public static string ExcludeChannel() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ExcludeChannel" );
            public static string ExcludeFilter() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.ExcludeFilter" );
            public static string FilterChannel() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.FilterChannel" );
            public static string FilterEvent() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.FilterEvent" );
            public static string Header() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Header" );
            public static string InfoType() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.InfoType" );
            public static string InitiatorTreeHeader() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.InitiatorTreeHeader" );
            public static string Interval() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Interval" );
            public static string LastEvents() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.LastEvents" );
            public static string Loading() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Loading" );
            public static string MoreEvents() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.MoreEvents" );
            public static string NoArchiveImage() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.NoArchiveImage" );
            public static string NoCameraEvents() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.NoCameraEvents" );
            public static string NoCameraImage() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.NoCameraImage" );
            public static string NoSelect() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.NoSelect" );
            public static string SelectAll() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.SelectAll" );
            public static string SortAncestors() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.SortAncs" );
            public static string Time() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Time" );
            public static string TimeHours() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.TimeHours" );
            public static string TimeMinutes() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.TimeMins" );
            public static string UnselectAll() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.UnselectAll" );
            public static class EventsExportStrings
            {
                public static string ExportCameraTime() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.CameraTime" );
                public static string ExportCategory() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.Category" );
                public static string ExportChannel() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.Channel" );
                public static string ExportEvent() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.Event" );
                public static string ExportButton() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.ExportButton" );
                public static string ExportFailed() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.ExportFailed" );
                public static string ExportFinished() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.ExportFinished" );
                public static string ExportToOneFile() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.ExportToOneFile" );
                public static string FileSaveName() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.FileSaveName" );
                public static string HeaderWindow() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.HeaderWindow" );
                public static string ExportInit() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.Init" );
                public static string OpenFile() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.OpenFile" );
                public static string SaveDialogTitle() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.SaveDialogTitle" );
                public static string StartExport() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.StartExport" );
                public static string StopExport() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.StopExport" );
                public static string ExportTime() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.Time" );
                public static string Tooltip() => LocalizationStore.Instance().GetString( "GUI.EventsWindow.Export.Tooltip" );
            }
        }

        public static class ExpertActivityGraphStrings
        {
            public static string CenterItem() => LocalizationStore.Instance().GetString( "GUI.ExpertActivityGraph.CenterItem" );
            public static string GoToItem() => LocalizationStore.Instance().GetString( "GUI.ExpertActivityGraph.GoToItem" );
            public static string UpdateItem() => LocalizationStore.Instance().GetString( "GUI.ExpertActivityGraph.UpdateItem" );
            public static string ZoomInItem() => LocalizationStore.Instance().GetString( "GUI.ExpertActivityGraph.ZoomInItem" );
            public static string ZoomOutItem() => LocalizationStore.Instance().GetString( "GUI.ExpertActivityGraph.ZoomOutItem" );
        }

        public static class ExpertGridStrings
        {
            public static string Archive() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.Archive" );
            public static string ArchiveProviderSelect() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.ArchiveProviderSelect" );
            public static string DvrArchiveProvider() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.DvrArchiveProvider" );
            public static string ExportAviItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.ExportAviItem" );
            public static string FindEventsItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.FindEventsItem" );
            public static string FindInCurrentChannelItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.FindInCurrentChannelItem" );
            public static string FindInSeveralChannelsItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.FindInSeveralChannelsItem" );
            public static string HideItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.HideItem" );
            public static string McArchiveProvider() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.McArchiveProvider" );
            public static string NoOneChannelWarning() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.NoOneChannelWarning" );
            public static string PrintFrameItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.PrintFrameItem" );
            public static string SaveFrameItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.SaveFrameItem" );
            public static string SavingFrame() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.SavingFrame" );
            public static string Search() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.Search" );
            public static string SearchIsUnavailable() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.SearchIsUnavailable" );
            public static string SearchResultIsEmpty() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.SearchResultIsEmpty" );
            public static string SendToSearchItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.SendToSearchItem" );
            public static string ViewMarksItem() => LocalizationStore.Instance().GetString( "GUI.ExpertGrid.ViewMarksItem" );
        }

        public static class FoldersSelectorStrings
        {
            public static string FolderDialogDescription() => LocalizationStore.Instance().GetString( "GUI.FoldersSelector.FolderDialogDescription" );
        }

        public static class FragmentContainerStrings
        {
            public static string DaysLabel() => LocalizationStore.Instance().GetString( "GUI.FragmentContainer.DaysLabel" );
            public static string FragmentHint() => LocalizationStore.Instance().GetString( "GUI.FragmentContainer.FragmentHint" );
            public static string HoursLabel() => LocalizationStore.Instance().GetString( "GUI.FragmentContainer.HoursLabel" );
            public static string MinutesLabel() => LocalizationStore.Instance().GetString( "GUI.FragmentContainer.MinutesLabel" );
            public static string SecondsLabel() => LocalizationStore.Instance().GetString( "GUI.FragmentContainer.SecondsLabel" );
        }

        public static class FragmentsModeStrings
        {
            public static string ExitMenuItem() => LocalizationStore.Instance().GetString( "GUI.FragmentsMode.FragmentsModeExitMenuItem" );
            public static string Title() => LocalizationStore.Instance().GetString( "GUI.FragmentsMode.FragmentsModeTitle" );
        }

        public static class FragmentsPanelStrings
        {
            public static string HidePanel() => LocalizationStore.Instance().GetString( "GUI.FragmentsPanel.HidePanel" );
            public static string MaxDate() => LocalizationStore.Instance().GetString( "GUI.FragmentsPanel.MaxDate" );
            public static string MaxTime() => LocalizationStore.Instance().GetString( "GUI.FragmentsPanel.MaxTime" );
            public static string MinDate() => LocalizationStore.Instance().GetString( "GUI.FragmentsPanel.MinDate" );
            public static string MinTime() => LocalizationStore.Instance().GetString( "GUI.FragmentsPanel.MinTime" );
            public static string ShowPanel() => LocalizationStore.Instance().GetString( "GUI.FragmentsPanel.ShowPanel" );
        }

        public static partial class GisStrings
        {
            public static string GisFeatureHeader() => LocalizationStore.Instance().GetString( "GUI.GIS.GisFeatureHeader" );
            public static string OpenCameraOnGis() => LocalizationStore.Instance().GetString( "GUI.GIS.OpenCameraOnGis" );

            public static class GisChannelsSelectorStrings
            {
                public static string AddIoItem() => LocalizationStore.Instance().GetString( "GUI.GIS.ChannelsSelector.AddIoItem" );
                public static string EditIoItem() => LocalizationStore.Instance().GetString( "GUI.GIS.ChannelsSelector.EditIoItem" );
                public static string FocusOnMap() => LocalizationStore.Instance().GetString( "GUI.GIS.ChannelsSelector.FocusOnMap" );
            }

            public static partial class GisMainViewStrings
            {
                public static string CameraExistsWarning() => LocalizationStore.Instance().GetString( "GUI.GIS.MainView.CameraExistsWarning" );
                public static string DeviceIsNotOnMapWarning() => LocalizationStore.Instance().GetString( "GUI.GIS.MainView.DeviceIsNotOnMapWarning" );
            }
        }
    }
}

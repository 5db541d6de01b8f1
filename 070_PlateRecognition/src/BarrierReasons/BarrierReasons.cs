using Localization;

// The plate plug-in's texts, read from 008's language files (keys AutoVPRSPlugin.Texts.*).
namespace BarrierReasons
{
    public static class Captions
    {
        public static class ColumnCaptions
        {
            public static string CarColor() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.CarColor");
            public static string Channels() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.Channels");
            public static string Direction() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.Direction");
            public static string Groups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.Groups");
            public static string PlateNumber() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.PlateNumber");
            public static string PlateText() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.PlateText");
            public static string PlateTextFormat() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.PlateTextFormat");
            public static string Time() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ColumnCaptions.Time");
        }
        public static class DirectionCaptions
        {
            public static string In() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.DirectionCaptions.In");
            public static string Out() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.DirectionCaptions.Out");
            public static string Unknown() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.DirectionCaptions.Unknown");
        }
        public static class EventMessages
        {
            public static string ParkingCapacityExceededT() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.EventMessages.ParkingCapacityExceededT");
            public static string ParkingZoneCountChangedEventDescription => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.EventMessages.ParkingZoneCountChangedEventDescription");
            public static string ParkingZoneCountChangedEventDescriptionPeriodically => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.EventMessages.ParkingZoneCountChangedEventDescriptionPeriodically");
            public static string ParkingZoneCountNewCount => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.EventMessages.ParkingZoneCountNewCount");
            public static string ParkingZoneCountOldCount => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.EventMessages.ParkingZoneCountOldCount");
            public static string ParkingZone_Capacity_Reached() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.EventMessages.ParkingZone_Capacity_Reached");
            public static string ParkingZone_Place_Available() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.EventMessages.ParkingZone_Place_Available");
        }
        public static class ExtendedCaptions
        {
            public static string FirstName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ExtendedCaptions.FirstName");
            public static string LastName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ExtendedCaptions.LastName");
            public static string Patronymic() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ExtendedCaptions.Patronymic");
            public static string PlateUnrecognized => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ExtendedCaptions.PlateUnrecognized");
            public static string Unknown() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.ExtendedCaptions.Unknown");
        }
        public static class GroupCaptions
        {
            public static string CarBrand() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.GroupCaptions.CarBrand");
        }
        public static class LocalizedCaptions
        {
            public static string AdditionalInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.AdditionalInfo");
            public static string Channel() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.Channel");
            public static string DetailedSheet() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.DetailedSheet");
            public static string Entry() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.Entry");
            public static string EntryDateHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.EntryDateHeader");
            public static string EntryTimeHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.EntryTimeHeader");
            public static string Exit() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.Exit");
            public static string ExitDateHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.ExitDateHeader");
            public static string ExitTimeHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.ExitTimeHeader");
            public static string GeneralSheet() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.GeneralSheet");
            public static string InCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.InCount");
            public static string MaxAllowedTimeHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.MaxAllowedTimeHeader");
            public static string OutCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.OutCount");
            public static string Overstay => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.Overstay");
            public static string PlateTextHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.PlateTextHeader");
            public static string Total => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.LocalizedCaptions.Total");
        }
        public static class SheetNames
        {
            public static string SingleFileSheet() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.SheetNames.SingleFileSheet");
        }
        public static class Texts
        {
            public static string CloseButtonClick() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.Texts.CloseButtonClick");
            public static string OpenButtonClick() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Captions.Texts.OpenButtonClick");
        }
    }
    public static class ColumnCatalog
    {
        public static class ColumnGroups
        {
            public static string ParkingZoneHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ColumnCatalog.ColumnGroups.ParkingZoneHeader");
            public static string Zone() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ColumnCatalog.ColumnGroups.Zone");
        }
        public static class CommonMessages
        {
            public static string PlateEventComment => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ColumnCatalog.CommonMessages.PlateEventComment");
        }
    }
    public static class ExportLabels
    {
        public static string CarGroups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ExportLabels.CarGroups");
        public static class MissingValues
        {
            public static string Plug_None => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ExportLabels.MissingValues.Plug_None");
        }
        public static string ParkingGroupsHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ExportLabels.ParkingGroupsHeader");
        public static string WorksheetName => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ExportLabels.WorksheetName");
    }
    public static class HeaderCatalog
    {
        public static class EventHeaders
        {
            public static string EventTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.HeaderCatalog.EventHeaders.EventTime");
        }
        public static class HeaderGroups
        {
            public static class HeaderItems
            {
                public static string ParkingDurationHeader => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.HeaderCatalog.HeaderGroups.HeaderItems.ParkingDurationHeader");
            }
        }
    }
    public static class LocalizedStrings
    {
        public static string GetParkingZoneName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.LocalizedStrings.GetParkingZoneName");
    }
    public static class Resources
    {
        public static class EventMessages
        {
            public static string BarrierIsClosed() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Resources.EventMessages.BarrierIsClosed");
            public static string BarrierIsClosedAuto() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Resources.EventMessages.BarrierIsClosedAuto");
            public static string BarrierIsOpen() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Resources.EventMessages.BarrierIsOpen");
            public static string BarrierIsOpenAuto() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Resources.EventMessages.BarrierIsOpenAuto");
            public static string EventIs() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.Resources.EventMessages.EventIs");
        }
    }
    public static class ReportCaptions
    {
        public static class IntervalCaptions
        {
            public static string PeriodEnd() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ReportCaptions.IntervalCaptions.PeriodEnd");
            public static string PeriodStart() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Texts.ReportCaptions.IntervalCaptions.PeriodStart");
        }
    }
}

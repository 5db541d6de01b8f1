/*
 * Holds heat map settings and the archive query they drive. HeatMapConfig keeps each option behind
 * a getter/setter method pair. CreateFromChannel fills a default configuration whose QueryCriteria
 * spans the whole day with no weekday filter, and the copy constructor clones a configuration.
 * QueryCriteria carries the channel, time span, hour window and weekday filter, and
 * BuildQueryOptions turns these into column comparisons for the archive query.
 * SettingsDeserializer reads stored settings through a binder that maps type names to
 * HeatMapGeneralSettings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using HeatMapCaching;
using HeatMaps.Common;
using CommonTools;
using PluginContracts;
using Gardalor.Archiving;
using PluginTools;

namespace HeatMapCaching
{
    /// <summary>
    /// The setters store values without checks, so null lists, a zero gamma or radius and an empty
    /// size are kept as given.
    /// </summary>
    public class HeatMapConfig : SettingsBase
    {
        bool showLabels;
        public bool ShowLabels()
        {
            return showLabels;
        }
        public void ShowLabels(bool value)
        {
            showLabels = value;
        }




        bool showGrid;
        public bool ShowGrid()
        {
            return showGrid;
        }
        public void ShowGrid(bool value)
        {
            showGrid = value;
        }




        bool showScale;
        public bool ShowScale()
        {
            return showScale;
        }
        public void ShowScale(bool value)
        {
            showScale = value;
        }




        bool showTitle;
        public bool ShowTitle()
        {
            return showTitle;
        }
        public void ShowTitle(bool value)
        {
            showTitle = value;
        }




        ImageColorScheme colorScheme;
        public ImageColorScheme ColorScheme()
        {
            return colorScheme;
        }
        public void ColorScheme(ImageColorScheme value)
        {
            colorScheme = value;
        }




        OpacityTypes opacity;
        public OpacityTypes Opacity()
        {
            return opacity;
        }
        public void Opacity(OpacityTypes value)
        {
            opacity = value;
        }




        Scale scale;
        public Scale Scale()
        {
            return scale;
        }
        public void Scale(Scale value)
        {
            scale = value;
        }




        double gamma;
        public double Gamma()
        {
            return gamma;
        }
        public void Gamma(double value)
        {
            gamma = value;
        }




        double radius;
        public double Radius()
        {
            return radius;
        }
        public void Radius(double value)
        {
            radius = value;
        }




        List<Guid> channelIds;
        public List<Guid> ChannelIds()
        {
            return channelIds;
        }
        public void ChannelIds(List<Guid> value)
        {
            channelIds = value;
        }




        QueryCriteria criteria;
        public QueryCriteria Criteria()
        {
            return criteria;
        }
        public void Criteria(QueryCriteria value)
        {
            criteria = value;
        }




        Size imageSize;
        public Size ImageSize()
        {
            return imageSize;
        }
        public void ImageSize(Size value)
        {
            imageSize = value;
        }




        ColorSchemeHeatMapRenderer appearance;
        public ColorSchemeHeatMapRenderer Appearance()
        {
            return appearance;
        }
        public void Appearance(ColorSchemeHeatMapRenderer value)
        {
            appearance = value;
        }




        Gardalor.Common.IArchiveService channel;
        public Gardalor.Common.IArchiveService Channel()
        {
            return channel;
        }
        public void Channel(Gardalor.Common.IArchiveService value)
        {
            channel = value;
        }




        Gardalor.Common.ISystemConfiguration device;
        public Gardalor.Common.ISystemConfiguration Device()
        {
            return device;
        }
        public void Device(Gardalor.Common.ISystemConfiguration value)
        {
            device = value;
        }




        NormMode normalizationMode;
        public NormMode NormalizationMode()
        {
            return normalizationMode;
        }
        public void NormalizationMode(NormMode value)
        {
            normalizationMode = value;
        }








        /// <summary>
        /// Value settings are copied, while ChannelIds and Criteria are cloned so that list edits
        /// on the copy stay apart from the source. Appearance, Channel and Device stay shared by
        /// reference. The source must have non-null Criteria, because the QueryCriteria copy
        /// constructor reads its fields.
        /// </summary>
        public HeatMapConfig(HeatMapConfig other)
        {
            ShowLabels(other.ShowLabels());
            ShowGrid(other.ShowGrid());
            ShowScale(other.ShowScale());
            ShowTitle(other.ShowTitle());
            ColorScheme(other.ColorScheme());
            Opacity(other.Opacity());
            Scale(other.Scale());
            Gamma(other.Gamma());
            Radius(other.Radius());
            // A null ChannelIds in the source leaves the copy's list null rather than empty.
            if (other.ChannelIds() != null)
            {
                ChannelIds(new List<Guid>(other.ChannelIds()));
            }
            ImageSize(new Size(other.ImageSize().Width, other.ImageSize().Height));
            Criteria(new QueryCriteria(other.Criteria()));
            Appearance(other.Appearance());
            Channel(other.Channel());
            Device(other.Device());
            NormalizationMode(other.NormalizationMode());
        }








        public HeatMapConfig()
        {
        }

        /// <summary>
        /// Settings not set here keep their field defaults: ShowScale and ShowTitle are false,
        /// Gamma and Radius are 0, and Scale holds its default enum value.
        /// </summary>
        public static HeatMapConfig CreateFromChannel(Gardalor.Common.IArchiveService channel,
            Gardalor.Common.ISystemConfiguration device, List<Guid> channelIds, DateTime startTime, DateTime endTime)
        {
            // ChannelId is the first id, or Guid.Empty when channelIds is null or empty, because
            // the lifted comparison 0 < null is false. Hours 0 to 24 with null WeekDays mean
            // BuildQueryOptions adds only the hour comparisons and no weekday comparison.
            var criteria = new QueryCriteria
            {
                ChannelId = 0 < channelIds?.Count ? channelIds[0] : Guid.Empty,
                StartTime = startTime,
                EndTime = endTime,
                StartHour = 0,
                EndHour = 24,
                StartMinute = 0,
                IntervalMinutes = 60,
                WeekDays = null, // Weekday query; all week days
                Channels = channelIds
            };

            var config = new HeatMapConfig();
            // criteria.Channels holds this same list object, so changing one changes the other.
            config.ChannelIds(channelIds);
            // The renderer gets OpacityTypes.Medium.GetOpacity(), which is 0.4, matching the
            // Opacity value set below.
            config.Appearance(new ColorSchemeHeatMapRenderer(
                ImageColorScheme.BlueGreenYellowRed, HeatMaps.Common.Scale.Linear, OpacityTypes.Medium.GetOpacity(), 0));
            config.ColorScheme(ImageColorScheme.BlueGreenYellowRed);
            config.Opacity(OpacityTypes.Medium);
            config.ShowLabels(false);
                config.ShowGrid(false);
            config.Criteria(criteria);
            config.ImageSize(new Size { Width = 800, Height = 600 });
            config.Channel(channel);
            config.Device(device);
            config.NormalizationMode(NormMode.Coord);

            return config;
        }
    }

    public class QueryCriteria
    {
        /// <summary>
        /// These are the archive column indexes compared by BuildQueryOptions: the hour column, and
        /// the column that the weekday values are compared against.
        /// </summary>
        const int CtrlHoursColumn = 3;
        const int CrMaskColumn = 4;
        /// <summary>
        /// This value is compared with the mask column when WeekDays is an empty list.
        /// </summary>
        const int NoWeekDay = 146;

        public Guid ChannelId;
        public DateTime StartTime;
        public DateTime EndTime;
        public int StartHour;
        public int EndHour;
        public int StartMinute;
        public int IntervalMinutes;
        /// <summary>
        /// Null means no weekday comparison, and an empty list compares the mask column with
        /// NoWeekDay. ChannelInfoImage casts each entry to int to index day names, so there the
        /// entries must lie from 0 to 6.
        /// </summary>
        public List<Object> WeekDays;
        public List<Guid> Channels;

        /// <summary>
        /// Copy constructor
        /// </summary>
        public QueryCriteria(QueryCriteria other)
        {
            ChannelId = default(Guid);
            ChannelId = other.ChannelId;
            StartTime = default(DateTime);
            StartTime = other.StartTime;
            EndTime = default(DateTime);
            EndTime = other.EndTime;
            StartHour = other.StartHour;
            EndHour = other.EndHour;
            StartMinute = other.StartMinute;
            IntervalMinutes = other.IntervalMinutes;
            // The lists are copied into new instances so the two criteria can be changed
            // separately; null lists stay null.
            if (null != other.WeekDays)
            {
                WeekDays = new List<Object>(other.WeekDays);
            }
            if (null != other.Channels)
            {
                Channels = new List<Guid>(other.Channels);
            }
        }





        public QueryCriteria() { }

        /// <summary>
        /// Generate options for the archive query
        /// </summary>
        public RawQueryOptions BuildQueryOptions()
        {
            var rawQueryOptions = new RawQueryOptions();

            // The hour window is half-open: StartHour 8 and EndHour 18 add column 3 >= 8 and
            // column 3 < 18, so hour 18 is excluded.
            rawQueryOptions.AddComparison(
                CtrlHoursColumn, 
                ArchiveDbDataComparisonTypes.BiggerOrEqual, StartHour);

            rawQueryOptions.AddComparison(
                CtrlHoursColumn, 
                ArchiveDbDataComparisonTypes.Smaller, EndHour);            

            var conditions = new List<int>();
            var conditionTypes = new List<ArchiveDbDataComparisonTypes>();

            if (null == WeekDays)
            {
                return rawQueryOptions;
            }

            if (0 == WeekDays.Count)
            {
                rawQueryOptions.AddComparison(
                    CrMaskColumn,
                    ArchiveDbDataComparisonTypes.Equal, NoWeekDay);
                return rawQueryOptions;
            }

            // This adds one Equal comparison on the mask column per weekday, as parallel lists
            // matched by position with the WeekDays values; two weekdays give two column entries
            // and two Equal types.
            for (var i = 0; i < WeekDays.Count; i++)
            {
                conditions.Add(CrMaskColumn);
                conditionTypes.Add(ArchiveDbDataComparisonTypes.Equal);
            }            

            rawQueryOptions.AddComparison(conditions, conditionTypes, WeekDays);

            return rawQueryOptions;
        }
    }

    /// <summary>
    /// Extended version of serializer.
    /// It is able to work with older version of archive dump file.
    /// </summary>
    public class SettingsDeserializer : SettingsSerializer
    {
        /// <summary>
        /// Deserializes through HeatMapSettingsBinder, so that binder maps stored type names rather
        /// than taking them as written.
        /// </summary>
        public override object Deserialize(byte[] data)
        {
            var binder = new HeatMapSettingsBinder();
            return BinaryDeserializer.ijIo3ZTZ0hq(data, binder);
        }
    }

    internal class HeatMapSettingsBinder : SerializationBinder
    {
        /// <summary>
        /// Any type name that contains HeatMapGeneralSettings, from any assembly, binds to the
        /// current HeatMapGeneralSettings type. Every other name returns null, so this binder
        /// supplies no type for it.
        /// </summary>
        public override Type BindToType(string Assembly, string TypeName)
        {
            if (TypeName.Contains(typeof(HeatMapGeneralSettings).Name))
            {
                return typeof(HeatMapGeneralSettings);
            }
            return null;
        }
    }
}

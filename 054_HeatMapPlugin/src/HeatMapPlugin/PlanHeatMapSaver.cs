/*
 * Writes, once per period, a JPEG for each floor plan with heat maps of the channels set to save
 * data drawn on it, covering the period just ended. One shared instance is set up through
 * Initialize, which reads the save path and period from the plugin's general settings, collects
 * the channels whose IsSaveHMData is set and starts a timer that fires every 10 seconds. Each tick
 * checks in local time whether a period boundary has been crossed; if so, DrawPlan renders every
 * plan from periodStart to the period's end and periodStart moves on to the current time. syncRoot
 * keeps Initialize and timer ticks from running at once.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Threading;

using Gardalor.Analysis.TrackerNS;
using Gardalor.Util;

using PluginContracts;
using EventDrivenPlugins;

using HeatMaps.Common;
using HeatMaps.Logic;

using MacroscopSdk;

namespace HeatMapPlugin
{
  class PlanHeatMapSaver
  {
    /// <summary>
    /// Guards savePath, unloadPeriod, periodStart and savedChannels, which Initialize writes and
    /// the timer thread reads.
    /// </summary>
    readonly object syncRoot;
    /// <summary>
    /// Same GUID as HeatMapWorker's GuidAttribute; used to look up this plugin's settings in the
    /// configuration.
    /// </summary>
    readonly Guid pluginId;
    Gardalor.Common.ISystemConfiguration configuration;
    string savePath;
    PeopleCountingReportPeriodDuration unloadPeriod;
    /// <summary>
    /// Stays at default until the first Initialize and is kept when Initialize runs again, so
    /// reconfiguration does not restart the current period.
    /// </summary>
    DateTime periodStart;
    System.Collections.Generic.List<System.Guid> savedChannels;
    System.Threading.Timer timer;
    LibInterface libInterface;

    public PlanHeatMapSaver()
    {
      syncRoot = new object();
      pluginId = new Guid( "EDF48EE0-78B0-45C0-93A0-98E739996124" );
    }

    ~PlanHeatMapSaver()
    {
      // Change(-1, -1) stops further callbacks before the timer is disposed.
      this.timer?.Change( -1, -1 );
      this.timer?.Dispose();
    }

    // Lazy then thread safe singleton pattern; will not create the singleton object until GetInstance is called the first time.
    private static readonly Lazy<PlanHeatMapSaver> lazyInstance = new Lazy<PlanHeatMapSaver>( () => new PlanHeatMapSaver() );
    public static PlanHeatMapSaver GetInstance()
    {
      return lazyInstance.Value;
    }

    public void Initialize( Gardalor.Common.ISystemConfiguration configurationProvider, LibInterface library )
    {
      this.configuration = configurationProvider;
      this.libInterface = library;

      var settings = configuration.FindGeneralPluginSettings( pluginId );
      if ( settings == null )
        return;

      var generalSettings = settings as HeatMapGeneralSettings;
      lock ( this.syncRoot )
      {
        this.savePath = generalSettings.PathToSavedHMData;
        this.unloadPeriod = generalSettings.SaveHMDataUnloadPeriod;

        this.savedChannels = GetSavedChannels();
        if ( this.periodStart == default( DateTime ) )
          this.periodStart = DateTime.UtcNow;
      }

      try
      {
        if ( !Directory.Exists( this.savePath ) )
          Directory.CreateDirectory( this.savePath );
      }
      catch ( Exception ex )
      {
        Logger.GetInstance()?.Error( ex, "HeatMap: failed to create catalog for plans" );
      }

      // Due time 0 runs the first tick at once, then every 10 000 ms.
      this.timer = new Timer( this.OnTimer, null, 0, 10000 );
    }

    List<Guid> GetSavedChannels()
    {
      var channelIds = new List<Guid>();

      foreach ( var channel in configuration.GetChannels() )
      {
        var fullSettings = configuration.GetFullPluginSettingsForChannel( pluginId, channel.Id );

        var general = fullSettings.First;
        var specific = fullSettings.Second;

        var generalSettings = general as HeatMapGeneralSettings;
        var channelSettings = specific as HeatMapChannelSpecificSettings;
        // Only channels that have both settings types and IsSaveHMData set are included in plan
        // images.
        if ( generalSettings != null && channelSettings != null && channelSettings.IsSaveHMData )
          channelIds.Add( channel.Id );
      }

      return channelIds;
    }

    /// <summary>
    /// Сохраняет план с тепловой картой раз в период SaveHMDataUnloadPeriod на жёсткий диск.
    /// </summary>
    void OnTimer( object state )
    {
      lock ( this.syncRoot )
        try
        {
          DateTime utcNow = DateTime.UtcNow;
          // Both times are compared in local time, so boundaries follow the local clock.
          if ( !IsPeriodChanged(utcNow.ToLocalTime(), this.periodStart.ToLocalTime(), this.unloadPeriod) )
            return;

          foreach ( var plan in configuration.GetPlans() )
          {
            string file = this.GetFilePath( this.periodStart, this.unloadPeriod, plan.Name );
            // The image covers periodStart up to the computed period end, not up to now.
            Bitmap bm = this.DrawPlan( this.periodStart, GetPeriodEnd(this.periodStart, this.unloadPeriod), plan, savedChannels );
            if ( bm != null )
            {
              bm.Save( file, ImageFormat.Jpeg );
              bm.Dispose();
            }
          }
          // Moved to the current time, not to a period boundary; after an exception this line is
          // skipped, so the next tick retries the same period.
          this.periodStart = utcNow;

        }
        catch ( Exception ex )
        {
          Logger.GetInstance()?.Error( ex, "Failed to save a heatmap on plan image" );
        }
    }

    string GetFilePath( DateTime start, PeopleCountingReportPeriodDuration period, string planName )
    {
      string time = FormatPeriodTime( start, period );
      string fileName = "PlanWithHeatMap_" + planName + "_" + time + ".jpg";
      return Path.Combine( this.savePath, fileName );
    }

    static DateTime GetPeriodEnd( DateTime start, PeopleCountingReportPeriodDuration period )
    {
      // Months differ in length, so the end is found by adding a calendar month in local time,
      // e.g. the 15th of one month to the 15th of the next; other periods add a fixed span.
      if ( period == PeopleCountingReportPeriodDuration.Month )
        return start.ToLocalTime().AddMonths( 1 ).ToUniversalTime();
      return start + GetPeriodLength( period );
    }

    static TimeSpan GetPeriodLength( PeopleCountingReportPeriodDuration period )
    {
      switch ( period )
      {
      case PeopleCountingReportPeriodDuration.Minute:
        return TimeSpan.FromMinutes( 1 );
      case PeopleCountingReportPeriodDuration.Hour:
        return TimeSpan.FromHours( 1 );
      case PeopleCountingReportPeriodDuration.Day:
        return TimeSpan.FromDays( 1 );
      case PeopleCountingReportPeriodDuration.Week:
        return TimeSpan.FromDays( 7 );
      case PeopleCountingReportPeriodDuration.Month:
        // A month is approximated as 30 days.
        return TimeSpan.FromDays( 30 );
      default:
        throw new NotImplementedException( "Unrecognized PeriodDuration" );
      }
    }

    static string FormatPeriodTime( DateTime time, PeopleCountingReportPeriodDuration period )
    {
      switch ( period )
      {
      case PeopleCountingReportPeriodDuration.Minute:
        // The file name suffix is the local start time at the period's level of detail; Week and
        // Month use the same day-level format as Day.
        return String.Format( "{0:ddMMyyyy#HH_mm}", time.ToLocalTime() );
      case PeopleCountingReportPeriodDuration.Hour:
        return String.Format( "{0:ddMMyyyy#HH}", time.ToLocalTime() );
      case PeopleCountingReportPeriodDuration.Day:
        return String.Format( "{0:ddMMyyyy}", time.ToLocalTime() );
      case PeopleCountingReportPeriodDuration.Week:
        return String.Format( "{0:ddMMyyyy}", time.ToLocalTime() );
      case PeopleCountingReportPeriodDuration.Month:
        return String.Format( "{0:ddMMyyyy}", time.ToLocalTime() );
      default:
        throw new NotImplementedException( "Unrecognized PeriodDuration" );
      }
    }

    /// <summary>
    /// Compares only one calendar field, e.g. for Hour a last time of 14:59 and a now of 15:00
    /// differ in Hour and return true.
    /// </summary>
    static bool IsPeriodChanged( DateTime now, DateTime last, PeopleCountingReportPeriodDuration period )
    {
      switch ( period )
      {
      case PeopleCountingReportPeriodDuration.Minute:
        return ( now.Minute != last.Minute );
      case PeopleCountingReportPeriodDuration.Hour:
        return ( now.Hour != last.Hour );
      case PeopleCountingReportPeriodDuration.Day:
        return ( now.Day != last.Day );
      case PeopleCountingReportPeriodDuration.Week:
        // A week ends only on a Monday whose day differs from the last run's day.
        return ( now.DayOfWeek == DayOfWeek.Monday && now.Day != last.Day );
      case PeopleCountingReportPeriodDuration.Month:
        return ( now.Month != last.Month );
      default:
        throw new NotImplementedException( "Unrecognized PeriodDuration" );
      }
    }

    Bitmap DrawPlan( DateTime from, DateTime to, Gardalor.Common.IFloorPlan plan, List<Guid> channels )
    {
      //Fill list of quantitative channels associated with plan
      var planChannels = HeatMapRenderer.GetPlanChannels(plan, channels);

      // Plans with no selected channels produce no file.
      if ( planChannels == null || planChannels.Count == 0 )
        return null;

      var request = HeatMapRequest.Create(libInterface, configuration, planChannels, from, to);
      var drawer = new HeatMapDrawer(libInterface, configuration, null);

      drawer.Load( request );

      var bitmaps = new Dictionary<Guid, Bitmap>();

      //Draw heat mapping for each of quantitative channels from plan
      foreach ( var channelId in planChannels )
      {
        var bm = drawer.DrawChannel( channelId );
        // Channels whose drawing fails are left out; the plan is still drawn if at least one
        // succeeds.
        if ( bm != null )
          bitmaps.Add( channelId, bm );
      }

      if ( bitmaps.Count == 0 )
      {
        Logger.GetInstance()?.Warning( "Failed to create thermal maps to place on the plan" );
        return null;
      }

      //Draw thermal imaging on top of the plan
      var ret = HeatMapRenderer.DrawOnPlan( plan, bitmaps );

      // The per-channel bitmaps and the drawer are released here; the composed result is returned
      // to the caller, which saves it and disposes it.
      HeatMapRenderer.DisposeBitmaps( bitmaps.Values.ToList() );

      drawer.Dispose();

      // A null result from DrawOnPlan, per the warning below, means the selected channels are not
      // all on one plan.
      if ( ret != null )
        return ret;

      Logger.GetInstance()?.Warning( "Failed to place heatmap on a plan. All selected channels must be attached to one plan" );
      return null;
    }
  }
}

/*
 * Turns a channel's motion frames into heat maps. Each frame advances a HeatMapAccumulator, which
 * from time to time yields a JPEG for on-screen display and an activity snapshot for saving, and
 * both are sent as raw events. When the server role is HmrfClient, frames are compressed and sent
 * on as HeatMapProcessMotionMapEvent instead, and the worker that receives one rebuilds the frame
 * and runs it through ProcessFrame. Commands change colour scheme, scale or visibility and set
 * needsRefresh so the next frame republishes. OnChannelSettingsChanged creates the accumulator and
 * must run before any frame or command arrives.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.Analysis;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Gardalor.Config;

using PluginContracts;
using EventDrivenPlugins;

using HeatMaps.Common;
using HeatMaps.Logic;

using MacroscopSdk;

namespace HeatMapPlugin
{
  [ PluginEntry ]
  [ GuidAttribute( "EDF48EE0-78B0-45C0-93A0-98E739996124" ) ]
  [ Title( "Plugins.HeatMaps.HeatMapPluginName" ) ]
  internal class HeatMapWorker : EventDrivenPluginCommonBase
  {
    /// <summary>
    /// Created only in OnChannelSettingsChanged, so every other method depends on that call having
    /// run first.
    /// </summary>
    private HeatMapAccumulator accumulator;
    /// <summary>
    /// Forces a publish on the next frame even when the accumulator reports no new data, so a
    /// changed scheme, scale or visibility shows up without waiting for motion.
    /// </summary>
    private bool needsRefresh;
    private bool isShown;

    public override bool IsAlwaysEnabled()
    {
      return true;
    }

    public override void OnChannelSettingsChanged( Guid channelId, IHandlerContext context, PresetCommonDomainResult result )
    {
      // Each settings change replaces the accumulator, so data gathered so far is dropped and
      // display is off until a show command turns it back on.
      base.SetParameters( result.Preset.Parameters );

      accumulator = new HeatMapAccumulator();
      needsRefresh = true;
      isShown = false;
      var channelSettings = result.Settings.ChannelSpecificSettings as HeatMaps.Logic.HeatMapChannelSpecificSettings;
      // Settings of another type leave the accumulator at its default decay time and skip saver
      // setup.
      if ( channelSettings == null )
        return;

      accumulator.SetDecayTime( channelSettings.DecayTime );
      if ( channelSettings.IsSaveHMData )
        PlanHeatMapSaver.GetInstance().Initialize( context.GetConfiguration(), context.GetLibInterface() );
    }

    public override void ProcessFrame( FrameParams frameParams, MotionFrame frame, FrameSource source )
    {
      DateTime eTime = frameParams.GetTimeStamp();

      // TryAdvanceFrame both moves the accumulator's clock and reports whether this timestamp
      // brings new data, so it runs once per frame, before the role check.
      bool hasDataComeFromMotionDetector = accumulator.TryAdvanceFrame( eTime );
      if ( GetServerRole() == ServerRole.HmrfClient )
        SendMotionMap( frame, eTime );
      else if ( hasDataComeFromMotionDetector || needsRefresh )
      {
        // A refresh-only pass (needsRefresh set, no new data) republishes without adding the
        // frame.
        if ( frame != null && hasDataComeFromMotionDetector )
          accumulator.ProcessFrame( frame );

        PublishMaps( eTime );
      }
    }

    private void PublishMaps( DateTime time )
    {
      //Отправляем последнюю карту, которая была готова (в одной минуте могло быть несколько), на сервер для отображения картинки с тепловыми картами на экране
      if ( ( accumulator.TryPublish( time ) || needsRefresh ) && isShown )
      {
        // The JPEG is rendered only while the map is shown; needsRefresh is cleared only here, so
        // a pending refresh stays set while the map is hidden.
        using ( var stream = accumulator.RenderJpeg() )
          if ( stream != null )
          {
            var heatMapShowOnScreenEvent = new HeatMapShowOnScreenEvent( stream );
            RawEventReady( heatMapShowOnScreenEvent , false );
          }
        needsRefresh = false;
      }

      // Saving activity is on its own schedule, separate from display and from isShown.
      if ( !accumulator.IsActivityDue( time ) )
        return;

      MotionActivity<byte> motionActivity = this.accumulator.TakeSnapshot( time );
      if ( motionActivity == null )
        return;

      //Отправляем карты активностей на сохранение
      HeatMapDbDumpEvent heatMapDbDumpEvent = new HeatMapDbDumpEvent( motionActivity );
      RawEventReady( heatMapDbDumpEvent, false );
    }

    public override object HandleCommand( object command )
    {
      // Each command type is tested on its own and the method always returns null, so callers get
      // no result either way.
      var colorSchemeCommand = command as HeatMapChangeColorSchemeCommand;
      if ( colorSchemeCommand != null )
        ChangeColorScheme( colorSchemeCommand.Scheme );

      var scaleCommand = command as HeatMapChangeScaleCommand;
      if ( scaleCommand != null )
        ChangeScale( scaleCommand.Scale );

      var showCommand = command as HeatMapChangeShowCommand;
      if ( showCommand != null )
        ChangeShow( showCommand.Show );

      var processEventCommand = command as ProcessEventFromVideoAnalyticsServerCommand;
      if ( processEventCommand != null )
      {
        RawEvent rawEvent = processEventCommand.RawEvent;
        ProcessRawEvent( rawEvent );
      }

      return null;
    }

    public override void Dispose()
    {

    }

    public override FullPluginSettings PassThroughSettings( Guid channelId, PluginSettingsContext context, FullPluginSettings settings )
    {
      return settings;
    }

    private void ChangeColorScheme( ImageColorScheme scheme )
    {
      this.accumulator.SetColorScheme( scheme );
      this.needsRefresh = true;
    }

    private void ChangeScale( Scale scale )
    {
      this.accumulator.SetScale( scale );
      this.needsRefresh = true;
    }

    private void ChangeShow( bool show )
    {
      this.isShown = show;
      if ( this.isShown )
        this.needsRefresh = true;
    }

    private void SendMotionMap( MotionFrame frame, DateTime time )
    {
      if ( frame == null )
        return;

      short[,] motionObjectMap = frame.MotionObjectMap;
      // Each short takes two bytes; BlockCopy copies the 2-D array in row-major order, e.g. a
      // 240×320 map gives 76 800 shorts, or 153 600 bytes, before compression.
      var motionObjectMapBytes = new byte[ motionObjectMap.Length * 2 ];
      Buffer.BlockCopy( motionObjectMap, 0, motionObjectMapBytes, 0, motionObjectMapBytes.Length );

      var eventText = new HeatMapProcessMotionMapEvent( BytesCompressor.Compress( motionObjectMapBytes ), frame.GetHeight(), frame.GetWidth(), time );
      RawEventReady( eventText, false );
    }

    private void ProcessRawEvent( RawEvent rawEvent )
    {
      var motionMapEvent = rawEvent as HeatMapProcessMotionMapEvent;
      if ( motionMapEvent != null )
        ProcessMotionMapEvent( motionMapEvent );
    }

    private void ProcessMotionMapEvent( HeatMapProcessMotionMapEvent motionMapEvent )
    {
      var compressedMotionObjectMapBytes =
        BytesCompressor.Decompress( motionMapEvent.CompressedMotionObjectMapBytes );

      int height = motionMapEvent.Height;
      int width = motionMapEvent.Width;
      // Rebuilds the shape from the event's height and width, since the byte stream carries only
      // the flat row-major data that SendMotionMap produced.
      var motionObjectMap = new short[ height, width ];

      Buffer.BlockCopy( compressedMotionObjectMapBytes, 0, motionObjectMap, 0, compressedMotionObjectMapBytes.Length );

      var result = new MotionFrame(motionObjectMap, null);

      var frameParams = new FrameParams(motionMapEvent.Width, motionMapEvent.Height, null, motionMapEvent.TimeStamp, 24, 0);

      // Reuses the normal frame path, so rebuilt frames are accumulated and published exactly as
      // local ones.
      ProcessFrame( frameParams, result, null );
    }
  }
}

/*
 * Runs a loop that reads alarm data from a camera stream and passes each item to a
 * motion-detection helper and to a digital-input processor. Derived classes such as
 * AnalystAlarmStream assign MdHelper and IOHelper, and they supply RecieveData and
 * GetAlarmDataType. Connecting initializes MdHelper and disconnecting frees both helpers, each
 * only when its connection flag is on. The loop exits when cancellation or a stop is requested. It
 * can also pace itself to RecieveTimeoutMs per pass.
 */
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Alarm.Detection;
using Mp4Boxes;
using System.Threading;

namespace Basic.Device.Alarm
{
	public abstract class AlarmSubStreamBase<TData, TArea> : CameraStreamBase where TArea : DetectionArea, new()
	{
		protected CgiCommandExecutor CgiCommandExecutor = new CgiCommandExecutor();
		protected bool IsUsingRecieveTimeout = true;

		protected DetectionBaseHelper<TData, TArea> MdHelper;
		protected IAlarmProcessor<TData> IOHelper;

		protected AlarmSubStreamBase( Gardalor.RealTimeFrameProviding.ConnectionParameters conParams, SubStreamParameters subParams ) : base( conParams, subParams ) { }

		protected override bool _ConnectRoutine( CancellationToken cancellationToken )
		{
			// Initialization is skipped when motion detection is off, or when no helper was
			// assigned before this base routine ran.
			if( Connection.IsCamMDEnabled )
			{
				if( MdHelper != null )
				{
					MdHelper.Initialize();
				}
			}

			return true;
		}


		protected override void _DisconnectAndFreeRoutine()
		{
			if( Connection.IsCamMDEnabled && ( MdHelper != null ) )
			{
				MdHelper.FreeResources();
			}

			if( Connection.IsIOProcessingOn && ( IOHelper != null ) )
			{
				IOHelper.FreeResources();
			}
		}

		protected abstract AlarmType GetAlarmDataType( TData alarmData );
		protected abstract TData RecieveData( CancellationToken cancellationToken );

		protected override void _ReceiveFrames( CancellationToken cancellationToken )
		{
			ThrottleTimer elapsedTime = null;

			// The flag is read once, here, so changing it during the loop has no effect until the
			// next run.
			if( IsUsingRecieveTimeout )
			{
				elapsedTime = new ThrottleTimer( RecieveTimeoutMs );
			}

			while( !cancellationToken.IsCancellationRequested && !StopRequested )
			{
				TData alarmData = RecieveData( cancellationToken );
				AlarmType alarmType = GetAlarmDataType( alarmData );

				if( Connection.IsCamMDEnabled )
				{
					// An Unknown type goes to both handlers. For example, data typed Unknown with
					// both flags on is processed by MdHelper and by IOHelper.
					if(
						alarmType.HasFlag( AlarmType.MotionDetection ) ||
						( alarmType == AlarmType.Unknown )
					)
					{
						MdHelper.ProcessDetectionData( alarmData );
					}
				}

				if( Connection.IsIOProcessingOn )
				{
					if(
						alarmType.HasFlag( AlarmType.DigitalInput ) ||
						( alarmType == AlarmType.Unknown )
					)
					{
						IOHelper.ProcessAlarmInData( alarmData );
					}
				}

				// Throttle paces each pass of the loop by the 200 ms default, or by the override.
				if( elapsedTime != null )
				{
					elapsedTime.Throttle();
				}
			}
		}

		/// <summary>
		/// Read only when the throttle is created at the start of _ReceiveFrames.
		/// </summary>
		protected virtual int RecieveTimeoutMs
		{
			get { return 200; }
		}
	}
}

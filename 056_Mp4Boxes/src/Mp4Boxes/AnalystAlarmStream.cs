/*
 * HTTP alarm sub-stream whose alarm data items are UTF-8 strings taken from a multipart HTTP
 * response. Connecting creates the helpers named by GetAlarmType, opens and authenticates a
 * DeviceHttpClient with the query from GetAlarmQuery, and then runs the base connect. The response
 * stream and headers become the frame source. _ReceiveFrames builds a multipart parser over
 * Source, and the base loop then pulls one decoded part per pass through RecieveData.
 * Disconnecting closes the response before the base frees the helpers.
 */
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Alarm;
using Basic.Device.Alarm.Detection;
using System;
using System.Threading;

namespace Mp4Boxes
{
	public abstract class AnalystAlarmStream<TArea> : AlarmSubStreamBase<string, TArea> where TArea : DetectionArea, new()
	{
		private DeviceHttpClient AlarmHttpClient;
		private MultipartHttpPayloadParser PayloadParser;
		private readonly HttpParserSettings ParserSettings = new HttpParserSettings();

		protected AnalystAlarmStream( ConnectionParameters conParams, SubStreamParameters subParams ) : base( conParams, subParams ) { }

		protected override bool _ConnectRoutine( CancellationToken cancellationToken )
		{
			ResolveAddress( 80 );

			// The helpers must exist before base._ConnectRoutine runs, because that routine
			// initializes MdHelper only when it is non-null.
			AlarmType alarmType = GetAlarmType();

			if( alarmType.HasFlag( AlarmType.DigitalInput ) )
			{
				IOHelper = CreateIOHelper();
			}

			if( alarmType.HasFlag( AlarmType.MotionDetection ) )
			{
				MdHelper = CreateMotionDetectionHelper();
			}

			string alarmQuery = GetAlarmQuery();
			AlarmHttpClient = new DeviceHttpClient( Host, Port, alarmQuery, Credential,
				ConnectionParameterExtensions.IsSecure( Connection ), null, IsIpv6Enabled );

			// Authentication happens before the base connect, so an authentication failure stops
			// the connection before helper initialization.
			AlarmHttpClient.Authenticate();

			return base._ConnectRoutine( cancellationToken );
		}

		/// <summary>
		/// The default throws, so a derived type whose GetAlarmType includes DigitalInput must
		/// override this. The same holds for CreateMotionDetectionHelper and MotionDetection.
		/// </summary>
		protected virtual IAlarmProcessor<string> CreateIOHelper()
		{
			throw new NotImplementedException( "CreateIOHelper" );
		}

		protected abstract AlarmType GetAlarmType();

		protected abstract string GetAlarmQuery();

		protected virtual DetectionBaseHelper<string, TArea> CreateMotionDetectionHelper()
		{
			throw new NotImplementedException( "CreateMotionDetectionHelper" );
		}

		protected override ParserParametersBase CreateFrameSource()
		{
			// Uses the response stream and headers of the client opened in _ConnectRoutine, so
			// this depends on a completed connect.
			return new SerializableParserParameters(
				AlarmHttpClient.ResponseStream,
				AlarmHttpClient.ResponseHeaders,
				ParserSettings );
		}

		protected override void _ReceiveFrames( CancellationToken cancellationToken )
		{
			// The parser is built from Source before the base loop starts, because RecieveData
			// reads every packet through it.
			PayloadParser = EntityFactory.CreateEntity<MultipartHttpPayloadParser>(Source);

			base._ReceiveFrames( cancellationToken );
		}

		protected override string RecieveData( CancellationToken cancellationToken )
		{
			ByteBuffer dataPacket = PayloadParser.ReadFrame( cancellationToken );

			// Only the buffer's slice, from its offset for its count, is decoded into the returned
			// string.
			return System.Text.Encoding.UTF8.GetString( dataPacket.GetBinary(), dataPacket.GetOffset(),
				dataPacket.GetCount() );
		}

		protected override void _DisconnectAndFreeRoutine()
		{
			if( AlarmHttpClient != null )
			{
				// The response is closed first, then the base routine frees the helpers according
				// to the connection flags.
				AlarmHttpClient.CloseResponse();
			}

			base._DisconnectAndFreeRoutine();
		}
	}
}

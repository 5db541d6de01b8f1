/*
 * Builds the REST view of one server from the configuration, copying its identity and role flags.
 * It also attaches two licence summaries: the server's total licence limits and the amounts
 * LicenseCheckHelper reports as used for that server id. Both summaries go through the same
 * field-by-field conversion.
 */
using System;
using System.Linq;

using Gardalor.Config;

using ConfigStorage.Rest.Configure.Objects.System;

using LicenseCheckHelper = Gardalor.Config.LicenseCheckHelper;

namespace AnalystConfiguration
{
	internal class ServerMapper
	{
		public RestServer GetServer( CommonConfig config, Guid id )
		{
			// First throws InvalidOperationException when no server has this id, so callers must
			// pass an existing id.
			var server = config.Servers.First( s => s.Id == id );
			var serverLicParams = server.LicParams;
			// Used figures are computed from the whole configuration for this server id rather
			// than read from the server object.
			var usedLicParams = LicenseCheckHelper.GetUsedLicParams( config, id );

			var restServer = new RestServer
							 {
								 Id = server.Id,
								 Name = server.Name,
								 Hostname = server.Ip,
								 Port = server.Port,
								 IsReplicationServer = server.IsReplicationServer,
								 IsVideoAnalyticsServer = server.IsVideoAnalyticsServer(),
								 UseFastReservation = server.UseFastReservation,
								 TotalLicParams = ConvertLicParamsFrom( serverLicParams ),
								 UsedLicParams = ConvertLicParamsFrom( usedLicParams )
							 };
			return restServer;
		}

		/// <summary>
		/// Copies each licence limit into the REST field of the matching slot. The mapping is
		/// fixed, so the total and used summaries line up field for field.
		/// </summary>
		private RestLicParams ConvertLicParamsFrom( LicParams licParams )
		{
			return new RestLicParams()
			       {
			    	   Channels = licParams.MaxCameras,
			    	   SoundChannels = licParams.MaxSoundChannels,
			    	   PtzChannels = licParams.MaxPTZChannels,
			    	   PlateRecognCompleteChannels = licParams.MaxPlateRecognChannels,
			    	   PlateRecognLightChannels = licParams.MaxAutoMarshalChannels,
			    	   PeopleCounterChannels = licParams.MaxPeopleCntChannels,
			    	   ReservedChannels = licParams.MaxReservedChannels
			       };
		}
	}
}

using System;

namespace Gardalor.Config
{
	/// <summary>
	/// What a server's licence allows, as read from the licence (a new instance allows nothing:
	/// every limit is 0 and the edition Unknown).
	/// </summary>
	[Serializable]
	public class LicParams
	{
		public ProductEditions ProductEdition { get; set; }
		public SystemEditions SystemEdition { get; set; }
		public int MaxCameras { get; set; }
		public int MaxClients { get; set; }
		public int MaxSoundChannels { get; set; }
		public int MaxPTZChannels { get; set; }
		public int MaxPlateRecognChannels { get; set; }
		public int MaxAutoMarshalChannels { get; set; }
		public int MaxPeopleCntChannels { get; set; }
		public int MaxReservedChannels { get; set; }
		public int MaxClusterSM { get; set; }
		public bool IsVideoWallDisabled { get; set; }
		public bool IsJuniorAdminDisabled { get; set; }
		public bool IsMonitoringDisabled { get; set; }
		public int MaxFaceRecognDatabaseSize { get; set; }
		public bool DortevikIntegration { get; set; }

		/// <summary>
		/// The licensed count of a counted element.
		/// </summary>
		public int this[CountedLicElements element]
		{
			get
			{
				switch (element)
				{
					case CountedLicElements.CamerasUnlimited: return MaxCameras;
					case CountedLicElements.SoundChannels: return MaxSoundChannels;
					case CountedLicElements.PTZChannels: return MaxPTZChannels;
					case CountedLicElements.PlateRecognChannels: return MaxPlateRecognChannels;
					case CountedLicElements.AutoMarshalChannels: return MaxAutoMarshalChannels;
					case CountedLicElements.PeopleCntChannels: return MaxPeopleCntChannels;
					case CountedLicElements.ReservedChannels: return MaxReservedChannels;
					case CountedLicElements.ClusterSM: return MaxClusterSM;
					default: throw new ArgumentOutOfRangeException(nameof(element));
				}
			}
		}

		public bool IsLicenseParamsChanged(LicParams other)
		{
			return other == null || MaxCameras != other.MaxCameras || MaxSoundChannels != other.MaxSoundChannels || MaxPTZChannels != other.MaxPTZChannels
				|| MaxPlateRecognChannels != other.MaxPlateRecognChannels || MaxAutoMarshalChannels != other.MaxAutoMarshalChannels
				|| MaxPeopleCntChannels != other.MaxPeopleCntChannels || MaxReservedChannels != other.MaxReservedChannels
				|| IsVideoWallDisabled != other.IsVideoWallDisabled || MaxFaceRecognDatabaseSize != other.MaxFaceRecognDatabaseSize;
		}
	}
}

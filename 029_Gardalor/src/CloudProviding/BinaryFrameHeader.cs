/*
 * Serializable header describing one binary frame. It pairs a user name and password hash with the
 * channel, its encoding and stream type, and whether the payload is video. It also holds the
 * dependency count, the audio codec parameters, and the frame's place in a sequence as SeqId plus
 * NumInSeq, the same pair FrameId holds.
 */
using System;
using Gardalor.IpDevices;

namespace Gardalor.CloudProviding
{
	[Serializable]
	public class BinaryFrameHeader
	{
		public string UserName;
		public string PasswordHash;
		public System.Guid ChannelId;
		public string EncodingFormat;
		public int DependenciesCount;
		public bool IsVideoframe;
		public long NumInSeq;
		public System.Guid SeqId;
		public ChannelStreamTypes ChannelStreamType;
		public AudioCodecParameters AudioCodecParameters;

		/// <summary>
		/// Copies each argument into the field of the same name without checks, so nulls are stored
		/// as given.
		/// </summary>
		public BinaryFrameHeader(string userName, string passwordHash, System.Guid channelId, string encodingFormat,
			int dependenciesCount,
			bool isVideoframe, long numInSeq, System.Guid seqId,
			ChannelStreamTypes channelStreamType, AudioCodecParameters audioCodecParameters)
		{
			UserName = userName;
			PasswordHash = passwordHash;
			ChannelId = channelId;
			EncodingFormat = encodingFormat;
			DependenciesCount = dependenciesCount;
			IsVideoframe = isVideoframe;
			NumInSeq = numInSeq;
			SeqId = seqId;
			ChannelStreamType = channelStreamType;
			AudioCodecParameters = audioCodecParameters;
		}
	}
}

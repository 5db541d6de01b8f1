/*
 * Holds the server URLs, archive type, auth info, channel id and buffer size used to reach one
 * archive. The constructor sets each value through a private setter, and public getters read them
 * back.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;

namespace App.Archiving
{
	public class ArchiveKey : IEquatable<ArchiveKey>
	{
		private AuthInfo _auth;
		private ServerUrls _serverUrls;
		private Gardalor.NewArchive.ArchiveTypes _archiveType;
		private int _channelId;
		private int _bufferSize;

		public AuthInfo GetAuth()
		{
			return _auth;
		}

		private void SetAuth(AuthInfo auth)
		{
			_auth = auth;
		}

		public ServerUrls GetServerUrls()
		{
			return _serverUrls;
		}

		private void SetServerUrls(ServerUrls serverUrls)
		{
			_serverUrls = serverUrls;
		}

		public Gardalor.NewArchive.ArchiveTypes GetArchiveType()
		{
			return _archiveType;
		}

		private void SetArchiveType(Gardalor.NewArchive.ArchiveTypes archiveType)
		{
			_archiveType = archiveType;
		}

		public int GetChannelId()
		{
			return _channelId;
		}

		private void SetChannelId(int channelId)
		{
			_channelId = channelId;
		}

		public int GetBufferSize()
		{
			return _bufferSize;
		}

		private void SetBufferSize(int bufferSize)
		{
			_bufferSize = bufferSize;
		}

		public ArchiveKey(ServerUrls serverUrls, Gardalor.NewArchive.ArchiveTypes archiveType, AuthInfo auth, int channelId, int bufferSize)
		{
			SetServerUrls(serverUrls);
			SetAuth(auth);
			SetArchiveType(archiveType);
			SetChannelId(channelId);
			// The buffer size is raised to at least 15. A request for 10 stores 15, and a request
			// for 40 stores 40.
			SetBufferSize(Math.Max(15, bufferSize));
		}

		public bool Equals(ArchiveKey other)
		{
			if(other == null)
				return false;

			// Equality compares only the server URLs and the archive type. Keys that differ in
			// auth, channel or buffer size still compare equal.
			return other.GetServerUrls().Equals(GetServerUrls()) && GetArchiveType() == other.GetArchiveType();
		}
	}
}

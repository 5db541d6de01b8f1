/// Устарело от 01.10.2014
using System;
using System.IO;

namespace Mp4Boxes
{
	[Obsolete("Устарело от 01.10.2014")]
	public class StreamHolder
	{
		#region NewRegion

		public Stream BaseStream;

		public object SyncRoot;

		/// <summary>
		/// Each holder gets its own new SyncRoot, so two holders of one stream do not share a lock.
		/// </summary>
		public StreamHolder(Stream stream)
		{
			BaseStream = stream;
			SyncRoot = new object();
		}

		#endregion NewRegion
	}
}

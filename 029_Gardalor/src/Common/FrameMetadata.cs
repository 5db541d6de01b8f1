/*
 * Holds one frame's motion map and its detected objects. The map is a short grid indexed as [row,
 * column], and its dimensions are cached when the object is built. The copy constructor duplicates
 * the grid and every MotionObject so that the copy shares no mutable arrays or objects with the
 * source.
 */
using Gardalor.Analysis;
using System;
using System.Collections.Generic;

namespace Gardalor.Common
{
	public class FrameMetadata
	{

		public FrameMetadata(short[,] map, List<MotionObject> objects)
		{
			Map = map;
			// Dimension 0 counts rows and dimension 1 counts columns, so height comes first.
			height = map.GetLength(0);
			width = map.GetLength(1);
			Objects = objects;
		}

		public int GetObjectCount()
		{
			return Objects.Count;
		}

		public int GetWidth()
		{
			return width;
		}

		public int GetHeight()
		{
			return height;
		}

		public bool HasObjects()
		{
			return Objects.Count > 0;
		}

		public FrameMetadata(FrameMetadata other)
		{
			// A null source leaves every field at its default, including a null Map and Objects.
			if (other == null)
			{
				return;
			}
			this.width = other.width;
			this.height = other.height;
			this.SetSource(other.GetSource());
			int count = other.GetObjectCount();
			this.Objects = new List<MotionObject>(count);
			this.Map = new short[this.height, this.width];
			// BlockCopy counts bytes and a short is two bytes, hence the factor of 2; a 4×3 map
			// copies 24 bytes.
			Buffer.BlockCopy(other.Map, 0, this.Map, 0, this.width * this.height * 2);
			List<MotionObject> sourceObjects = other.Objects;
			for (int i = 0; i < count; i++)
			{
				this.Objects.Add(new MotionObject(sourceObjects[i]));
			}
		}

		public Gardalor.Analysis.MotionMapSource GetSource()
		{
			return this.source;
		}

		public void SetSource(Gardalor.Analysis.MotionMapSource value)
		{
			this.source = value;
		}

		public byte[] RawData;

		public short[,] Map;

		public List<MotionObject> Objects;

		private readonly int width;

		private readonly int height;

		private Gardalor.Analysis.MotionMapSource source;
	}
}

/*
 * A detected object made of grid blocks, given as parallel X and Y coordinate arrays, with a
 * bounding box kept in block units. The constructor computes minX, maxX, minY and maxY from the
 * blocks, and AddBlocks only widens them. Inflate grows the box without touching the blocks, so
 * the box can then cover more than the blocks do. Rect results come either in block units or
 * relative to the frame size, and GetRelativeRect prefers an attached description's rectangle when
 * one exists.
 */
using System;
using System.Linq;
using System.Windows;
using Gardalor.Analysis;

namespace Gardalor.Common
{
	public class MotionObject
	{
		public short[] XBlocks;

		public short[] YBlocks;

		public readonly Guid Id = Guid.NewGuid();

		public string Name = string.Empty;


		private short frameWidth;

		private short frameHeight;

		public short GetFrameWidth()
		{
			return this.frameWidth;
		}

		public short GetFrameHeight()
		{
			return this.frameHeight;
		}

		private short minX;

		private short maxX;

		private short minY;

		private short maxY;

		private IMotionObjectDescription description;

		public short GetMinX()
		{
			return this.minX;
		}

		public short GetMaxX()
		{
			return this.maxX;
		}

		public short GetMinY()
		{
			return this.minY;
		}

		public short GetMaxY()
		{
			return this.maxY;
		}

		/// <summary>
		/// Bounds are inclusive, so minX 3 and maxX 7 give a width of 5.
		/// </summary>
		public short GetWidth()
		{
			return (short)(this.maxX - this.minX + 1);
		}

		public short GetHeight()
		{
			return (short)(this.maxY - this.minY + 1);
		}

		public int GetBlockCount()
		{
			return this.XBlocks.Length;
		}

		public IMotionObjectDescription GetDescription()
		{
			return this.description;
		}

		public void SetDescription(IMotionObjectDescription value)
		{
			this.description = value;
		}

		public Rect GetDescriptionRect()
		{
			if (this.GetDescription() == null)
			{
				return Rect.Empty;
			}
			return this.GetDescription().ObjectRect;
		}

		public MotionObject(short[] xBlocks, short[] yBlocks, short frameWidth, short frameHeight)
		{
			// The arrays must pair up one to one and must hold at least one block, because the
			// bounds are seeded from index 0.
			if (xBlocks.Length != yBlocks.Length)
			{
				throw new Exception("X and Y Blocks Arrays have a different Lengths when creating MotionObject object");
			}
			if (xBlocks.Length < 1)
			{
				throw new Exception("Blocks Arrays have a zero Lengths when creating MotionObject object");
			}
			this.frameWidth = frameWidth;
			this.frameHeight = frameHeight;
			this.XBlocks = xBlocks;
			this.YBlocks = yBlocks;
			this.minX = (this.maxX = xBlocks[0]);
			this.minY = (this.maxY = yBlocks[0]);
			int count = xBlocks.Length;
			for (int i = 1; i < count; i++)
			{
				if (xBlocks[i] > this.maxX)
				{
					this.maxX = xBlocks[i];
				}
				if (xBlocks[i] < this.minX)
				{
					this.minX = xBlocks[i];
				}
				if (yBlocks[i] > this.maxY)
				{
					this.maxY = yBlocks[i];
				}
				if (yBlocks[i] < this.minY)
				{
					this.minY = yBlocks[i];
				}
			}
		}

		public MotionObject(MotionObject other)
		{
			this.frameWidth = other.frameWidth;
			this.frameHeight = other.frameHeight;
			this.minX = other.minX;
			this.maxX = other.maxX;
			this.minY = other.minY;
			this.maxY = other.maxY;
			this.XBlocks = (short[])other.XBlocks.Clone();
			this.YBlocks = (short[])other.YBlocks.Clone();
			// The copy keeps the source's Id, so both objects compare as the same object by Id.
			// The block arrays are cloned, and the description is copied through its Clone method.
			this.Id = other.Id;
			if (other.GetDescription() != null)
			{
				this.SetDescription(other.GetDescription().Clone());
			}
		}

		public void AddBlocks(short[] xBlocks, short[] yBlocks)
		{
			int oldCount = this.XBlocks.Length;
			// The new length comes from xBlocks.Length and is used for both arrays.
			int newCount = oldCount + xBlocks.Length;
			Array.Resize<short>(ref this.XBlocks, newCount);
			Array.Resize<short>(ref this.YBlocks, newCount);
			// Offsets and lengths are in bytes: two per short, so oldCount 5 starts the copy at
			// byte 10.
			Buffer.BlockCopy(xBlocks, 0, this.XBlocks, oldCount * 2, xBlocks.Length * 2);
			Buffer.BlockCopy(yBlocks, 0, this.YBlocks, oldCount * 2, yBlocks.Length * 2);
			// Only the appended blocks are scanned. The bounds grow from their current values,
			// which may already be enlarged by Inflate.
			for (int i = oldCount; i < newCount; i++)
			{
				if (this.XBlocks[i] < this.minX)
				{
					this.minX = this.XBlocks[i];
				}
				if (this.XBlocks[i] > this.maxX)
				{
					this.maxX = this.XBlocks[i];
				}
				if (this.YBlocks[i] < this.minY)
				{
					this.minY = this.YBlocks[i];
				}
				if (this.YBlocks[i] > this.maxY)
				{
					this.maxY = this.YBlocks[i];
				}
			}
		}

		/// <summary>
		/// This is a linear scan over every block; the first matching pair returns true.
		/// </summary>
		public bool ContainsBlock(short x, short y)
		{
			for (int i = 0; i < this.GetBlockCount(); i++)
			{
				if (this.XBlocks[i] == x && this.YBlocks[i] == y)
				{
					return true;
				}
			}
			return false;
		}

		public Rect GetBlockRect()
		{
			return new Rect((double)this.GetMinX(), (double)this.GetMinY(), (double)(this.GetMaxX() - this.GetMinX() + 1), (double)(this.GetMaxY() - this.GetMinY() + 1));
		}

		public Rect GetRelativeRect()
		{
			// GetDescriptionRect returns Rect.Empty when no description is set, which is what
			// makes this fall back to the block box.
			if (!this.GetDescriptionRect().IsEmpty)
			{
				return this.GetDescriptionRect();
			}
			// The values are normalized by frame size: with minX 4, maxX 11 and frameWidth 40, X
			// is 0.1 and Width is 0.2.
			return new Rect((double)this.GetMinX() / (double)this.frameWidth, (double)this.GetMinY() / (double)this.frameHeight, (double)(this.GetMaxX() - this.GetMinX() + 1) / (double)this.frameWidth, (double)(this.GetMaxY() - this.GetMinY() + 1) / (double)this.frameHeight);
		}

		/// <summary>
		/// Each side moves out by width × ratio, truncated, and the result is clamped to the frame.
		/// With width 10 and ratio 0.25, minX 5 becomes 3 and maxX 14 becomes 16, but never more
		/// than frameWidth − 1.
		/// </summary>
		public void Inflate(double ratio)
		{
			int width = this.maxX - this.minX + 1;
			int height = this.maxY - this.minY + 1;
			this.minX = (short)Math.Max(0, (int)this.minX - (int)((double)width * ratio));
			this.minY = (short)Math.Max(0, (int)this.minY - (int)((double)height * ratio));
			this.maxX = (short)Math.Min((int)(this.frameWidth - 1), (int)this.maxX + (int)((double)width * ratio));
			this.maxY = (short)Math.Min((int)(this.frameHeight - 1), (int)this.maxY + (int)((double)height * ratio));
		}
	}
}

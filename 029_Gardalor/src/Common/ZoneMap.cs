/*
 * A zone mask: a byte grid of cells, a Guid id, and tolerance, sensitivity and opacity values that
 * every setter clamps to [0, 1]. Constructors that don't receive cells create a 1×1 grid, so
 * CellData is never null once built. Resample scales the grid into ScaledCells by stretching every
 * cell equal to 1 over its share of the target, and it rebuilds only when the requested size
 * differs from the last one.
 */
using System;
using System.Runtime.CompilerServices;



namespace Gardalor.Common
{                                        
	public partial class ZoneMap
	{               
		public byte[,] GetCells()
		{
			return this.CellData;
		}

		public void SetCells(byte[,] cells)
		{
			CellData = cells;
			// Width is the column count (dimension 1) and Height is the row count (dimension 0).
			Width = CellData.GetLength(1);
			Height = CellData.GetLength(0);
		}

		public int GetWidth()
		{
			return this.Width;
		}

		public int GetHeight()
		{
			return this.Height;
		}

		public float GetSensitivity()
		{
			return this.Sensitivity;
		}

		/// <summary>
		/// Out-of-range input is clamped: 1.4 becomes 1 and −0.2 becomes 0.
		/// </summary>
		public void SetSensitivity(float sensitivity)
		{
			this.Sensitivity = sensitivity;
			if (this.Sensitivity > 1f)
			{
				this.Sensitivity = 1f;
			}
			if (this.Sensitivity < 0f)
			{
				this.Sensitivity = 0f;
			}
		}

		public float GetOpacity()
		{
			return this.Opacity;
		}

		public void SetOpacity(float opacity)
		{
			this.Opacity = opacity;
			if (this.Opacity > 1f)
			{
				this.Opacity = 1f;
			}
			if (this.Opacity < 0f)
			{
				this.Opacity = 0f;
			}
		}

		public float GetTolerance()
		{
			return this.Tolerance;
		}

		public void SetTolerance(float tolerance)
		{
			this.Tolerance = tolerance;
			if (this.Tolerance > 1f)
			{
				this.Tolerance = 1f;
			}
			if (this.Tolerance < 0f)
			{
				this.Tolerance = 0f;
			}
		}

		public Guid GetId()
		{
			return this.id;
		}

		private void SetId(Guid value)
		{
			this.id = value;
		}

		public ZoneMap()
		{
			this.InitializeCells();
			// The defaults are sensitivity 0, opacity 0 and tolerance 0.3.
			this.ResetParameters();
			this.SetId(Guid.NewGuid());
		}

		public ZoneMap(float tolerance, float sensitivity, float opacity)
		{
			this.InitializeCells();
			this.SetTolerance(tolerance);
			this.SetSensitivity(sensitivity);
			this.SetOpacity(opacity);
			this.SetId(Guid.NewGuid());
		}

		public ZoneMap(byte[,] cells, float tolerance, float sensitivity, float opacity, Guid zoneId)
		{
			this.SetCells(cells);
			this.SetTolerance(tolerance);
			this.SetSensitivity(sensitivity);
			this.SetOpacity(opacity);
			this.SetId(zoneId);
		}

		public void ClearCells()
		{
			for (int i = 0; i < this.Height; i++)
			{
				for (int j = 0; j < this.Width; j++)
				{
					this.CellData[i, j] = 0;
				}
			}
		}

		private void ResetParameters()
		{
			this.Sensitivity = 0f;
			this.Opacity = 0f;
			this.Tolerance = 0.3f;
		}

		private void InitializeCells()
		{
			// The 1×1 grid gives Resample a valid [0, 0] element to pin. OnCellsCreated is a
			// partial hook, and the call does nothing unless another part of the class implements
			// it.
			this.SetCells(new byte[1, 1]);
			this.OnCellsCreated();
		}

		partial void OnCellsCreated();

		public unsafe void Resample(int width, int height)
		{
			// If the size matches the previous call, ScaledCells is left as it is.
			if (width != this.scaledWidth || height != this.scaledHeight)
			{
				this.ScaledCells = new byte[height, width];
				this.scaledWidth = width;
				this.scaledHeight = height;
				// A rectangular array is stored row by row, so stepping the source pointer by one
				// walks the cells in [row, column] order.
				fixed (byte* sourceStart = &this.CellData[0, 0])
				{
					byte* source = sourceStart;
					fixed (byte* targetStart = &this.ScaledCells[0, 0])
					{
						byte* target = targetStart;
						for (int row = 0; row < this.Height; row++)
						{
							for (int column = 0; column < this.Width; column++)
							{
								if (*source == 1)
								{
									// Edges use floor for the start and ceiling for the end, so
									// neighbouring cells may overlap but leave no gap. For
									// example, with Width 2 and scaledWidth 5, column 0 fills x 0
									// to 2 and column 1 fills x 2 to 4.
									int left = (int)Math.Floor(this.scaledWidth * (double)column / (double)this.Width);
									int right = (int)Math.Ceiling(this.scaledWidth * (double)(column + 1) / (double)this.Width);
									int top = (int)Math.Floor(this.scaledHeight * (double)row / (double)this.Height);
									int bottom = (int)Math.Ceiling(this.scaledHeight * (double)(row + 1) / (double)this.Height);
									int y = top;
									// The line pointer starts at the first pixel of row top and
									// moves down one scaled row per pass.
									byte* line = target + top * this.scaledWidth;
									while (y < bottom)
									{
										for (int x = left; x < right; x++)
										{
											line[x] = 1;
										}
										y++;
										line += this.scaledWidth;
									}
								}
								source++;
							}
						}
					}
				}
			}
		}


		
		protected byte[,] CellData;
		
		protected int Width;
		
		protected int Height;
		
		protected float Opacity;
		
		protected float Sensitivity;
		
		protected float Tolerance;

		public byte[,] ScaledCells;
		
		private int scaledWidth;
		
		private int scaledHeight;
		
		private Guid id;
	}
}

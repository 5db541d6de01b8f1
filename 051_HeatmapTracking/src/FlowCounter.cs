using System.Linq;
using System.Collections.Generic;
using System;
using System.Drawing;
using PluginContracts;

namespace HeatmapTracking
{
	/// <summary>
	/// Keeps a belt of rows: each frame the rows shift up, and the bottom filled row is grouped
	/// into signed blobs by flow direction. Blobs near the bottom of the belt are turned into in
	/// and out counts.
	/// </summary>
	public class FlowCounter
	{
		readonly CellLayout cellLayout;

		FrameState passData;
		
		readonly double densityParam; 
		private readonly HeatmapAccumulator opFlow;
		readonly int height, movementMatrixHeight, minCellHeightPerKernel, cellSizePerKernelDimensions, ignorezone;
		int nBelt;
		/// <summary>
		/// Indexed [row, column]. Zero means no blob, positive ids mark cells with positive flow
		/// and negative ids mark cells with negative flow.
		/// </summary>
		private long[,] movementMatrix;
		
		/// <summary>
		/// currentIdx only grows and previousIdx only shrinks, so positive and negative blob ids
		/// never collide and are never reused while this instance lives.
		/// </summary>
		long currentIdx, previousIdx;
		
		System.Windows.Size imageSize;
		int debugFrameNum;
		System.Windows.Size lastGateSize;

		readonly int kernelWidthDefault = 4;

		public FlowCounter(CellLayout cellLayout, int width, double threshold, HeatmapAccumulator opFlow)
		{
			this.cellLayout = cellLayout;
			this.opFlow = opFlow;

			// The "width" argument is the number of columns in each belt row. The rest of the
			// class calls it height.
			this.height = width;
			movementMatrixHeight = opFlow.WindowLength();
			
			movementMatrix = new long[opFlow.WindowLength(), this.height];
			
			nBelt = opFlow.Filled();

			currentIdx = 0; previousIdx = 0;

			densityParam = threshold;

			// Blob size limits
			minCellHeightPerKernel = 8;
			cellSizePerKernelDimensions = 24;
			// The ignore zone is capped at movementMatrixHeight - 1, so at least one row stays
			// countable. A two-row window, for example, gives a zone of 1, not 4.
			ignorezone = Math.Min(movementMatrixHeight - 1, 4); // number of rows in conveer to skip at the bottom of belt
			imageSize = new System.Windows.Size();
		}

		public void SetImageSize(int w, int h)
		{
			imageSize.Width = w;
			imageSize.Height = h;
		}

		/// <summary>
		/// Do the actual Calculations
		/// </summary>
		public TrackingResult ProcessFrame(FrameState p, int filledRows)
		{
			passData = p;

			nBelt = filledRows;

			// Shift the belt by one row
			PeopleCountingUtils.ShiftRowsUp(ref movementMatrix, height, movementMatrixHeight);

			ClearBottomRow();

			// Get the lowest row
			FindBlobs();
			debugFrameNum++;
			
			var result = CountPeople();
			result.FrameSize = lastGateSize;
			return result;
		}

		private void ClearBottomRow()
		{
			// This is a flat offset into a row-major 2D array: row nBelt - 1 begins at element
			// (nBelt - 1) * height. nBelt must be at least 1, otherwise the offset is negative and
			// Array.Clear throws.
			Array.Clear(movementMatrix, (nBelt - 1) * height, height);
		}

		private void FindBlobs()
		{
			// Find row of interest
			// In "Belt", 4 rows are considered the "gate" - let's use the bottom line.
			for (int col = 0; col < height; col++)
			{
				// Only the bottom filled row seeds blobs. Flood fill labels the rows above it
				// through neighbours.
				var point = new Point { X = col, Y = nBelt - 1 };
				
				// If the cell was already checked, skip it. This prevents reprocessing the same blob
				if (movementMatrix[point.Y, point.X] == 0)
					FindBlobAround(point);
			}
		}

		/// <summary>
		/// Find connected group of "cells"
		/// </summary>
		private void FindBlobAround(Point point)
		{
			var neighbors = GetNeighbors(point);
			// The first nonzero id among the neighbours is used. When a new cell touches two
			// existing blobs, the other id is left in place, so the blobs are not merged.
			var blobId = GetBlobId(neighbors); // ID (in the matrix) already taken by some already-processed neighbors

			// The seed cell is written even when the blob turns out too small. If blobId is 0 it
			// stays unlabelled and can be checked again.
			movementMatrix[point.Y, point.X] = blobId;

			// Minimal size
			if (neighbors.Count < minCellHeightPerKernel)
				return;

			// A new id is created only after the minimum size check passes, so small groups do not
			// use up ids.
			if (blobId == 0)
			{
				blobId = GetNewBlobId(point);
			}

			foreach (var neighbor in neighbors)
			{
				movementMatrix[neighbor.Y, neighbor.X] = blobId;
			}

			var filledNeighbors = neighbors.ToList();
			// Breadth-first flood fill. filledNeighbors stops a cell from being queued twice, and
			// Contains makes each step linear in the blob size.
			while (neighbors.Count > 0)
			{
				var item = neighbors[0];
				var list = GetNeighbors(item);

				// If a neighbor wasn't counted yet, count it
				foreach (var neighbor in list)
				{
					if (!filledNeighbors.Contains(neighbor))
					{
						neighbors.Add(neighbor);
						filledNeighbors.Add(neighbor);
					}

					// Cells that were already visited are overwritten again with blobId. This also
					// relabels cells that belonged to a different blob id.
					movementMatrix[neighbor.Y, neighbor.X] = blobId;
				}

				neighbors.Remove(item);
			}
		}

		/// <summary>
		/// Try to find ID of the blob (cells connected) the <paramref name="neighbors"/> belong to
		/// </summary>
		private long GetBlobId(List<Point> neighbors)
		{
			if (neighbors == null)
				return 0;

			foreach (var point in neighbors)
			{
				var val = movementMatrix[point.Y, point.X];

				if (val != 0) return val;
			}
			return 0;
		}

		/// <summary>
		/// Get coordinates of <paramref name="point"/> neighbors
		/// </summary>
		List<Point> GetNeighbors(Point point)
		{
			var res = new List<Point>();

			var minY = Math.Max(0, point.Y - kernelWidthDefault);
			// The row bound is nBelt, not the matrix height, so rows past the filled part of the
			// belt are never treated as neighbours.
			var maxY = Math.Min(nBelt, point.Y + kernelWidthDefault + 1);

			var minX = Math.Max(0, point.X - kernelWidthDefault);
			var maxX = Math.Min(height, point.X + kernelWidthDefault + 1);

			for (int i = minY; i < maxY; i++)
			{
				for (int j = minX; j < maxX; j++)
				{
					if (CheckNeighbor(point.Y, point.X, i, j))
					{
						res.Add(new Point { Y = i, X = j });
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Check if the cell is a neighbor to the current one
		/// </summary>
		bool CheckNeighbor(int y1, int x1, int y2, int x2)
		{
			// Euclidean distance
			if (GeometryHelpers.GridDistance(x1, y1, x2, y2) >= kernelWidthDefault) return false;
			// we should check signs also
			return opFlow.Heatmap()[y1, x1] * opFlow.Heatmap()[y2, x2] > 0;
		}

		/// <summary>
		/// Generate new ID for the blob
		/// </summary>
		long GetNewBlobId(Point point)
		{
			// positive id for positive points
			if (opFlow.Heatmap()[point.Y, point.X] > 0)
			{
				return ++currentIdx;
			}

			// negative id for negative points
			return --previousIdx;
		}

		TrackingResult CountPeople()
		{
			var peopleCounts = new TrackingResult { InCount = 0, OutCount = 0 };

			// If the filled part of the belt is no deeper than the ignore zone, there is no row
			// left to count, and the result is zero in and zero out.
			if (nBelt <= ignorezone) return peopleCounts;

			// count only blobs in bottom iteons of convay, ignore others (from further iterations)
			var bottomBlobs = GetBlobs(nBelt - ignorezone - 1);

			// Count all bottom blobs - determine which moves and count amount of people they contain.
			foreach (var blob in bottomBlobs)
			{
				bool signedID = blob > 0;
				// A positive id means positive flow. It counts as Out when that matches the
				// configured forward direction, and as In otherwise.
				bool movement = signedID == passData.GetForward();

				int people = 0;


				var sqSize = GetCellNum(blob);

				if (sqSize >= cellSizePerKernelDimensions)
				{
					// A blob is "stuck" when none of its cells are in the ignore zone rows,
					// meaning it has fully moved past the bottom.
					if (isStuckBlob(blob))
					{
						people = GetPeopleFromCell(blob, movement);
					}

					// Oversized blobs are counted only if the stuck check did not already count
					// them. They are then removed, so later frames cannot count them again.
					if (TooBigBlob(blob) && people == 0)
					{
						// drop this blob
						people = GetPeopleFromCell(blob, movement);

						DropThisBlob(blob);
					}

					// Blobs are counted at conveyor edge, but some people might've left the frame by now.
					if (movement)
						peopleCounts.OutCount += people; // Leaving via top boundary
					else
						peopleCounts.InCount += people; // Leaving via bottom boundary
				}
			}

			return peopleCounts;
		}
		
		private double GetAverageWidthInGate(long blob)
		{
			var temporalNum = GetCellTemporalNum(blob);

			double res = 0;

			// Adds the strongest flow magnitude of each of the last temporalNum rows above the
			// ignore zone. The start is clamped to row 0.
			for (int i = Math.Max(nBelt - ignorezone - temporalNum, 0); i < nBelt - ignorezone; i++)
			{
				double width = CellWidthAtHeightMinus1(i, blob);

				res = res + width;
			}

			return res / 1.7;
		}

		bool TooBigBlob(long blob)
		{
			double kernelSize;
			// Uses the smaller side of the inflated frame size, scaled to pixels.
			// GetPeopleFromCell uses the larger side.
			if (passData.GetFrameSize().Width < passData.GetFrameSize().Height)
			{
				kernelSize = passData.GetFrameSize().Width * imageSize.Width;
			}
			else
			{
				kernelSize = passData.GetFrameSize().Height * imageSize.Height;
			}

			return GetAverageWidthInGate(blob) > kernelSize;
		}

		double CellWidthAtHeightMinus1(int height, long blob)
		{
			double res = 0;
			for (int i = 0; i < this.height; i++)
			{
				if (movementMatrix[height, i] == blob)
				{
					if (Math.Abs(opFlow.Heatmap()[height, i]) > res)
					{
						res = Math.Abs(opFlow.Heatmap()[height, i]);
					}
				}
			}

			return res;
		}
		int GetCellTemporalNum(long blob)
		{
			int ret = 0;

			// Counts the rows that contain the blob, not the cells. The break stops after the
			// first match in each row.
			for (int i = 0; i < nBelt - ignorezone; i++)
			{
				for (int j = 0; j < height; j++)
				{
					if (movementMatrix[i, j] == blob)
					{
						ret++;
						break;
					}
				}
			}
			
			return ret;
		}
		void DropThisBlob(long blob)
		{
			for (int i = 0; i < nBelt - ignorezone; i++)
			{
				for (int j = 0; j < height; j++)
				{
					// Reset points with matching IDs for blobs we've already counted
					if (movementMatrix[i, j] == blob)
					{
						movementMatrix[i, j] = 0;
						// The heatmap cells are zeroed too, so CheckNeighbor cannot join these
						// cells into a new blob.
						opFlow.Heatmap()[i, j] = 0;
					}
				}
			}
		}
		int GetPeopleFromCell(long blob, bool movement)
		{
			System.Windows.Size kernelCellWidthHeigth = GetCellSizes(blob);
			
			var gateSize = GetGateSize(kernelCellWidthHeigth);

			var peopleGateSize = new System.Windows.Size(
				gateSize.Width * imageSize.Width,
				gateSize.Height * imageSize.Height);

			if (peopleGateSize.Width > 0 && peopleGateSize.Height > 0 &&
			    Math.Max(peopleGateSize.Width, peopleGateSize.Height) / Math.Min(peopleGateSize.Width, peopleGateSize.Height) < 2)
			{
				// Update indicative people gate size
				lastGateSize = gateSize;
			}

			double kernelSize;
			if (passData.GetFrameSize().Width > passData.GetFrameSize().Height)
			{
				kernelSize = passData.GetFrameSize().Width * imageSize.Width;
			}
			else
			{
				kernelSize = passData.GetFrameSize().Height * imageSize.Height;
			}

			if (movement)
			{
				// For the forward direction only, the reference size is scaled by densityParam.
				kernelSize = kernelSize * densityParam;
			}

			// Roughly count number of people along the cell's median line
			var width = kernelCellWidthHeigth.Width;
			// The ratio of the blob's middle-line width to the person size maps to a count. For
			// example, a ratio of 0.8 gives 1 person, 1.5 gives 2, and anything above 2.3 is
			// capped at 3. A ratio of 0.5 or less gives 0.
			var peopleBeltCoeff = width / kernelSize;

			int peopleBelt = 0;
			if (peopleBeltCoeff > 0.5)
			{
				peopleBelt = 1;
			}
			if (peopleBeltCoeff > 1.2)
			{
				peopleBelt = 2;
			}
			if (peopleBeltCoeff > 2.3) // "Safety check" measure - cap maximum number of people per one blob
			{
				peopleBelt = 3;
			}

			return peopleBelt;
		}

		System.Windows.Size GetGateSize(System.Windows.Size kernelCellSizes)
		{
			var gateSize = new System.Windows.Size();

			if (GeometryHelpers.IsMostlyHorizontal(passData.GetFirstPoint(), passData.GetSecondPoint(), cellLayout.GetCellWidth(), cellLayout.GetCellHeight()))
			{
				gateSize.Width = kernelCellSizes.Width / cellLayout.GetCellWidth();
				gateSize.Height = kernelCellSizes.Height / cellLayout.GetCellHeight();
			}
			else
			{
				gateSize.Height = kernelCellSizes.Width / cellLayout.GetCellHeight();
				gateSize.Width = kernelCellSizes.Height / cellLayout.GetCellWidth();
			}

			return gateSize;
		}
		System.Windows.Size GetCellSizes(long blob)
		{
			// Points parallel to belts direction
			var minYs = new int[nBelt - ignorezone];
			
			for (int i = 0; i < nBelt - ignorezone; ++i)
			{
				var row = new long[this.height];
				// BlockCopy works in bytes, and each long is 8 bytes, so this copies row i of the
				// row-major matrix.
				Buffer.BlockCopy(movementMatrix, i * this.height * 8, row, 0, this.height * 8);
				var indexOfMin = Array.IndexOf(row, blob);
				var lastIndexOfMin = Array.LastIndexOf(row, blob);
				// The span between the first and last column of the blob in this row. Gaps inside
				// the span count, and a row with a single cell gives 0.
				minYs[i] = indexOfMin != -1 ? lastIndexOfMin - indexOfMin : 0;
			}

			var point1 = new System.Windows.Point();
			point1.X = passData.GetFirstPoint().X * imageSize.Width;
			point1.Y = passData.GetFirstPoint().Y * imageSize.Height;

			var point2 = new System.Windows.Point();
			point2.X = passData.GetSecondPoint().X * imageSize.Width;
			point2.Y = passData.GetSecondPoint().Y * imageSize.Height;

			var distance = GeometryHelpers.Distance(point1, point2);

			// Middle line length
			var width = minYs.Max() * distance / this.height;

			var avg = GetAverageWidthInGate(blob);
			
			var Height = avg;

			return new System.Windows.Size
			{
				Width = width, Height = Height
			};
		}
		bool isStuckBlob(long blob)
		{
			for (int i = nBelt - ignorezone; i < nBelt; i++)
			{
				for (int j = 0; j < height; j++)
				{
					if (movementMatrix[i, j] == blob)
					{
						return false;
					}
				}
			}

			return true;
		}

		int GetCellNum(long blob)
		{
			int ret = 0;

			for (int i = 0; i < nBelt - ignorezone; i++)
			{
				for (int j = 0; j < height; j++)
				{
					if (movementMatrix[i, j] == blob)
					{
						ret++;
					}
				}
			}

			return ret;
		}
		List<long> GetBlobs(int height)
		{
			var resultedList = new List<long>();

			// Rows outside the filled belt give an empty list instead of throwing.
			if (height < 0 || height >= nBelt)
			{
				return resultedList;
			}

			for (int i = 0; i < this.height; i++)
			{
				var val = movementMatrix[height, i];
				if (val != 0 && !resultedList.Contains(val))
				{
					resultedList.Add(val);
				}
			}

			return resultedList;
		}

		public int Estimate(double[] countMaxs, DateTime curTime, AnalysisContext context)
		{
			// Always returns 0.
			return 0;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis;
using CommonTools.Algorithms.Tracking;

namespace NeuralInference
{
    internal static class CostMatrixBuilder
    {
        public static int[,] Build(
            Func<Trajectory, Detection, int> costFunction,
            IReadOnlyList<ObjectTracker> trackers,
            IReadOnlyList<Detection> detections)
        {
            // Rows are detections and columns are trackers, so solver row matches index trackers
            // by detection.
            var matrix = new int[detections.Count, trackers.Count];

            for (var trackerIndex = 0; trackerIndex < trackers.Count; trackerIndex++)
            {
                var trajectory = trackers[trackerIndex].Trajectory();
                for (var detectionIndex = 0; detectionIndex < detections.Count; detectionIndex++)
                {
                    var detection = detections[detectionIndex];
                    matrix[detectionIndex, trackerIndex] = costFunction(trajectory, detection);
                }
            }

            // Padding makes the matrix square for the solver; padded rows or columns stand for no
            // real match.
            if (trackers.Count != detections.Count) matrix = ExpandToSquare(matrix);

            return matrix;
        }

        /// <summary>
        ///     If we don't have N trajectories and N detected area correspondingly, than we can expand the matrix to
        ///     the square size (i.e. in case if we have L - number of predicted trajectories and K - number of detected areas,
        ///     and L > K, we will fill (L - K) column of the cost matrix with a large values
        ///     The same idea is valid if it is required to expand the matrix by rows.)
        /// </summary>
        private static int[,] ExpandToSquare(int[,] matrix)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            int[,] expanded;
            int column, fillRow, sourceRow;

            if (columns < rows)
            {
                expanded = new int[rows, rows];
                for (column = 0; column < rows; column++)
                    if (column >= columns)
                        for (fillRow = 0; fillRow < rows; fillRow++)
                            expanded[fillRow, column] = 1000;
                    else
                        for (sourceRow = 0; sourceRow < rows; sourceRow++)
                            expanded[sourceRow, column] = matrix[sourceRow, column];

                return expanded;
            }

            // Rows are padded up to the column count; 1000 costs in the new rows mark trackers
            // left without a detection.
            var result = new int[columns, columns];
            for (var row = 0; row < columns; row++)
                if (row >= rows)
                    for (var fillColumn = 0; fillColumn < columns; fillColumn++)
                        result[row, fillColumn] = 1000;
                else
                    for (var sourceColumn = 0; sourceColumn < columns; sourceColumn++)
                        result[row, sourceColumn] = matrix[row, sourceColumn];

            return result;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using CommonTools.Algorithms.Tracking;
using Gardalor.Analysis;

namespace NeuralInference
{
    /// <summary>
    ///     Implements the Hungarian algorithm that will be used for the trajectories matching 
    /// </summary>
    internal sealed class HungarianSolver
    {
        /// <summary>
        ///     M x N cost matrix (M - number of rows (predicted areas), N - number of columns (detected areas))
        /// </summary>
        private readonly int[,] _costMatrix;

        private int _infinity;
        private int _size;

        /// <summary>
        ///     M x N cost matrix is represented by MxN bipartite graph.
        /// </summary>
        private int[] _rowLabels;
        private int[] _columnLabels;
        private bool[] _rowsInTree;
        private bool[] _columnsInTree;
        private int[] _rowMatches;
        private int[] _columnMatches;
        private int _matchedCount;
        private int[] _slack;
        private int[] _slackRows;
        private int[] _previousRows;

        /// <summary>
        ///     Initializes a new instance of the <see cref="HungarianSolver" /> class.
        /// </summary>
        /// <param name="costMatrix">The matrix of the detected area intersection-over-union values for the predicted trajectories.</param>
        public HungarianSolver(int[,] costMatrix)
        {
            _costMatrix = costMatrix;
        }

        public int[] Solve()
        {
            // Taken from the row count; the square check below returns null for any non-square
            // matrix.
            _size = _costMatrix.GetLength(0);
            _rowLabels = new int[_size];
            _columnLabels = new int[_size];
            _rowsInTree = new bool[_size];
            _columnsInTree = new bool[_size];
            _rowMatches = new int[_size];
            _columnMatches = new int[_size];
            _slack = new int[_size];
            _slackRows = new int[_size];
            _previousRows = new int[_size];
            _infinity = int.MaxValue;

            // Step 0:
            // Initialization
            ResetMatches();

            // Check if cost matrix is square (NxN).
            // No optimization can be done if cost matrix isn't square.
            if (_size != _costMatrix.GetLength(1)) return null;

            // Step 1:
            // Take row and column minimum values as the initial labels.
            InitLabels();

            // Step 2:
            // The algorithm is done if we have one assignment for all rows.
            _matchedCount = 0;

            // Initial assignment, try zeros in the reduced matrix.
            InitialAssignment();

            var queue = new Queue<int>();

            // Each pass adds one matched pair, so the loop runs at most size minus the initial
            // match count.
            while (_matchedCount != _size)
            {
                queue.Clear();

                // Step 3: 
                // Select labels of the rows and columns.
                ResetTree();

                var root = 0;
                int row;
                var column = 0;

                // Check all unassigned rows
                row = 0;
                for (; row < _size; row++)
                    if (_rowMatches[row] == -1)
                    {
                        queue.Enqueue(row);
                        root = row;
                        // -2 marks the tree root; the trace-back loop stops on it.
                        _previousRows[row] = -2;
                        _rowsInTree[row] = true;
                        break;
                    }

                int previousColumn;
                int index;

                // The current row corresponds to the -1 assignment.
                for (index = 0; index < _size; index++)
                {
                    // Slack is the reduced cost, cost minus both labels. It stays non-negative
                    // while the labels remain feasible.
                    _slack[index] = _costMatrix[root, index] - _rowLabels[root] - _columnLabels[index];
                    _slackRows[index] = root; // initialize augmenting path tree starting at root
                }

                while (true)
                {
                    // Take rows from the queue for processing
                    while (queue.Count != 0)
                    {
                        row = queue.Dequeue();

                        // take column not in the tree that has a zero reduced cost for the row:
                        column = 0;

                        for (; column < _size; column++)
                            if (_costMatrix[row, column] == _rowLabels[row] + _columnLabels[column] && !_columnsInTree[column])
                            {
                                if (_columnMatches[column] == -1)
                                    // Augmenting path is found!
                                    break;

                                _columnsInTree[column] = true;
                                queue.Enqueue(_columnMatches[column]);
                                AddToTree(_columnMatches[column], row);
                            }

                        if (column < _size) break;
                    }

                    // The inner break only leaves the queue loop; this one leaves the search once
                    // an augmenting path is found.
                    if (column < _size) break;

                    // Step 4: 
                    // Add zeros by changing the labels.
                    UpdateLabels();

                    column = 0;
                    while (column < _size)
                    {
                        if (!_columnsInTree[column] && _slack[column] == 0)
                        {
                            if (_columnMatches[column] == -1)
                            {
                                // Augmenting path is found.
                                row = _slackRows[column];
                                break;
                            }

                            _columnsInTree[column] = true;

                            if (!_rowsInTree[_columnMatches[column]])
                            {
                                queue.Enqueue(_columnMatches[column]);
                                AddToTree(_columnMatches[column], _slackRows[column]);
                            }
                        }

                        column++;
                    }

                    if (column < _size) break;
                }

                // Step 5(starting at the end): 
                // Augment the matching.
                // Update matching between row and column
                _matchedCount++;

                // Flips the alternating path from the free column back to the root, matching one
                // more row.
                var pathRow = row;
                var pathColumn = column;

                // Trace back path till we reach the start.
                while (pathRow != -2)
                {
                    previousColumn = _rowMatches[pathRow];

                    // Assign row to column
                    _columnMatches[pathColumn] = pathRow;
                    _rowMatches[pathRow] = pathColumn;

                    // Trace back path
                    pathRow = _previousRows[pathRow];
                    pathColumn = previousColumn;
                }
            }

            // Assignment reached the final NxN!
            return _rowMatches;
        }

        private void ResetMatches()
        {
            for (var i = 0; i < _size; i++)
            {
                _rowMatches[i] = -1;
                _columnMatches[i] = -1;
            }
        }

        private void ResetTree()
        {
            for (var i = 0; i < _size; i++)
            {
                _rowsInTree[i] = false;
                _columnsInTree[i] = false;
            }
        }

        private void InitLabels()
        {
            // Subtract row minimum from each row.
            for (var i = 0; i < _size; i++)
            {
                // Row label is the row minimum, e.g. row [4,2,7] gives 2; the scan stops early on
                // 0 because costs are assumed non-negative.
                var num = _costMatrix[i, 0];

                for (var j = 0; j < _size; j++)
                {
                    if (_costMatrix[i, j] < num) num = _costMatrix[i, j];

                    if (num == 0)
                        // Short-circuit loop
                        break;
                }

                _rowLabels[i] = num;
            }

            // Subtract column minimum from each column.
            for (var j = 0; j < _size; j++)
            {
                // Column label is the minimum of the row-reduced column, so every reduced cost
                // starts at zero or above.
                var num = _costMatrix[0, j] - _rowLabels[0];

                for (var i = 0; i < _size; i++)
                {
                    if (_costMatrix[i, j] - _rowLabels[i] < num)
                        num = _costMatrix[i, j] - _rowLabels[i];
                    if (num == 0)
                        // Short-circuit loop
                        break;
                }

                _columnLabels[j] = num;
            }
        }

        private void UpdateLabels()
        {
            // int.MaxValue stands for no slack found; columns not in the tree always give a
            // smaller value.
            var value = _infinity;

            for (var j = 0; j < _size; j++)
                if (!_columnsInTree[j] && value > _slack[j])
                    value = _slack[j];

            for (var j = 0; j < _size; j++)
            {
                // Add difference to labels
                if (_rowsInTree[j])
                    _rowLabels[j] = _rowLabels[j] + value;

                // Subtract difference from columns
                if (_columnsInTree[j])
                    _columnLabels[j] = _columnLabels[j] - value;
                else
                    _slack[j] = _slack[j] - value;
            }
        }

        private void AddToTree(int row, int previousRow)
        {
            _rowsInTree[row] = true;
            _previousRows[row] = previousRow;

            var label = _rowLabels[row];

            for (var j = 0; j < _size; j++)
                if (_costMatrix[row, j] - label - _columnLabels[j] < _slack[j])
                {
                    _slack[j] = _costMatrix[row, j] - label - _columnLabels[j];
                    _slackRows[j] = row;
                }
        }

        private void InitialAssignment()
        {
            for (var i = 0; i < _size; i++)
                for (var j = 0; j < _size; j++)
                    if (_costMatrix[i, j] == _rowLabels[i] + _columnLabels[j] && _columnMatches[j] == -1)
                    {
                        _rowMatches[i] = j;
                        _columnMatches[j] = i;
                        _matchedCount++;
                        break;
                    }
        }
    }
}

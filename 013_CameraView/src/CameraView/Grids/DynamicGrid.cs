/*
 * Lays out camera views in a Grid whose shape comes from a GridTypes value, with some cells
 * enlarged to cover a square block of neighbours. Each added control is wrapped in a
 * DraggableGridItem. Callers pass a sequential view number, and GetInsertNumber turns it into a
 * cell index by skipping cells covered by enlarged blocks; this is the inverse of
 * GridTypesHelper.GetNumber. UpdatePositions stores each wrapper's pixel centre and corners for
 * the current size. cc_Moved uses these values to swap two wrappers and their hosted controls,
 * then raises Rearranged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CameraView.Localization;
using CydaTra.Utils;

namespace CameraView.Grids
{
    public partial class DynamicGrid
    {
        private GridTypes _gridType;
        /// <summary>
        /// Top-left cell indexes (row * Columns + column) of the enlarged cells; each covers a
        /// block of (_span + 1) by (_span + 1) cells.
        /// </summary>
        private int[] _spannedNumbers = new int[] {};
        private int _span;
        private int _rows;
        private int _columns;

        public event EventHandler Rearranged;

        public DynamicGrid(GridTypes gridType)
        {
            InitializeComponent();
            SetGridType(gridType);
        }

        public GridTypes GridType
        {
            get { return _gridType; }
        }

        /// <summary>
        /// Setting Rows or Columns discards and rebuilds the definitions as equal star-sized
        /// tracks; existing children keep their Grid.Row and Grid.Column values against the new
        /// set.
        /// </summary>
        public int Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                LayoutRoot.RowDefinitions.Clear();
                for (int i = 0; i < _rows; i++)
                    LayoutRoot.RowDefinitions.Add(new RowDefinition());
            }
        }

        public int Columns
        {
            get { return _columns; }
            set
            {
                _columns = value;
                LayoutRoot.ColumnDefinitions.Clear();
                for (int i = 0; i < _columns; i++)
                    LayoutRoot.ColumnDefinitions.Add(new ColumnDefinition());
            }
        }


        /// <summary>
        /// Walks cell indexes from 0; each index inside an enlarged block, other than the block's
        /// own top-left cell, pushes the target one cell further, and the loop bound grows with it.
        /// Example, GridType6 (3 columns, span 1, spanned {0}, covered cells 1, 3 and 4): number 1
        /// skips cell 1 and returns 2. Number 2 skips 1, 3 and 4 and returns 5. Number 3 returns 6,
        /// which is row 2, column 0.
        /// </summary>
        private int GetInsertNumber(int number)
        {
            int insertNumber = number;

            for (int count = 0; count <= insertNumber; count++) 
            {
                insertNumber += _spannedNumbers.Count(spannedCell => count > spannedCell
                    && ((count - spannedCell)%Columns) < _span + 1
                    && ((count - spannedCell)/Columns) < _span + 1);
            }

            return insertNumber;
        }

        public void AddChild(UserControl control, int number)
        {
            // View 0 goes straight to cell 0. GetInsertNumber(0) would also give 0, since no count
            // is greater than a spanned index there.
            if (number == 0)
            {
                AddChildToCell(control, number);
            }
            else
                AddChildToCell(control, GetInsertNumber(number));
        }

        /// <summary>
        /// Handles a wrapper's Moved event. The drop point is the wrapper's stored Center shifted
        /// by its current translation. The first other wrapper whose area contains that point swaps
        /// places with the dragged one; the break stops the search there.
        /// </summary>
        void cc_Moved(object sender, EventArgs e)
        {
            try
            {
                var draggableGridItem = sender as DraggableGridItem;

                if (draggableGridItem == null) return;
                foreach (var oc in LayoutRoot.Children)
                {
                    var item = oc as DraggableGridItem;
                    if (item == null) continue;
                    if (item == draggableGridItem) continue;
                    if (!item.ContainsPoint(new Point(draggableGridItem.Center.X + draggableGridItem.LocalTranslateTransform.X,
                                                      draggableGridItem.Center.Y + draggableGridItem.LocalTranslateTransform.Y)))
                        continue;

                    // Row, column and both spans are exchanged together, so when an enlarged item
                    // is moved onto a single cell, it hands its span to that cell's item.
                    var col1 = Grid.GetRow(draggableGridItem);
                    var row1 = Grid.GetColumn(draggableGridItem);
                    var rowspan1 = Grid.GetRowSpan(draggableGridItem);
                    var colspan1 = Grid.GetColumnSpan(draggableGridItem);

                    var rowspan2 = Grid.GetRowSpan(item);
                    var colspan2 = Grid.GetColumnSpan(item);
                    var col2 = Grid.GetRow(item);
                    var row2 = Grid.GetColumn(item);

                    Grid.SetRow(draggableGridItem, col2);
                    Grid.SetColumn(draggableGridItem, row2);
                    Grid.SetRowSpan(draggableGridItem, rowspan2);
                    Grid.SetColumnSpan(draggableGridItem, colspan2);

                    Grid.SetRow(item, col1);
                    Grid.SetColumn(item, row1);
                    Grid.SetRowSpan(item, rowspan1);
                    Grid.SetColumnSpan(item, colspan1);

                    // The hosted controls carry the same attached Grid values as their wrappers
                    // (set in AddChild), so they are swapped too to stay in step;
                    // GridTypesHelper.GetNumber reads a control's own row and column.
                    var child1 = draggableGridItem.GetChildren()[0] as UserControl;
                    var child2 = item.GetChildren()[0] as UserControl;

                    Grid.SetRow(child1, col2);
                    Grid.SetColumn(child1, row2);
                    Grid.SetRowSpan(child1, rowspan2);
                    Grid.SetColumnSpan(child1, colspan2);

                    Grid.SetRow(child2, col1);
                    Grid.SetColumn(child2, row1);
                    Grid.SetRowSpan(child2, rowspan1);
                    Grid.SetColumnSpan(child2, colspan1);
                    
                    // Centres and corners are recomputed from the new cells before Rearranged
                    // fires, so the next hit-test uses the swapped layout.
                    UpdatePositions();

                    if (Rearranged != null) Rearranged(this, new EventArgs());
                    break;
                }
            }catch(Exception ex)
            {
                SLogger.LogException(ex);
            }
        }

        private void AddChildToCell(UserControl control, int number)
        {
            // Row-major mapping: with 4 columns, cell 9 is row 2, column 1.
            var row = number / Columns;
            var column = number % Columns;
            AddChild(control, row, column);
        }

        private void AddChild(UserControl control, int row, int column)
        {
            var cc = new DraggableGridItem();
            cc.Moved += cc_Moved;
            cc.StartDragging += grid_StartDragging;

            cc.AddChild(control);
            LayoutRoot.Children.Add(cc);

            // A control gets a span only when its cell is one of the top-left cells in
            // _spannedNumbers; e.g. GridType8 (span 2) makes cell 0 a 3 by 3 block.
            foreach (var number in _spannedNumbers)
                if (row*Columns + column == number)
                {
                    Grid.SetColumnSpan(control, 1 + _span);
                    Grid.SetRowSpan(control, 1 + _span);

                    Grid.SetColumnSpan(cc, 1 + _span);
                    Grid.SetRowSpan(cc, 1 + _span);
                }

            Grid.SetRow(control, row);
            Grid.SetColumn(control, column);

            Grid.SetRow(cc, row);
            Grid.SetColumn(cc, column);
        }
        
        /// <summary>
        /// Positions are refreshed when a drag starts, so hit-testing uses the grid's current size,
        /// which may differ from its size at Loaded.
        /// </summary>
        private void grid_StartDragging(object sender, EventArgs e)
        {
            UpdatePositions();
        }

        /// <summary>
        /// Looks for the wrapper whose first child is the control; if none matches, the control
        /// itself is removed as a direct child.
        /// </summary>
        public void RemoveChild(UserControl control)
        {
            var wrapper = LayoutRoot.Children.OfType<DraggableGridItem>()
                .FirstOrDefault(item => item.GetChildren()[0] as UserControl == control);
            if (wrapper != null)
                LayoutRoot.Children.Remove(wrapper);
            else
                LayoutRoot.Children.Remove(control);
        }

        private void SetGridType(GridTypes gridType)
        {
            _gridType = gridType;
            Rows = GridTypesHelper.GetRows(gridType);
            Columns = GridTypesHelper.GetColumns(gridType);
            _span = GridTypesHelper.GetSpan(gridType);
            _spannedNumbers = GridTypesHelper.GetSpannedCells(gridType);
        }

        public void ClearChildren()
        {
            LayoutRoot.Children.Clear();
        }

        /// <summary>
        /// Cell size is the grid's actual size divided evenly by the track counts. Center is the
        /// middle of the item's top-left cell only, while Corner2 extends across its spans.
        /// Example: a 900 by 600 grid with 3 columns and 3 rows, and an item at row 0, column 0
        /// with span 2, gives Center (150, 100), Corner1 (0, 0) and Corner2 (600, 400).
        /// </summary>
        public void UpdatePositions()
        {
            int rowCount = LayoutRoot.RowDefinitions.Count;
            int colCount = LayoutRoot.ColumnDefinitions.Count;

            foreach (var child in LayoutRoot.Children)
            {
                var item = child as DraggableGridItem;
                if (item == null) continue;

                var row = Grid.GetRow(item);
                var col = Grid.GetColumn(item);
                var rownum = Grid.GetRowSpan(item);
                var colnum = Grid.GetColumnSpan(item);
                item.Center = new Point(LayoutRoot.ActualWidth / colCount * col + LayoutRoot.ActualWidth / colCount * 0.5,
                                   LayoutRoot.ActualHeight / rowCount * row + LayoutRoot.ActualHeight / rowCount * 0.5);
                
                item.Corner1 = new Point(LayoutRoot.ActualWidth / colCount * col, 
                                         LayoutRoot.ActualHeight / rowCount * row);
                
                item.Corner2 = new Point(LayoutRoot.ActualWidth / colCount * (col + colnum), 
                                         LayoutRoot.ActualHeight / rowCount * (row + rownum));
            }
        }

        /// <summary>
        /// ActualWidth and ActualHeight are zero before layout, so positions are first computed
        /// once the grid has loaded.
        /// </summary>
        private void LayoutRoot_OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdatePositions();
        }
    }
}

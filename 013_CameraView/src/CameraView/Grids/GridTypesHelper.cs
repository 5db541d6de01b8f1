/*
 * Central lookup table for grid layouts. Every per-type fact the grid code uses (label, view
 * capacity, image name, row and column counts, enlarged cells and their span) comes from a switch
 * over GridTypes here. Equal-size types derive rows and columns as the ceiling of the square root
 * of their capacity and have no enlarged cells; other types list theirs explicitly. GetNumber maps
 * a control's cell back to a sequential view number, matching DynamicGrid's forward mapping. The
 * ChannelNum methods pick from a list the first layout large enough for a channel count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using CameraView.Localization;

namespace CameraView.Grids
{
    public static class GridTypesHelper
    {
        public static int MaxGridTypesInClient = 10;

        /// <summary>
        /// Built anew on each read, so changes to a returned list do not affect later reads. The
        /// order is ascending capacity (1, 4, 6, 6, 7, 8, 9, 10, 13, 16), which
        /// GetGridTypeByChannelNum relies on.
        /// </summary>
        public static List<GridTypes> GridTypesAllowedByDefault
        {
            get
            {
                List<GridTypes> types = new List<GridTypes>();
                types.Add(GridTypes.GridType1);

                types.Add(GridTypes.GridType4);
                types.Add(GridTypes.GridType6);
                types.Add(GridTypes.GridType3x2);
                types.Add(GridTypes.GridType7);
                types.Add(GridTypes.GridType8);
                types.Add(GridTypes.GridType9);
                types.Add(GridTypes.GridType10);
                types.Add(GridTypes.GridType13);
                types.Add(GridTypes.GridType16);

                return types;
            }
           
        }

        public static List<GridTypes> GridTypesLocked
        {
            get
            {
                List<GridTypes> types = new List<GridTypes>();
                types.Add(GridTypes.GridType1);
                return types;
            }
        }

        /// <summary>
        /// 3x2 and 4x2 share the labels of GridType6 and GridType8; any unlisted value falls back
        /// to the GridType1 label.
        /// </summary>
        public static string TypeDescription(GridTypes type)
        {
            switch (type)
            {
                case GridTypes.GridType1:
                    return Localization.Localization.GridType1;

                case GridTypes.GridType2:
                    return Localization.Localization.GridType2;

                case GridTypes.GridType4:
                    return Localization.Localization.GridType4;

                case GridTypes.GridType6:
                case GridTypes.GridType3x2:
                    return Localization.Localization.GridType6;

                case GridTypes.GridType7:
                    return Localization.Localization.GridType7;

                case GridTypes.GridType8:
                case GridTypes.GridType4x2:
                    return Localization.Localization.GridType8;

                case GridTypes.GridType9:
                    return Localization.Localization.GridType9;

                case GridTypes.GridType10:
                    return Localization.Localization.GridType10;

                case GridTypes.GridType12:
                    return Localization.Localization.GridType12;

                case GridTypes.GridType13:
                    return Localization.Localization.GridType13;

                case GridTypes.GridType16:
                    return Localization.Localization.GridType16;

                case GridTypes.GridType20:
                    return Localization.Localization.GridType20;

                case GridTypes.GridType24:
                    return Localization.Localization.GridType24;

                case GridTypes.GridType25:
                    return Localization.Localization.GridType25;

                case GridTypes.GridType36:
                    return Localization.Localization.GridType36;

                case GridTypes.GridType64:
                    return Localization.Localization.GridType64;

                case GridTypes.GridType100:
                    return Localization.Localization.GridType100;
            }
            return Localization.Localization.GridType1;
        }

        public static string TypeDescriptionShort(GridTypes type)
        {
            return "";
        }

        /// <summary>
        /// Any unlisted value counts as capacity 1.
        /// </summary>
        public static int TypeCapacity(GridTypes type)
        {
            switch (type)
            {
                case GridTypes.GridType1:
                    return 1;

                case GridTypes.GridType2:
                    return 2;

                case GridTypes.GridType4:
                    return 4;

                case GridTypes.GridType6:
                case GridTypes.GridType3x2:
                    return 6;

                case GridTypes.GridType7:
                    return 7;

                case GridTypes.GridType8:
                case GridTypes.GridType4x2:
                    return 8;

                case GridTypes.GridType9:
                    return 9;

                case GridTypes.GridType10:
                    return 10;

                case GridTypes.GridType12:
                    return 12;

                case GridTypes.GridType13:
                    return 13;

                case GridTypes.GridType16:
                    return 16;

                case GridTypes.GridType20:
                    return 20;

                case GridTypes.GridType24:
                    return 24;

                case GridTypes.GridType25:
                    return 25;

                case GridTypes.GridType36:
                    return 36;

                case GridTypes.GridType64:
                    return 64;

                case GridTypes.GridType100:
                    return 100;
            }
            return 1;
        }

        /// <summary>
        /// Unlike the labels, 3x2 and 4x2 have their own image names; GridButton builds the
        /// Images/Grids file names from these.
        /// </summary>
        public static string ImageName(GridTypes type)
        {
          switch (type)
            {
                case GridTypes.GridType1:
                    return "1";

                case GridTypes.GridType2:
                    return "2";

                case GridTypes.GridType4:
                    return "4";

                case GridTypes.GridType3x2:
                    return "3x2";

                case GridTypes.GridType6:
                    return "6";

                case GridTypes.GridType7:
                    return "7";

                case GridTypes.GridType4x2:
                    return "4x2";

                case GridTypes.GridType8:
                    return "8";

                case GridTypes.GridType9:
                    return "9";

                case GridTypes.GridType10:
                    return "10";

                case GridTypes.GridType12:
                    return "12";

                case GridTypes.GridType13:
                    return "13";

                case GridTypes.GridType16:
                    return "16";

                case GridTypes.GridType20:
                    return "20";

                case GridTypes.GridType24:
                    return "24";

                case GridTypes.GridType25:
                    return "25";

                case GridTypes.GridType36:
                    return "36";

                case GridTypes.GridType64:
                    return "64";

                case GridTypes.GridType100:
                    return "100";
            }
            return "1";
        }
        
        /// <summary>
        /// These are the square layouts, whose rows equal columns and which have no span:
        /// capacities 1, 4, 9, 16, 25, 36, 64 and 100.
        /// </summary>
        public static bool IsEqualSizeGrid(GridTypes type)
        {
            switch (type)
            {
                case GridTypes.GridType1:
                case GridTypes.GridType4:
                case GridTypes.GridType9:
                case GridTypes.GridType16:
                case GridTypes.GridType25:
                case GridTypes.GridType36:
                case GridTypes.GridType64:
                case GridTypes.GridType100:
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Insertion sort by capacity: each type is placed after every entry whose capacity is up
        /// to its own, so ties keep their enum order. GridTypeUnknown is left out.
        /// </summary>
        public static List<GridTypes> SortedGridTypes
        {
            get
            {
                List<GridTypes> types = new List<GridTypes>();
                foreach (GridTypes gt in Enum.GetValues(typeof(GridTypes)))
                {
                    if(gt == GridTypes.GridTypeUnknown) continue;
                    
                    int index = 0;
                    for (int i = 0; i < types.Count; i++)
                    {
                        if(TypeCapacity(types[i]) > TypeCapacity(gt)) break;
                        index++;
                    }
                    types.Insert(index, gt);
                }
                return types;
            }
        }

        /// <summary>
        /// Returns the first type in list order whose capacity is at least num, or the last type
        /// when none is large enough, so the list is expected in ascending capacity. With the
        /// default list, 5 gives GridType6, 11 gives GridType13 and 20 gives GridType16.
        /// </summary>
        public static GridTypes GetGridTypeByChannelNum(int num, List<GridTypes> availableGridTypes = null)
        {
            if (availableGridTypes == null) 
                availableGridTypes = GridTypesAllowedByDefault;
            
            // First() throws on an empty list.
            GridTypes result = availableGridTypes.First();
            foreach (GridTypes gridType in availableGridTypes)
            {
                result = gridType;
                if (num <= TypeCapacity(gridType))
                    return gridType;
            }
            return result;
        }

        /// <summary>
        /// Same search limited to equal-size types. If none fits, the last equal-size type in the
        /// list is returned; if the list has no equal-size type at all, its first entry is. With
        /// the default list, 10 channels skip 1, 4 and 9 and give GridType16.
        /// </summary>
        public static GridTypes GetEqualSizeGridTypeByChannelNum(int num, List<GridTypes> availableGridTypes)
        {
            GridTypes result = availableGridTypes.First();

            foreach (GridTypes gridType in availableGridTypes)
            {
                if (IsEqualSizeGrid(gridType))
                {
                    result = gridType;
                    if (num <= TypeCapacity(gridType))
                        return gridType;
                }
            }
            return result;
        }

        /// <summary>
        /// Span is how many extra rows and columns an enlarged cell covers. GridType6 is a 3 by 3
        /// grid with one 2 by 2 block, giving 9 - 4 + 1 = 6 views; GridType8 is 4 by 4 with one 3
        /// by 3 block, giving 16 - 9 + 1 = 8.
        /// </summary>
        public static int GetSpan(GridTypes gridType)
        {
            if (IsEqualSizeGrid(gridType)) return 0;
            switch (gridType)
            {
                case GridTypes.GridType6:
                case GridTypes.GridType7:
                case GridTypes.GridType10:
                case GridTypes.GridType13:
                    return 1;
                case GridTypes.GridType8:
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Returns top-left cell indexes in row-major order. GridType7 puts 2 by 2 blocks at cells
        /// 0, 2 and 8 of a 4 by 4 grid, giving 16 - 12 + 3 = 7 views; GridType10 uses cells 0 and
        /// 2, giving 16 - 8 + 2 = 10.
        /// </summary>
        public static int[] GetSpannedCells(GridTypes gridType)
        {
            if (IsEqualSizeGrid(gridType)) return new int[] {};
            switch (gridType)
            {
                case GridTypes.GridType6:
                    return new int[] { 0 };
                case GridTypes.GridType7:
                    return new int[] {0, 2, 8};
                case GridTypes.GridType8:
                    return new int[] { 0 };
                case GridTypes.GridType10:
                    return new int[] { 0, 2 };
                case GridTypes.GridType13:
                    return new int[] { 0 };
            }
            return new int[] { };
        }

        /// <summary>
        /// Equal-size types use ceil(sqrt(capacity)), e.g. 16 gives 4 and 100 gives 10; types not
        /// listed in either branch give 0.
        /// </summary>
        public static int GetColumns(GridTypes gridType)
        {
            if(IsEqualSizeGrid(gridType))
            {
                int allNum = TypeCapacity(gridType);
                int cols = (int) Math.Ceiling(Math.Sqrt(allNum));
                return cols;
            }
            else
            switch (gridType)
            {
                case GridTypes.GridType2:
                    return 2;
                case GridTypes.GridType4x2:
                case GridTypes.GridType8:
                case GridTypes.GridType12:
                case GridTypes.GridType10:
                case GridTypes.GridType13:
                case GridTypes.GridType7:
                    return 4;
                case GridTypes.GridType6:
                case GridTypes.GridType3x2:
                    return 3;
                case GridTypes.GridType20:
                    return 5;
                case GridTypes.GridType24:
                    return 6;
            }
            return 0;
        }

        /// <summary>
        /// Mirrors GetColumns; together they give the track counts, e.g. GridType3x2 is 2 rows by 3
        /// columns and GridType24 is 4 rows by 6 columns.
        /// </summary>
        public static int GetRows(GridTypes gridType)
        {
            if (IsEqualSizeGrid(gridType))
            {
                int allNum = TypeCapacity(gridType);
                int rows = (int)Math.Ceiling(Math.Sqrt(allNum));
                return rows;
            }
            else
                switch (gridType)
                {
                    case GridTypes.GridType2:
                        return 1;
                    case GridTypes.GridType4x2:
                    case GridTypes.GridType3x2:
                        return 2;
                    case GridTypes.GridType6:
                    case GridTypes.GridType12:
                        return 3;
                    case GridTypes.GridType8:
                    case GridTypes.GridType7:
                    case GridTypes.GridType10:
                    case GridTypes.GridType13:
                    case GridTypes.GridType20:
                    case GridTypes.GridType24:
                        return 4;
                }
            return 0;
        }

        /// <summary>
        /// Inverse of DynamicGrid's GetInsertNumber. It converts the control's row and column to a
        /// row-major cell index, then subtracts how many cells up to that index lie inside enlarged
        /// blocks, not counting each block's top-left cell. Example, GridType6: a control at row 1,
        /// column 2 has index 5; cells 1, 3 and 4 are covered, so it is view 2.
        /// </summary>
        public static int GetNumber(GridTypes gridType, UserControl uc)
        {
            int span = 0;
            int gridSpan = GetSpan(gridType);
            int[] gridSpannedNumbers = GetSpannedCells(gridType);
            int gridCols = GetColumns(gridType);

            int ucRow = Grid.GetRow(uc);
            int ucCol = Grid.GetColumn(uc);

            int ucNumber = ucRow * gridCols + ucCol;

            for (int count = 0; count <= ucNumber; count++)
            {
                foreach (var spannedCell in gridSpannedNumbers)
                {
                    if (count > spannedCell && ((count - spannedCell)%gridCols) < (gridSpan + 1) && ((count - spannedCell)/gridCols) < (gridSpan + 1))
                    { span++;}
                }
            }

            span = ucNumber - span;
            return span;
        }

        /// <summary>
        /// Rounds up, so the cells can add up to slightly more than the parent's width; e.g. 1000
        /// pixels over 3 columns gives 334.
        /// </summary>
        public static int GetCellWidth(UserControl parent, GridTypes gridType, UserControl uc)
        {
            return (int) Math.Ceiling(parent.ActualWidth / GetColumns(gridType));
        }

        /// <summary>
        /// Height is rounded up the same way, divided by GetRows.
        /// </summary>
        public static int GetCellHeight(UserControl parent, GridTypes gridType, UserControl uc)
        {
            return (int)Math.Ceiling(parent.ActualHeight / GetRows(gridType));
        }
    }
} 

/*
 * Holds the selected grid layout, which is GridType6 unless set. For each default-allowed layout
 * it also keeps a map from int keys to channel Guids, which starts out empty.
 */
using System;
using System.Collections.Generic;

namespace CameraView.Grids
{
    public class GridConfig
    {
        private GridTypes _gridType = GridTypes.GridType6;

        public GridTypes GridType
        {
            get { return _gridType; }
            set { _gridType = value; }
        }

        public Dictionary<GridTypes, Dictionary<int, Guid>> GridsChannels = new Dictionary<GridTypes, Dictionary<int, Guid>>();

        public GridConfig()
        {
            foreach (GridTypes gridType in GridTypesHelper.GridTypesAllowedByDefault)
            {
            
                GridsChannels.Add(gridType, new Dictionary<int, Guid>());
            }
        }

     
    }
}

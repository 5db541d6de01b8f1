/*
 * Holds a zone as a coarse grid of bytes, where 1 marks a cell inside the zone, together with a
 * name and a Guid. Constructors create a default 40 by 30 grid or a given size filled with ones,
 * or clone a supplied grid. ClearMap, FillMap and IsMapEmpty walk the grid. InitPixelMap projects
 * the grid onto a finer pixel grid of a requested size and rebuilds it only when that size
 * changes. Arrays are indexed [row, column], so the first dimension is the height.
 */
using System;
using Gardalor.Common;

namespace GUISDK
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class ZoneBase
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Guid Id { get; set; }

        #region Map

        /// <summary>
        /// Indexed [y, x]. mapWidth and mapHeight mirror its second and first dimensions, and every
        /// loop relies on them matching the array.
        /// </summary>
        protected byte[,] map;
        protected int mapWidth;
        protected int mapHeight;

        public byte[,] Map
        {
            get
            {
                return map;
            }

            set
            {
                // MapWidth and MapHeight follow the size of the assigned grid.
                if (map == null)
                {
                    map = new byte[value.GetLength(0), value.GetLength(1)];
                    mapWidth = map.GetLength(1);
                    mapHeight = map.GetLength(0);
                }
                // Stores a clone, so later changes to the caller's array do not reach the zone;
                // width and height are then read back from the clone.
                map = (byte[,]) value.Clone();
                mapWidth = map.GetLength(1);
                mapHeight = map.GetLength(0);
            }
        }

        public int MapWidth
        {
            get { return mapWidth; }
        }

        public int MapHeight
        {
            get { return mapHeight; }
        }

        #endregion

        #region PixelMap

        /// <summary>
        /// Filled by InitPixelMap. _pixelMapWidth and _pixelMapHeight record the size it was built
        /// for and start at 0, so the first call with a non-zero size builds it.
        /// </summary>
        public byte[,] pixelMap;
        private int _pixelMapWidth;
        private int _pixelMapHeight;

        #endregion PixelMap

        public ZoneBase()
        {
            // Размер карты по умолчанию
            mapWidth = 40;
            mapHeight = 30;

            map = new byte[mapHeight, mapWidth];
            FillMap();
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Unlike the other constructors, this one leaves Id at its default value.
        /// </summary>
        public ZoneBase(int width, int height)
        {
            mapWidth = width;
            mapHeight = height;

            map = new byte[mapHeight, mapWidth];
            FillMap();
        }
        
        /// <summary>
        /// A non-null grid goes through the Map setter, so it is cloned and the size is taken from
        /// it. A null grid falls back to the default 40 by 30 grid filled with ones.
        /// </summary>
        public ZoneBase(byte[,] map)
        {
            if (map != null)
            {
                Map = map;
            }
            else
            {
                // Размер карты по умолчанию
                mapWidth = 40;
                mapHeight = 30;

                this.map = new byte[mapHeight, mapWidth];
                FillMap();
            }
            Id = Guid.NewGuid();
        }

        public void ClearMap()
        {
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    map[y, x] = 0;
                }
            }
        }

        public void FillMap()
        {
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    map[y, x] = 1;
                }
            }
        }

        public bool IsMapEmpty()
        {
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    // Only cells equal to 1 count as occupied; any other value is treated as
                    // empty.
                    if (map[y, x] == 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Инициализации карты пикселей
        /// </summary>
        /// <param name="pixelsWidth">Ширина карты пикселей</param>
        /// <param name="pixelsHeight">Высота карты пикселей</param>
        public void InitPixelMap(int pixelsWidth, int pixelsHeight)
        {
            // Rebuilds only when the requested size differs from the stored one. A repeat call
            // with the same size keeps the existing pixel map, even if the grid has changed since
            // it was built.
            if ((pixelsWidth != _pixelMapWidth) || (pixelsHeight != _pixelMapHeight))
            {
                pixelMap = new byte[pixelsHeight, pixelsWidth];
                _pixelMapWidth = pixelsWidth;
                _pixelMapHeight = pixelsHeight;

                for (int ym = 0; ym < mapHeight; ym++)
                {
                    for (int xm = 0; xm < mapWidth; xm++)
                    {
                        if (map[ym, xm] == 1)
                        {
                            // Each occupied cell covers pixels from the floor of its start edge to
                            // the ceiling of its end edge. With 100 pixels over 40 columns, column
                            // 0 covers pixels 0 to 2 and column 1 covers floor(2.5)=2 to
                            // ceil(5)=5, that is pixels 2, 3 and 4. Neighbouring cells therefore
                            // overlap on a shared fractional pixel instead of leaving a gap.
                            int pxStart = (int)Math.Floor((double)_pixelMapWidth * xm / mapWidth);
                            int pxEnd = (int)Math.Ceiling((double)_pixelMapWidth * (xm + 1) / mapWidth);
                            int pyStart = (int)Math.Floor((double)_pixelMapHeight * ym / mapHeight);
                            int pyEnd = (int)Math.Ceiling((double)_pixelMapHeight * (ym + 1) / mapHeight);
                            
                            for (int yp = pyStart; yp < pyEnd; yp++)
                            {
                                for (int xp = pxStart; xp < pxEnd; xp++)
                                {
                                    pixelMap[yp, xp] = 1;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

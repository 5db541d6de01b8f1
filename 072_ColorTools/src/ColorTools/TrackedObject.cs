using System;

namespace ColorTools
{
    /// <summary>
    /// A tracked object as a pixel mask (rows x columns, non-zero = object) with its id.
    /// </summary>
    public class TrackedObject
    {
        private readonly Guid id;
        private readonly byte[,] mask;

        public TrackedObject(Guid id, byte[,] mask)
        {
            this.id = id;
            this.mask = mask;
        }

        public Guid GetId()
        {
            return id;
        }

        public byte[,] GetMask()
        {
            return mask;
        }

        public int GetWidth()
        {
            return mask.GetLength(1);
        }

        public int GetHeight()
        {
            return mask.GetLength(0);
        }
    }
}

/*
 * Exposes a row-major float matrix through a MatrixHeader. It either wraps a header that already
 * points at data, or pins a managed array and points a new header at it.
 */
namespace Analysis.Bricks.Interop
{
    using Analysis.Bricks;

    public class NativeFloatMatrix : NativeViewBase<MatrixHeader>
    {
        private PinnedBuffer buffer;

        /// <summary>
        /// Copies the header's fields, including its data pointer, without taking ownership; buffer
        /// stays null, so ReleaseHandles frees nothing.
        /// </summary>
        internal unsafe NativeFloatMatrix(MatrixHeader header)
        {
            this.mfjmxIhPTUW = new MatrixHeader { XnNmZHL4CYk = header.XnNmZHL4CYk, nmAmZgFcMZF = header.nmAmZgFcMZF, U0VmZMtHELv = header.U0VmZMtHELv };
        }

        public unsafe NativeFloatMatrix(int rows, int columns, float[] values)
        {
            this.buffer = new PinnedBuffer(values);
            this.mfjmxIhPTUW = new MatrixHeader { XnNmZHL4CYk = rows, nmAmZgFcMZF = columns, U0VmZMtHELv = (float*)this.buffer.GetAddress() };
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetRows()
        {
            return this.mfjmxIhPTUW.XnNmZHL4CYk;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetColumns()
        {
            return this.mfjmxIhPTUW.nmAmZgFcMZF;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe float ReadAt(int index)
        {
            return this.mfjmxIhPTUW.U0VmZMtHELv[index];
        }

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe float ReadCell(int row, int column)
        {
            // Row-major index: with 4 columns, row 2, column 1 reads element 1 + 2 * 4 = 9.
            // Neither reader checks bounds.
            return this.mfjmxIhPTUW.U0VmZMtHELv[column + (row * this.mfjmxIhPTUW.nmAmZgFcMZF)];
        }

        protected override void ReleaseHandles()
        {
            if (this.buffer != null)
            {
                this.buffer.Dispose();
                // Nulling the buffer makes a second call do nothing.
                this.buffer = null;
            }
        }
    }
}

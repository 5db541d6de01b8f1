/*
 * Wraps a native processing stage. UpdateFrom hands an input view to ProcessorNative.Update and
 * records the UpdateState it returns, and GetUpdateState reports that recorded value.
 * CreateSnapshot asks the native side for the current result and has the derived class turn it
 * into a view through BuildView. CurrentState is the only state kept here and stays Preparing
 * until the first update.
 */
namespace Analysis.Bricks.Interop
{
    using Analysis.Bricks;
    using System;

    public abstract class AnalysisStageBase<TNative, TInput, TOutput> : StructPinningBase<TNative> where TNative: struct where TInput: struct where TOutput: struct
    {
        protected UpdateState CurrentState = UpdateState.Preparing;

        public unsafe virtual void UpdateFrom(NativeViewBase<TInput> input)
        {
            // The converted input is pinned so its address stays fixed while Update reads it, and
            // the finally block frees the pin even if Update throws.
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(MarshalHelper.IZQmkkLRfW0<TInput>(input.mfjmxIhPTUW, 0x10f53fb0), System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                PixelValue* value = (PixelValue*)MarshalHelper.LRxmkG6qeQL(handle.AddrOfPinnedObject());
                CurrentState = ProcessorNative.Update(this.handle, value);
            }
            finally
            {
                handle.Free();
            }
        }

        public virtual UpdateState GetUpdateState()
        {
            return CurrentState;
        }

        public virtual unsafe NativeViewBase<TOutput> CreateSnapshot()
        {
            PackedRecord record = MarshalHelper.IZQmkkLRfW0<TOutput>(System.Activator.CreateInstance<TOutput>(), 0x20066c80);
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(record, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                IntPtr ptr = MarshalHelper.LRxmkG6qeQL(handle.AddrOfPinnedObject());
                ProcessorNative.GetUpdateResult(this.handle, (PixelCell*) ptr);
                MarshalHelper.cPNmkxnnZPr<TOutput>(ref record, 0x20066c80);
                PixelCell* cell = (PixelCell*) ptr;
                // BuildView runs while the record is still pinned, and the pin is freed on return,
                // so an override must copy what it needs out of cell rather than keep the pointer.
                return BuildView(cell);
            }
            finally
            {
                handle.Free();
            }
        }

        protected abstract unsafe NativeViewBase<TOutput> BuildView(PixelCell* cell);
    }
}

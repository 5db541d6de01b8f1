using System;
using System.Runtime.InteropServices;

namespace Analysis.Bricks.Interop
{
	#region Conveyor

	/// <summary>
	/// Processes input data with a native processor.
	/// </summary>
	public abstract class ProcessorBase<TParams, TInput, TOutput> : StructPinningBase<TParams>
		where TParams : struct
		where TInput : struct
		where TOutput : struct
	{
		/// <summary>
		/// Reinterprets the native output buffer as a view of TOutput.
		/// </summary>
		protected abstract unsafe NativeViewBase<TOutput> WrapResult(HandleWrapper* result);

		/// <summary>
		/// Apply the processor to the supplied data and get result.
		/// </summary>
		/// <param name="data">The data to process.</param>
		/// <returns>Result of processing.</returns>
		public virtual unsafe NativeViewBase<TOutput> Execute(NativeViewBase<TInput> data)
		{
			// Input is pinned for the whole Process call; its packed header is skipped so native
			// code sees the structure body.
			GCHandle input = GCHandle.Alloc(MarshalHelper.Pack<TInput>(data.Data, 284225776), GCHandleType.Pinned);
			try
			{
				BlockHeader* header = (BlockHeader*)(void*)MarshalHelper.GetSizeForAnalysis(input.AddrOfPinnedObject());
				// A default TOutput is packed with a marker value that is checked after the call,
				// so an overrun or a wrong result type is detected.
				PackedRecord record = MarshalHelper.Pack<TOutput>(Activator.CreateInstance<TOutput>(), 536805376);
				GCHandle output = GCHandle.Alloc(record, GCHandleType.Pinned);
				try
				{
					HandleWrapper* result = (HandleWrapper*)(void*)MarshalHelper.GetSizeForAnalysis(output.AddrOfPinnedObject());
					// After Process the check verifies size and marker before the result is
					// wrapped, so a malformed result throws instead of being returned.
					ProcessorNative.Process(handle, header, result);
					MarshalHelper.GetValueForMemoryCheck<TOutput>(ref record, 536805376);
					return WrapResult(result);
				}
				finally
				{
					output.Free();
				}
			}
			finally
			{
				input.Free();
			}
		}

		/// <summary>
		/// Releases a result of processing.
		/// </summary>
		/// <param name="result">The result to release.</param>
		public virtual unsafe void ReleaseResult(NativeViewBase<TOutput> result)
		{
			// The result is packed with the same marker as in Execute, so DisposeResult gets the
			// same layout and the check afterwards is meaningful.
			PackedRecord record = MarshalHelper.Pack<TOutput>(result.Data, 536805376);
			GCHandle pinned = GCHandle.Alloc(record, GCHandleType.Pinned);
			try
			{
				HandleWrapper* data = (HandleWrapper*)(void*)MarshalHelper.GetSizeForAnalysis(pinned.AddrOfPinnedObject());
				ProcessorNative.DisposeResult(handle, data);
				MarshalHelper.GetValueForMemoryCheck<TOutput>(ref record, 536805376);
			}
			finally
			{
				pinned.Free();
			}
		}
	}

	#endregion
}

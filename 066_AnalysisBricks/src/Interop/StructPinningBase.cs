/*
 * Creates a native handle from option values by packing them, pinning the record and passing its
 * address past the 4-byte header to CreateHandle.
 */
using System.Runtime.InteropServices;

namespace Analysis.Bricks.Interop
{
	#region Sources

	/// <summary>
	/// Creates the native handle from pinned option structure.
	/// </summary>
	public abstract class StructPinningBase<TParams> : NativeHandleBase where TParams : struct
	{
		public virtual unsafe void Initialize(TParams parameters)
		{
			GCHandle pinned = GCHandle.Alloc(MarshalHelper.Pack<TParams>(parameters, 252645135), GCHandleType.Pinned);
			try
			{
				IndexValue* data = (IndexValue*)(void*)MarshalHelper.GetSizeForAnalysis(pinned.AddrOfPinnedObject());
				// The pin is freed right after this call returns, so the pointer is only valid
				// during CreateHandle.
				handle = CreateHandle(data);
			}
			finally
			{
				pinned.Free();
			}
		}
	}

	#endregion
}

/*
 * Native-layout pointer and byte length of model data, passed to InitBigDetector.
 */
using System.Runtime.InteropServices;

namespace FireDetection
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DetectorConfig
    {
        public unsafe byte* ModelData;

        public int ModelSize;
    }
}

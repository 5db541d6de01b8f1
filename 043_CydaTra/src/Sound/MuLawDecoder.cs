using System.Linq;

namespace CydaTra.Sound
{
    public static class MuLawDecoder
    {
        #region Lookup table

        private static short[] muLawToPcmMap;
        
        #endregion 

        #region Constructor

        /// <summary>
        /// The table is built once at type initialization so that each decode is a single array
        /// access.
        /// </summary>
        static MuLawDecoder()
        {
            muLawToPcmMap = new short[256];
            for (byte b = 0; b < 255; b++ ) muLawToPcmMap[b] = decode(b);
        }
	
	    #endregion

        #region Private decoder

        /// <summary>
        /// Worked examples: 0xFF inverts to 0, with exponent 0 and mantissa 0. That gives
        /// ((16&lt;&lt;1)+1)&lt;&lt;2 = 132, and subtracting the bias of 132 yields 0. 0x00 inverts
        /// to 0xFF, with the sign set, exponent 7 and mantissa 15. That gives (63&lt;&lt;9)-132 =
        /// 32124, so the result is -32124.
        /// </summary>
        private static short decode(byte mulaw)
        {
            // According to CCITT recomendation, u-LAW is represented as one's compliment,
            // i.e. all the bits must be inversed first
            mulaw = (byte)~mulaw;
            // Calculate components
            int sign = (mulaw & 0x80);
            // Bits 4-6 hold the segment exponent 0..7, and the low four bits hold the step within
            // the segment.
            int exponent = (mulaw & 0x7F) >> 4;
            int mantissa = (mulaw & 0x0F);
            // Compose 16-bit sample
            mantissa |= 0x0010;
            mantissa <<= 1;
            mantissa += 0x0001;
            mantissa <<= (exponent + 2);
            mantissa -= 0x0084;
            // Result is signed word (fill with ones if sign is set)
            return (short)(sign == 0 ? mantissa : -mantissa);
        }
	
	    #endregion	

        #region Public methods

        /// <summary>
        /// Converts a single mulaw sample to short
        /// </summary>
        /// <param name="mulaw"></param>
        /// <returns></returns>
        public static short MuLawDecode(byte mulaw)
        {
            return muLawToPcmMap[mulaw];
        }

        /// <summary>
        /// Converts the contents of the data buffer from mulaw u-Law format to PCM.
        /// </summary>
        /// <param name="data">[IN] data buffer with the input data</param>
        public static short[] MuLawDecode(byte[] data)
        {
            int count = data.Length;
            short[] decoded = new short[count];
            for (int i = 0; i < count; i++) decoded[i] = muLawToPcmMap[data[i]];
            return decoded;
        }

        /// <summary>
        /// Converts the contents of the sample buffer from mulaw u-Law format to PCM.
        /// </summary>
        /// <param name="data">[IN] data buffer with the input data</param>
        /// <param name="decoded">[OUT] decoded data buffer</param>
        public static void MuLawDecode(byte[] data, out short[] decoded)
        {
            int count = data.Length;
            decoded = new short[count];
            for (int i = 0; i < count; i++) decoded[i] = muLawToPcmMap[data[i]];
        }

        /// <summary>
        /// Converts the contents of the sample buffer from mulaw u-Law format to PCM.
        /// </summary>
        /// <param name="data">[IN] data buffer with the input data</param>
        /// <param name="decoded">[OUT] decoded data buffer</param>
        public static void MuLawDecode(byte[] data, out byte[] decoded)
        {
            int count = data.Length;
            decoded = new byte[count * 2];
            for (int i = 0; i < count; i++)
            {
                // Writes the low byte first, giving little-endian 16-bit PCM. The output is twice
                // the input length.
                decoded[2 * i] = (byte)(muLawToPcmMap[data[i]] & 0xFF);
                decoded[2 * i + 1] = (byte)(muLawToPcmMap[data[i]] >> 8);
            }
        }

        #endregion
    }
}

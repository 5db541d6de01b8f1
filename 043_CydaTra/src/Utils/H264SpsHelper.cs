using System;
using System.Collections.Generic;

namespace CydaTra.Utils
{
    /// <summary>
    /// Picture size from the sequence parameter set (NAL type 7) of an Annex B H.264 frame.
    /// Width and Height stay 0 when the frame holds no readable SPS.
    /// </summary>
    public class H264SpsHelper
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        private static readonly HashSet<int> HighProfiles = new HashSet<int> { 100, 110, 122, 244, 44, 83, 86, 118, 128, 138, 139, 134, 135 };

        private byte[] _rbsp;
        private int _bitPos;

        public static H264SpsHelper Read(byte[] frame)
        {
            var helper = new H264SpsHelper();
            if (frame == null)
                return helper;
            int start = FindSps(frame);
            if (start < 0)
                return helper;
            try
            {
                helper._rbsp = ToRbsp(frame, start);
                helper.Parse();
            }
            catch (IndexOutOfRangeException)
            {
                helper.Width = 0;
                helper.Height = 0;
            }
            return helper;
        }

        private static int FindSps(byte[] data)
        {
            for (int i = 0; i + 3 < data.Length; i++)
            {
                if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1 && (data[i + 3] & 0x1F) == 7)
                    return i + 4;
            }
            return -1;
        }

        /// <summary>
        /// The NAL payload up to the next start code, without emulation-prevention bytes.
        /// </summary>
        private static byte[] ToRbsp(byte[] data, int start)
        {
            var res = new List<byte>();
            int zeros = 0;
            for (int i = start; i < data.Length; i++)
            {
                byte b = data[i];
                if (zeros >= 2 && b == 1)
                    break;
                if (zeros >= 2 && b == 3)
                {
                    zeros = 0;
                    continue;
                }
                res.Add(b);
                zeros = b == 0 ? zeros + 1 : 0;
            }
            return res.ToArray();
        }

        private void Parse()
        {
            int profileIdc = (int)Bits(8);
            Bits(16); // constraint flags, level_idc
            Ue(); // seq_parameter_set_id
            int chromaFormatIdc = 1;
            bool separateColourPlane = false;
            if (HighProfiles.Contains(profileIdc))
            {
                chromaFormatIdc = Ue();
                if (chromaFormatIdc == 3)
                    separateColourPlane = Bits(1) == 1;
                Ue(); // bit_depth_luma_minus8
                Ue(); // bit_depth_chroma_minus8
                Bits(1); // qpprime_y_zero_transform_bypass_flag
                if (Bits(1) == 1) // seq_scaling_matrix_present_flag
                {
                    int lists = chromaFormatIdc != 3 ? 8 : 12;
                    for (int i = 0; i < lists; i++)
                        if (Bits(1) == 1)
                            SkipScalingList(i < 6 ? 16 : 64);
                }
            }
            Ue(); // log2_max_frame_num_minus4
            int picOrderCntType = Ue();
            if (picOrderCntType == 0)
            {
                Ue();
            }
            else if (picOrderCntType == 1)
            {
                Bits(1);
                Se();
                Se();
                int cycle = Ue();
                for (int i = 0; i < cycle; i++)
                    Se();
            }
            Ue(); // max_num_ref_frames
            Bits(1); // gaps_in_frame_num_value_allowed_flag
            int widthInMbs = Ue() + 1;
            int heightInMapUnits = Ue() + 1;
            int frameMbsOnly = (int)Bits(1);
            if (frameMbsOnly == 0)
                Bits(1); // mb_adaptive_frame_field_flag
            Bits(1); // direct_8x8_inference_flag
            int cropLeft = 0, cropRight = 0, cropTop = 0, cropBottom = 0;
            if (Bits(1) == 1)
            {
                cropLeft = Ue();
                cropRight = Ue();
                cropTop = Ue();
                cropBottom = Ue();
            }

            int arrayType = separateColourPlane ? 0 : chromaFormatIdc;
            int cropUnitX = 1;
            int cropUnitY = 2 - frameMbsOnly;
            if (arrayType != 0)
            {
                int subWidthC = arrayType == 3 ? 1 : 2;
                int subHeightC = arrayType == 1 ? 2 : 1;
                cropUnitX = subWidthC;
                cropUnitY = subHeightC * (2 - frameMbsOnly);
            }
            Width = widthInMbs * 16 - cropUnitX * (cropLeft + cropRight);
            Height = (2 - frameMbsOnly) * heightInMapUnits * 16 - cropUnitY * (cropTop + cropBottom);
        }

        private void SkipScalingList(int size)
        {
            int last = 8, next = 8;
            for (int j = 0; j < size; j++)
            {
                if (next != 0)
                    next = (last + Se() + 256) % 256;
                last = next == 0 ? last : next;
            }
        }

        private uint Bits(int count)
        {
            uint res = 0;
            for (int i = 0; i < count; i++)
            {
                int bit = (_rbsp[_bitPos >> 3] >> (7 - (_bitPos & 7))) & 1;
                res = (res << 1) | (uint)bit;
                _bitPos++;
            }
            return res;
        }

        private int Ue()
        {
            int zeros = 0;
            while (Bits(1) == 0)
            {
                zeros++;
                if (zeros > 31)
                    throw new IndexOutOfRangeException();
            }
            return (int)((1u << zeros) - 1 + Bits(zeros));
        }

        private int Se()
        {
            int k = Ue();
            return (k & 1) == 1 ? (k + 1) / 2 : -(k / 2);
        }
    }
}

/*
 * Filters incoming H.264 NAL units and keeps the SPS and PPS tables held by the base assembler. A
 * new or changed SPS is not used at once: it waits in a pending table until a PPS refers to its
 * id. When a new or changed PPS arrives, ActivateSps moves the matching pending SPS into spsById,
 * logs the table sizes and rebuilds the parameter sets. A PPS whose SPS id is in neither table is
 * dropped with a warning.
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    public class H264ParameterSetHandler : H264FrameAssembler
    {
        private readonly ErrorReporter _errorReporter = new ErrorReporter(60000, false);
        private readonly Dictionary<int, byte[]> _pendingSpsById = new Dictionary<int, byte[]>();

        public H264ParameterSetHandler(ArchiveReadContext.BufferPool bufferPool)
            : base(bufferPool)
        {
        }

        /// <summary>
        /// Decides from the one-byte NAL header alone whether a unit is kept; buffer[offset] must
        /// be that header, and a rejected unit is reported as a warning, not thrown.
        /// </summary>
        protected override bool ShouldProcessNal(byte[] buffer, int offset, int count)
        {
            // The top bit must be zero; any header byte of 0x80 or more is skipped.
            if (buffer[offset] >> 7 == 1)
            {
                _errorReporter.ReportWarning("Nal unit skipped", "forbidden_zero_bit", false);
                return false;
            }

            // Bits 6-5 give nal_ref_idc and the low five bits give the type; for example, 0x67
            // gives nal_ref_idc 3 and type 7.
            int nal_ref_idc = (buffer[offset] >> 5) & 3;
            int nal_unit_type = buffer[offset] & 0x1F;

            // Types 5, 7 and 8 need a nonzero nal_ref_idc, and types 6 and 9-12 need zero; all
            // other types pass without this check.
            bool mustBeReference = nal_unit_type == 5 || nal_unit_type == 7 || nal_unit_type == 8;
            bool mustNotBeReference = nal_unit_type == 6 || nal_unit_type == 9 || nal_unit_type == 10 || nal_unit_type == 11 || nal_unit_type == 12;

            if (!mustBeReference && !mustNotBeReference)
            {
                return true;
            }

            // For example, 0x05 (type 5 with nal_ref_idc 0) is rejected, while 0x06 (type 6 with
            // nal_ref_idc 0) is kept.
            bool nal_ref_idc_ok = (mustBeReference && nal_ref_idc != 0) || (mustNotBeReference && nal_ref_idc == 0);
            if (!nal_ref_idc_ok)
            {
                _errorReporter.ReportWarning("Nal unit skipped",
                    string.Format("nal_ref_idc is not valid, nal_ref_idc={0}, nal_unit_type={1}", nal_ref_idc, nal_unit_type), false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An SPS that repeats the active copy byte for byte changes nothing; otherwise its bytes
        /// become the pending entry for that id.
        /// </summary>
        protected override void OnSpsNal(byte[] buffer, int offset, int count, int spsId)
        {
            byte[] sps;
            if (!spsById.TryGetValue(spsId, out sps))
            {
                sps = new byte[count];
                Buffer.BlockCopy(buffer, offset, sps, 0, count);
                _pendingSpsById[spsId] = sps;
                return;
            }

            // If the lengths are equal, the new bytes are copied into the array that spsById
            // already holds, so the active entry has the new content at once and the pending entry
            // is that same array.
            if (!ByteSearch.RangeEquals(sps, 0, sps.Length, buffer, offset, count))
            {
                if (sps.Length != count)
                {
                    sps = new byte[count];
                }
                Buffer.BlockCopy(buffer, offset, sps, 0, count);
                _pendingSpsById[spsId] = sps;
            }
        }

        /// <summary>
        /// An identical repeated PPS does not call ActivateSps, so an SPS sent before it stays
        /// pending until a new or changed PPS for that id arrives.
        /// </summary>
        protected override void OnPpsNal(byte[] buffer, int offset, int count, int ppsId, int spsId)
        {
            // An SPS id counts as known when it is either active or pending.
            if (!spsById.ContainsKey(spsId) && !_pendingSpsById.ContainsKey(spsId))
            {
                _errorReporter.ReportWarning("Nal unit skipped",
                    string.Format("PPS refers to a non-existing SPS, pps_id={0}, sps_id={1}", ppsId, spsId), false);
                return;
            }

            byte[] pps;
            if (!ppsById.TryGetValue(ppsId, out pps))
            {
                pps = new byte[count];
                Buffer.BlockCopy(buffer, offset, pps, 0, count);
                ppsById.Add(ppsId, pps);
                ActivateSps(spsId);
                return;
            }

            // Same in-place copy as for the SPS: an array of equal length is overwritten, and a
            // different length gets a new array.
            if (!ByteSearch.RangeEquals(pps, 0, pps.Length, buffer, offset, count))
            {
                if (pps.Length != count)
                {
                    pps = new byte[count];
                }
                Buffer.BlockCopy(buffer, offset, pps, 0, count);
                ppsById[ppsId] = pps;
                ActivateSps(spsId);
            }
        }

        /// <summary>
        /// Called only after a PPS has been stored, so the rebuild sees the PPS together with the
        /// SPS it refers to.
        /// </summary>
        private void ActivateSps(int spsId)
        {
            // If nothing is pending for this id, the active SPS stays as it is, but the log entry
            // and the rebuild still happen.
            if (_pendingSpsById.ContainsKey(spsId))
            {
                spsById[spsId] = _pendingSpsById[spsId];
                _pendingSpsById.Remove(spsId);
            }

            _errorReporter.ReportInfo("H264. Initialize SPS/PPS",
                string.Format("sps_count={0}, pps_count={1}", spsById.Count, ppsById.Count), true);
            RebuildParameterSets();
        }
    }
}

/*
 * Describes an MJPEG video track for an RTSP session. The constructor installs JpegSettings as the
 * transformer. ValidateCodec rejects an SDP whose codec name, captured by CodecRegex, fails
 * ChunkSizeParser.Matches against "jpeg". ParseFormatConfig accepts any format config without
 * parsing it.
 */
using Basic;
using Basic.Protocols.RtspRtp.Rtsp;
using System.Text.RegularExpressions;

namespace Mp4Boxes
{
  public class MjpegTrackDescriptor :RtspSession 
  {
    public MjpegTrackDescriptor()
      : base("m\\s?=\\s?video", "m\\s?=\\s?audio")
    {
      this.SetTransformer(new JpegSettings());
    }

    protected override bool ValidateCodec(string sdp)
    {
      Match match = this.CodecRegex.Match(sdp);
      if (match.Success)
      {
        string strA = match.Groups["codecName"].Value;
        if (!ChunkSizeParser.Matches(strA, "jpeg"))
        {
          LogHelper.LogDebug("Wrong video format might be chosen. Expected MJPEG, but device returned - " + strA);
          return false;
        }
      }
      return true;
    }

    public override bool ParseFormatConfig(string value) => true;
  }
}

/*
 * Describes an MPEG-4 video track for an RTSP session, with Mpeg4Settings as its transformer.
 * ValidateCodec accepts a codec name that matches either "MP4V" or "mpeg4". ParseFormatConfig
 * pulls the hex "config" value from the format line. The hex helpers turn that value into bytes,
 * and the bytes are stored as ExtraData on the transformer. Hex errors travel as ParsingException
 * from the digit parser up to TryParseHex, which logs them and reports failure.
 */
using Basic;
using Basic.Exceptions;
using Basic.Protocols.RtspRtp.Rtsp;
using System;
using System.Text.RegularExpressions;

namespace Mp4Boxes
{
  public class Mpeg4TrackDescriptor :RtspSession 
  {
    public Mpeg4TrackDescriptor()
      : base("m\\s?=\\s?video", "m\\s?=\\s?audio")
    {
      this.SetTransformer(new Mpeg4Settings());
    }

    /// <summary>
    /// Converts one hex character at index, in either case, to 0–15; for example 'B' gives 10 + (66
    /// − 65) = 11. Any other character throws ParsingException.
    /// </summary>
    private static void ParseHexDigit(string s, int index, out int val)
    {
      char ch = s[index];
      if (ch >= '0' && ch <= '9')
      {
        val = (int) ch - 48;
      }
      else
      {
        if (ch >= 'A' && ch <= 'F')
        {
          val = 10 + ((int) ch - 65);
          return;
        }
        if (ch >= 'a' && ch <= 'f')
        {
          val = 10 + ((int) ch - 97);
          return;
        }
        throw new ParsingException(string.Format("The input symbol has an invalid value: {0}", (object) ch));
      }
    }

    /// <summary>
    /// Reads two characters as one byte, high nibble first, and advances index by two; for example
    /// "3F" gives (3 &lt;&lt; 4) | 15 = 63.
    /// </summary>
    private static void ParseHexByte(string s, ref int index, out int val)
    {
      Mpeg4TrackDescriptor.ParseHexDigit(s, index++, out val);
      val <<= 4;
      int val1;
      Mpeg4TrackDescriptor.ParseHexDigit(s, index++, out val1);
      val |= val1;
    }

    /// <summary>
    /// Decodes s.Length / 2 bytes, so a trailing odd character is ignored. On a bad digit it logs
    /// the input, sets result to null and returns false.
    /// </summary>
    private bool TryParseHex(string s, out byte[] result)
    {
      result = new byte[s.Length / 2];
      try
      {
        int index = 0;
        for (int index1 = 0; index1 < result.Length; ++index1)
        {
          int val;
          Mpeg4TrackDescriptor.ParseHexByte(s, ref index, out val);
          result[index1] = (byte) val;
        }
      }
      catch (ParsingException ex)
      {
        result = (byte[]) null;
        LogHelper.LogException((Exception) ex, string.Format("Initializing information parsing error: {0}", (object) s));
        return false;
      }
      return true;
    }

    protected override bool ValidateCodec(string sdp)
    {
      Match match = this.CodecRegex.Match(sdp);
      if (match.Success)
      {
        string strA = match.Groups["codecName"].Value;
        if (!ChunkSizeParser.Matches(strA, "MP4V") && !ChunkSizeParser.Matches(strA, "mpeg4"))
        {
          LogHelper.LogDebug("Wrong video format might be chosen. Expected MPEG4 (MP4V), but device returned - " + strA);
          return false;
        }
      }
      return true;
    }

    public override bool ParseFormatConfig(string value)
    {
      if (this.IsVideoSelected)
      {
        string s = TextParsingHelper.ExtractLineValue(value, "config", new char[1]{ '=' }, new char[6]
        {
          ';',
          '%',
          '.',
          ',',
          ' ',
          '\t'
        });
        // A missing config value fails the whole format-config step, because the codec cannot be
        // initialised without it.
        if (s == string.Empty)
        {
          LogHelper.LogWarning("Can't initialize MPEG4 Codec. Got empty Config Field");
          return false;
        }
        byte[] result;
        // If the hex is invalid, ExtraData is left as it was and the method still returns true.
        if (this.TryParseHex(s, out result))
          ((Mpeg4Settings) this.GetTransformer()).ExtraData = result;
      }
      return true;
    }
  }
}

/*
 * Turns filter text from requests into combined record filters for face records and face groups,
 * and converts face photos between base64 strings and downscaled JPEG patterns. Filter text first
 * goes through FilterBlockParser, which splits it into name = 'value' clauses joined by AND and
 * rejects input those clauses do not cover end to end. FilterRequestParser then turns each clause
 * into an exact-match filter, or gathers name parts into one FuzzyFaceFilter, and collects the
 * terms in an AndFilter. FuzzyFaceFilter averages per-field similarity scores and compares the
 * average with a 0–100 threshold. FacePatternConverter decodes each base64 photo, applies
 * orientation, fits it within 300 pixels and re-encodes it as JPEG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.Rest.Exceptions;
using FaceRecognition.Common;

namespace FaceStorage
{
    /// <summary>
    /// Filter values are limited to 64 characters for system ids and group names and to 36 for
    /// external ids. Failures found while building filters are raised as RestParsingException.
    /// </summary>
    internal static class FilterRequestParser
    {
        /// <summary>
        /// Syntax is checked in full by the block parser before any attribute name is looked at, so
        /// malformed text fails before unknown names do.
        /// </summary>
        public static IRecordFilter<FaceRecord> ParseFaceFilter(string strs)
        {
            return BuildFaceFilter(FilterBlockParser.ParseFilterBlocks(strs));
        }

        /// <summary>
        /// Exact-match attributes may repeat, and each repeat becomes its own AND term. The name
        /// parts and the ratio may appear once each, and together they form a single fuzzy term
        /// added last.
        /// </summary>
        private static AndFilter<FaceRecord> BuildFaceFilter(IList<FilterBlock> crit)
        {
            var resInes = new AndFilter<FaceRecord>();
            // These are only collected during the loop, because they combine into one
            // FuzzyFaceFilter rather than one filter per block.
            string firstName = null;
            string lastName = null;
            string patronymic = null;
            string percentage = null;

            foreach (FilterBlock cri in crit)
            {
                IRecordFilter<FaceRecord> lfItem;
                switch (cri.AttributeName)
                {
                    case "external_sys_id":
                        lfItem = CreateRecordExternalSysIdFilter(cri.Value);
                        resInes.Add(lfItem);
                        break;
                    case "external_id":
                        lfItem = CreateRecordExternalIdFilter(cri.Value);
                        resInes.Add(lfItem);
                        break;
                    case "group_id":
                        lfItem = CreateRecordGroupIdFilter(cri.Value);
                        resInes.Add(lfItem);
                        break;
                    case "first_name":
                        // Repeats are detected by null rather than emptiness, so first_name = ''
                        // followed by another first_name still throws.
                        if (firstName != null)
                            throw new RestParsingException("Received more than 1 value for first_name");
                        firstName = cri.Value.Trim();
                        break;
                    case "last_name":
                        if (lastName != null)
                            throw new RestParsingException("Received more than 1 value for last_name");
                        lastName = cri.Value.Trim();
                        break;
                    case "patronymic":
                        if (patronymic != null)
                            throw new RestParsingException("Received more than 1 value for patronymic");
                        patronymic = cri.Value.Trim();
                        break;
                    case "required_ratio":
                        if (percentage != null)
                            throw new RestParsingException("Received more than 1 value for required_ratio");
                        percentage = cri.Value.Trim();
                        break;
                    // This switch is case-sensitive although the block regex ignores case, so an
                    // attribute written as First_Name lands here.
                    default:
                        throw new RestParsingException($"Invalid faces filter attribute name {cri.AttributeName}.");
                }
            }

            // When no name part is non-empty, required_ratio is neither parsed nor range-checked,
            // and the result holds only the exact-match terms, or none at all.
            if (string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName) && string.IsNullOrEmpty(patronymic))

                return resInes;

            // For example, first_name = 'ivan' AND required_ratio = '80' yields
            // FuzzyFaceFilter("ivan", null, null, 80) as one more AND term.
            var ff = CreateFuzzyFaceFilter(firstName, lastName, patronymic, percentage);

            resInes.Add(ff);

            return resInes;
        }

        /// <summary>
        /// Unlike the face filter, there is no fuzzy part here. Every clause, repeats included,
        /// becomes its own AND term, and values are passed on untrimmed.
        /// </summary>
        public static IRecordFilter<FaceGroup> ParseGroupFilter(string inp)
        {
            var crit = FilterBlockParser.ParseFilterBlocks(inp);
            var result = new AndFilter<FaceGroup>();
            foreach (var item in crit)
            {
                IRecordFilter<FaceGroup> lfitem;
                switch (item.AttributeName)
                {
                    case "external_id":
                        lfitem = CreateGroupExternalIdFilter(item);
                        break;
                    case "external_sys_id":
                        lfitem = CreateGroupExternalSysIdFilter(item);
                        break;
                    case "group_name":
                        lfitem = CreateGroupNameFilter(item);
                        break;
                    default:
                        throw new RestParsingException("Invalid groups filter attribute name.");
                }

                result.Add(lfitem);
            }
            return result;
        }

        private static FaceGroupExternalSysIdFilter CreateGroupExternalSysIdFilter(FilterBlock item)
        {
            CheckAttributeLength(item.Value);
            return new FaceGroupExternalSysIdFilter(item.Value);
        }

        private static FaceGroupExternalIdFilter CreateGroupExternalIdFilter(FilterBlock item)
        {
            CheckExternalIdLength(item.Value);
            return new FaceGroupExternalIdFilter(item.Value);
        }

        private static FaceGroupNameFilter CreateGroupNameFilter(FilterBlock item)
        {
            CheckAttributeLength(item.Value);
            return new FaceGroupNameFilter(item.Value);
        }

        private static FaceRecordExternalSysIdFilter CreateRecordExternalSysIdFilter(string s)
        {
            CheckAttributeLength(s);
            return new FaceRecordExternalSysIdFilter(s);
        }

        private static FaceRecordExternalIdFilter CreateRecordExternalIdFilter(string s)
        {
            CheckExternalIdLength(s);
            return new FaceRecordExternalIdFilter(s);
        }

        /// <summary>
        /// Any format Guid.TryParse accepts passes, but the block regex admits only word
        /// characters, hyphens and spaces. That leaves the hyphenated and plain 32-digit forms.
        /// </summary>
        private static FaceRecordGroupIdFilter CreateRecordGroupIdFilter(string s)
        {
            if (!Guid.TryParse(s, out Guid guid))
                throw new RestParsingException("Error occurred while parsing group id");
            return new FaceRecordGroupIdFilter(guid);
        }

        /// <summary>
        /// A blank ratio defaults to 100, which demands a perfect average score. Non-integers and
        /// values outside 0–100 are reported as RestParsingException here, before the constructor's
        /// own range check could throw ArgumentOutOfRangeException.
        /// </summary>
        private static FuzzyFaceFilter CreateFuzzyFaceFilter(string firstName, string lastName, string patronymic, string percentage)
        {
            int prcnt;
            if (string.IsNullOrEmpty(percentage))

                prcnt = 100;

            else

            if (!int.TryParse(percentage, out prcnt))
                throw new RestParsingException($"Could not parse value {percentage} for parameter required_ratio");

            if (prcnt < 0 || prcnt > 100)
                throw new RestParsingException($"Value for parameter required_ratio " +
                                                $"should be between 0 and 100, received {prcnt}");
            return new FuzzyFaceFilter(firstName, lastName, patronymic, prcnt);
        }

        private static void CheckAttributeLength(string s)
        {
            if (s.Length > 64)
                throw new RestParsingException("Maximum count of characters " +
                                                    $"for the attribute is 64. Attribute Value: {s}");
        }

        private static void CheckExternalIdLength(string s)
        {
            if (s.Length > 36)
                throw new RestParsingException("Maximum count of characters for the external_id attribute is 36");
        }
    }

    /// <summary>
    /// Scores a record by averaging FuzzySharp's 0–100 Ratio over only the name parts this filter
    /// was given, so absent filter fields neither raise nor lower the score.
    /// </summary>
    internal class FuzzyFaceFilter : IRecordFilter<FaceRecord>
    {
        private readonly string firstName;
        private readonly string lastName;
        private readonly string patronymic;
        private readonly int minRatioToMatch;

        public FuzzyFaceFilter(string firstName, string lastName, string patronymic, int minRatioToMatch)
        {
            if(minRatioToMatch < 0 || minRatioToMatch > 100)
                throw new ArgumentOutOfRangeException(
                    nameof(minRatioToMatch),
                    "Value should be between 0 and 100");

            // Both the filter side here and the record side in Matches2 are lower-cased with the
            // current culture, making the comparison case-insensitive.
            this.firstName = firstName?.ToLower();
            this.lastName = lastName?.ToLower();
            this.patronymic = patronymic?.ToLower();
            this.minRatioToMatch = minRatioToMatch;
        }
        public bool Matches2(FaceRecord faceRecord)
        {
            // Null record fields are compared as empty strings, so a null record name never causes
            // a null argument to Ratio.
            var fName = faceRecord.FirstName?.ToLower() ?? string.Empty;
            var lName = faceRecord.LastName?.ToLower() ?? string.Empty;
            var pName = faceRecord.Patronymic?.ToLower() ?? string.Empty;

            var i = 0;
            var totalMatch = 0;

            if (!string.IsNullOrEmpty(firstName))
            {
                totalMatch += FuzzySharp.Fuzz.Ratio(firstName, fName);
                i++;
            }

            if (!string.IsNullOrEmpty(lastName))
            {
                totalMatch += FuzzySharp.Fuzz.Ratio(lastName, lName);
                i++;
            }

            if (!string.IsNullOrEmpty(patronymic))
            {
                totalMatch += FuzzySharp.Fuzz.Ratio(patronymic, pName);
                i++;
            }

            // A filter built with no non-empty name parts matches nothing rather than everything.
            if (i == 0)
                return false;
            // Integer division truncates. Scores 90 and 85 give 175 / 2 = 87, which passes a ratio
            // of 87 but fails 88.
            return totalMatch / i >= minRatioToMatch;
        }
    }

    /// <summary>
    /// One name = 'value' clause. ComparisonOperator is always "=", and LogicOperator holds AND in
    /// whatever letter case was sent, or is empty on the final block.
    /// </summary>
    internal class FilterBlock
    {
        public string AttributeName { get; set; }
        public string ComparisonOperator { get; set; }
        public string Value { get; set; }
        public string LogicOperator { get; set; }
    }

    internal static class FilterBlockParser
    {
        /// <summary>
        /// Matches one clause: a word-character attribute name, "=", a single-quoted value of word
        /// characters, hyphens and spaces (or nothing), then an optional AND surrounded by
        /// whitespace. Values containing quotes or other punctuation cannot match.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex FilterBlockRegex = new System.Text.RegularExpressions.Regex("(?<attributeName>[\\w]+)\\s*(?<comparisonOperator>=)\\s*'(?<value>([\\w- ]+)||\\s*)'(\\s+(?<logicOperator>AND)\\s+)?", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        /// <summary>
        /// Regex groups that took no part in a match yield empty strings, so LogicOperator is "" on
        /// the last block.
        /// </summary>
        public static IList<FilterBlock> ParseFilterBlocks(string filter)
        {
            var result = new List<FilterBlock>() ;

            foreach (System.Text.RegularExpressions.Match match in MatchFilterBlocks(filter))
            {
                var item = new FilterBlock();

                item.AttributeName = match.Groups["attributeName"].Value;
                item.ComparisonOperator = match.Groups["comparisonOperator"].Value;
                item.Value = match.Groups["value"].Value;
                item.LogicOperator = match.Groups["logicOperator"].Value;

                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Empty input matches no block and throws here, and a null filter makes Regex.Matches
        /// throw ArgumentNullException.
        /// </summary>
        private static System.Text.RegularExpressions.MatchCollection MatchFilterBlocks(string filter)
        {
            System.Text.RegularExpressions.MatchCollection matches = FilterBlockRegex.Matches(filter);
            if (matches.Count == 0)
            {
                throw new RestParsingException("Error while parsing filter blocks: no filter blocks were found");
            }
            // Regex.Matches skips text between blocks. These checks make sure the blocks cover the
            // whole input: the first block starts at 0, each next one where the previous ended, the
            // last ends at the string's end, and every block but the last ends with AND.
            for (int i = 0; i < matches.Count; i++)
            {
                System.Text.RegularExpressions.Match match = matches[i];
                bool isFirst = i == 0;
                bool isLast = i == matches.Count - 1;
                bool groupSuppliedLogicOperator = !string.IsNullOrEmpty(match.Groups["logicOperator"].Value);
                if (!isLast && !groupSuppliedLogicOperator)
                {
                    throw new RestParsingException("Error while parsing filter blocks: filter block without logic operator was found");
                }
                if (isLast && groupSuppliedLogicOperator)
                {
                    throw new RestParsingException("Error while parsing filter blocks: last filter block shouldn't contain logic operator");
                }
                if(isFirst && match.Index != 0)
                {
                    throw new RestParsingException("Error while parsing filter blocks: first filter block is not correct");
                }
                // For "a = 'x' AND b = 'y'", the first match spans indexes 0 to 12, including "AND
                // ", so the second match must start at 12. Any stray text between blocks shifts it
                // and fails this check.
                if (!isFirst && match.Index != matches[i - 1].Index + matches[i - 1].Length)
                {
                    throw new RestParsingException("Error while parsing filter blocks: filter block is not correct");
                }

                int endOfMatchPos = match.Index + match.Length;
                // Trailing text after the last block, such as an unmatched quote, is rejected
                // here.
                if (isLast && endOfMatchPos != filter.Length)
                {
                    throw new RestParsingException("Error while parsing filter blocks: last filter block is not correct");
                }
            }
            return matches;
        }
    }

    internal static class FacePatternConverter
    {
        /// <summary>
        /// Each string must be base64 image data: Convert.FromBase64String throws FormatException
        /// for bad base64, and Image.FromStream throws for data GDI+ cannot read. Patterns are
        /// stored with a default FaceCompressedIndex, in input order.
        /// </summary>
        public static FacePatterns DecodePatterns(IEnumerable<string> photos)
        {
            var result = new FacePatterns();
            foreach (var item in photos)
            {
                var imBytes = Convert.FromBase64String(item);
                // The stream stays open for the image's whole lifetime, as GDI+ requires for
                // images created with FromStream.
                using var ms = new MemoryStream(imBytes);
                using var patim = System.Drawing.Image.FromStream(ms);
                ArchiveSearch.ImageMetadataFixer.ApplyOrientation(patim);
                var photo = CompressToJpeg(patim);
                var pattern = new FacePattern(new ImageCompressed24Bit { Data = photo }, default(FaceCompressedIndex));
                result.Array.Add(pattern);
            };
            return result;
        }

        /// <summary>
        /// Each pattern contributes CompressedFrame when present and otherwise CompressedPhoto, and
        /// output order follows the pattern list.
        /// </summary>
        public static IEnumerable<string> EncodePatterns(FacePatterns facePatterns)
        {
            var array = new List<string>(facePatterns.Array.Count);
            foreach (var item in facePatterns.Array)
            {
                var photo = Convert.ToBase64String((item.CompressedFrame ?? item.CompressedPhoto).Data);
                array.Add(photo);
            }

            return array;
        }

        private static byte[] CompressToJpeg(System.Drawing.Image img)
        {
            // Copying into a new Bitmap detaches the pixels from the stream-backed source image
            // before scaling and saving.
            using var bmp1 = new System.Drawing.Bitmap(img);
            using var bmp = ScaleDown(bmp1);
            using var ms = new MemoryStream();
            var parms = new System.Drawing.Imaging.EncoderParameters(1);
            var encPrms = new System.Drawing.Imaging.EncoderParameter(
                System.Drawing.Imaging.Encoder.Quality,
                90L);
            parms.Param[0] = encPrms;
            var codec = GetJpegCodec();
            bmp.Save(ms, codec, parms);
            return ms.ToArray();
        }

        /// <summary>
        /// Fits the longer side to 300 while keeping the aspect ratio, truncating the shorter side:
        /// 600x400 gives 300x200, and 400x900 gives 133x300. Images already within 300x300 come
        /// back as the same Bitmap object that was passed in.
        /// </summary>
        private static System.Drawing.Bitmap ScaleDown(System.Drawing.Bitmap bmp)
        {
            var result = bmp;
            if (bmp.Width > 300 || bmp.Height > 300)
            {
                if (bmp.Height > bmp.Width)
                {

                    double ratio = (300) / (double)bmp.Height;
                    var x = (int)(ratio * bmp.Width);
                    result = ResizeImage(bmp, x, 300);
                }

                // This tests the original bmp, not result, so exactly one branch runs. Square
                // images take this one.
                if (bmp.Width >= bmp.Height)
                {
                    double ratio = (300) / (double)bmp.Width;
                    var y = (int)(ratio * bmp.Height);
                    result = ResizeImage(bmp, 300, y);
                }
            }

            return result;
        }

        private static System.Drawing.Bitmap ResizeImage(System.Drawing.Image image, int w, int h)
        {
            var destRect = new System.Drawing.Rectangle(0, 0, w, h);
            var bmp = new System.Drawing.Bitmap(w, h);
            // Passes the source image's horizontal and vertical resolution to the new bitmap.
            ArchiveSearch.ImageResolution.SetResolution(bmp, image.HorizontalResolution, image.VerticalResolution);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                // SourceCopy writes the drawn pixels, alpha included, over the new blank bitmap
                // instead of blending with it.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using(var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    // TileFlipXY mirrors edge pixels during sampling, so bicubic interpolation
                    // does not pull transparent or dark pixels into the borders.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    g.DrawImage(image, destRect, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, wrapMode);
                }
            }

            return bmp;
        }

        private static System.Drawing.Imaging.ImageCodecInfo GetJpegCodec()
        {
            // Picks the first codec whose format GUID is JPEG. First throws
            // InvalidOperationException if the list has none.
            var codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
            return System.Linq.Enumerable.First(codecs, codec => codec.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid);
        }
    }
}

/*
 * Finds which kind of license file is at the application's license path and how many fixed-size
 * entries it holds, keeping both in static state that Load resets and refills. The kind comes
 * first from a 16-byte GUID at the end of the data, matched against the decoded Description texts
 * on LicFileType members. Failing that, it comes from the exact length of a 19-entry file without
 * that GUID. The count divides the bytes after the header by that kind's entry size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using Gardalor.ClientServer;

using ServerCoreGuardant.Protection;

namespace App.Secrets
{
    internal static class LicenseLoader
    {
        #region Construction & Destruction

        /// <summary>
        /// Load clears this first, so a reload that finds no file never keeps an earlier true.
        /// </summary>
        private static bool licenseFileExists ; // LicFileExist
        /// <summary>
        /// Stays 0 when no file exists; otherwise set by CalculateEntryCount.
        /// </summary>
        private static int entryCount ; // LicCountLimit

        #endregion Construction & Destruction

        #region Public & Internal Methods

        #region Properties

        public static bool LicenseFileExists ()
        {
            return licenseFileExists;
        }

        public static int EntryCount ()
        {
            return entryCount;
        }

        #endregion Properties

        /// <summary>
        /// Until this runs the accessors return false and 0. A malformed file lets the parse
        /// exception escape after licenseFileExists is already true.
        /// </summary>
        public static void Load ()
        {
            Reset ( );

            licenseFileExists = HostHelpers.LicenseFile.FileExists ( HostHelpers.AppPaths.E2biAV2EWh ( ));

            if ( licenseFileExists == false ) {
                return;
            }

            ParseLicense ( ReadLicenseBytes ( ));
        }

        public static Byte[] ReadLicenseBytes ( )
        {
            return HostHelpers.LicenseFile.fLIe3AbYs2 ( HostHelpers.AppPaths.E2biAV2EWh ( ));
        }

        private static void Reset ( )
        {
            licenseFileExists = false;
            entryCount = 0;
        }

        private static void ParseLicense ( Byte [] data)
        {
            LicFileType type = DetectLicenseType ( data);

            entryCount = CalculateEntryCount ( data, type);
        }

        /// <summary>
        /// The GUID test wins over length: data whose last 16 bytes match a known GUID is typed by
        /// it whatever its size. Data shorter than 16 bytes makes Array.Copy in ReadTrailingGuid
        /// throw.
        /// </summary>
        public static LicFileType DetectLicenseType ( Byte [] data)
        {
            return HasTypeGuid ( data ) == false ? GetTypeFromLength ( data) : GetTypeFromGuid ( data);
        }

        private static Boolean HasTypeGuid ( Byte [] data)
        {
            return GetTypeFromGuid ( data) != LicFileType.Undefinite;
        }

        private static LicFileType GetTypeFromGuid ( Byte [] data)
        {
            return FindTypeByGuid ( ReadTrailingGuid ( data));
        }

        /// <summary>
        /// Each legacy length assumes 19 entries without the GUID: Guardant 20 + 19*432 - 16 =
        /// 8212, HaspBig 296 + 19*312 - 16 = 6208, HaspSmall 296 + 19*60 - 16 = 1420 bytes; any
        /// other length gives Undefinite.
        /// </summary>
        private static LicFileType GetTypeFromLength ( Byte [] data)
        {
            if (data.Length == GetLegacyFileLength ( LicFileType.Guardant, 19)) {
                return LicFileType.Guardant;
            }

            if (data.Length == GetLegacyFileLength ( LicFileType.HaspBig, 19)) {
                return LicFileType.HaspBig;
            }

            if (data.Length == GetLegacyFileLength ( LicFileType.HaspSmall, 19)) {
                return LicFileType.HaspSmall;
            }

            return LicFileType.Undefinite;
        }

        private static Guid ReadTrailingGuid ( Byte [] data)
        {
            Byte [] guidBytes = new Byte [16];

            Array.Copy ( data, data.Length - 16, guidBytes, 0, 16);

            return new Guid ( guidBytes);
        }

        private static LicFileType FindTypeByGuid ( Guid guid)
        {
            // Fields without a Description attribute never match, so only annotated enum members
            // can be found.
            List <FieldInfo> fields = new List <FieldInfo> ( typeof ( LicFileType).GetFields ( ));

            DescriptionMatcher matcher = new DescriptionMatcher ( guid.ToString ( ));

            FieldInfo field = fields.Find ( matcher.MatchesGuid);

            // For an enum member the raw constant is its underlying number, cast back to
            // LicFileType.
            return field != null ? ( LicFileType) field.GetRawConstantValue ( ) : LicFileType.Undefinite;
        }

        private static Int32 CalculateEntryCount ( Byte [] data, LicFileType type)
        {
            // Example: a legacy Guardant file of 8212 bytes gives 8212 - 20 = 8192, plus 16 =
            // 8208, and 8208 / 432 = 19 entries. A GUID-bearing file of 8228 bytes reaches 8208
            // without the addition. Undefinite makes GetHeaderSize throw.
            Int32 size = data.Length - GetHeaderSize ( type);

            if (HasTypeGuid ( data) == false) {
                size += 16;
            }

            // A remainder means the bytes fit no whole number of entries, reported as
            // ServerLicenseException.
            if (size % GetEntrySize ( type) != 0) {
                throw new ServerLicenseException ( "Bugged license file.hlaserhlkjh.");
            }

            return size / GetEntrySize ( type);
        }

        public static Guid GetLicenseGuid ( LicFileType type)
        {
            DescriptionAttribute [] attributes = typeof ( LicFileType).GetField ( type.ToString ( )).GetCustomAttributes ( typeof ( DescriptionAttribute), false) as DescriptionAttribute [];

            // Gives Guid.Empty unless the member has exactly one Description attribute; decoded
            // text that is not a GUID makes Guid.Parse throw.
            return attributes != null && attributes.Length == 1 ? Guid.Parse ( HostHelpers.StringCodec.zMpMYw9vcb ( attributes [ 0 ].Description)) : Guid.Empty;
        }

        private static Int32 GetLegacyFileLength ( LicFileType type, Int32 entries)
        {
            // Legacy files lack the 16 trailing GUID bytes that GetFileLength counts in.
            return GetFileLength ( type, entries) - 16;
        }

        private static Int32 GetFileLength ( LicFileType type, Int32 entries)
        {
            return GetHeaderSize ( type) + (entries * GetEntrySize ( type));
        }

        private static Int32 GetHeaderSize ( LicFileType type)
        {
            switch (type) {
                case LicFileType.Guardant :
                    return 20;

                case LicFileType.HaspSmall :
                case LicFileType.HaspBig :
                    return 296;

                case LicFileType.Undefinite :
                    throw new ArgumentOutOfRangeException ( "LicFileType is undefinite");

                default :
                    throw new ArgumentOutOfRangeException ( "licFileType");
            }
        }

        private static Int32 GetEntrySize ( LicFileType type)
        {
            switch (type) {
                case LicFileType.Guardant :
                    return 432;

                case LicFileType.HaspSmall :
                    return 60;

                case LicFileType.HaspBig :
                    return 312;

                case LicFileType.Undefinite :
                    throw new ArgumentOutOfRangeException ( "LicFileType is undefinite");

                default :
                    throw new ArgumentOutOfRangeException ( "licFileType");
            }
        }

        #endregion Public & Internal Methods

        #region Helpers

        /// <summary>
        /// Wraps the searched GUID text so MatchesGuid can serve as the predicate for List.Find.
        /// </summary>
        private class DescriptionMatcher
        {
            private String guidText;

            #region Public & Internal Methods

            public DescriptionMatcher ( String guid)
            {
                guidText = guid;
            }

            public Boolean MatchesGuid ( FieldInfo field)
            {
                DescriptionAttribute [] attributes = field.GetCustomAttributes ( typeof ( DescriptionAttribute), false) as DescriptionAttribute [];

                String description = attributes.Length > 0 ? attributes [0].Description : null;

                if (description == null) {
                    return false;
                }

                String decoded = HostHelpers.StringCodec.zMpMYw9vcb ( description);

                // Ignoring case lets upper-case hex in the decoded text match Guid.ToString
                // output, which is lower-case.
                return String.Compare ( guidText, decoded, StringComparison.InvariantCultureIgnoreCase) == 0;
            }

            #endregion Public & Internal Methods
        }

        #endregion Helpers
    }
}

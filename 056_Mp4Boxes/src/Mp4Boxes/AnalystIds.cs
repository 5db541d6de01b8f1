/*
 * Fixed GUIDs that identify analysts. ThermalAlarmAnalyst, TamperingAnalyst, FogDetectionAnalyst
 * and TrackingMetadataAnalyst return their entries from AnalystId.
 */
using System;

namespace Mp4Boxes
{
    public static class AnalystIds
    {
        /// <summary>
        /// These are static readonly fields rather than const because a Guid cannot be a
        /// compile-time constant. Each one is parsed once, when the type is initialized.
        /// </summary>
        public static readonly Guid ThermalAlarmId = new Guid("4688D2F0-2FBF-4BB2-AF54-5B78FF8B2963");
        /// <summary>
        /// The slot-named entries carry only a position number in their names. Each value
        /// identifies an analyst by itself, so editing any digit produces a different ID.
        /// </summary>
        public static readonly Guid AnalystIdSlot2 = new Guid("86E08ECE-B459-4CE0-9F78-01569478C98E");
        public static readonly Guid AnalystIdSlot3 = new Guid("35C752C1-BC40-46BB-9541-3A46D423E6F5");
        public static readonly Guid AnalystIdSlot4 = new Guid("63AA4816-E388-4CBF-B48C-96FF101E15FB");
        public static readonly Guid AnalystIdSlot5 = new Guid("69A6FB86-9DFF-4B99-84E0-A67058A61681");
        public static readonly Guid TamperingId = new Guid("95EEC6E8-BF61-4DA4-BB24-D16FEA6FADE7");
        public static readonly Guid FogDetectionId = new Guid("97B9BC9F-32B3-41B8-AF52-FC8FEAA3E987");
        public static readonly Guid AnalystIdSlot7 = new Guid("D7D47232-3303-4479-A0D3-E344B89BA8A5");
        public static readonly Guid AnalystIdSlot8 = new Guid("04970E9B-88A0-4327-B084-4FE14751ABF9");
        public static readonly Guid AnalystIdSlot9 = new Guid("5A21E7AD-7612-4630-AC2C-20F073ED439C");
        public static readonly Guid AnalystIdSlot10 = new Guid("1074A17E-7F93-49AD-8475-FBD9E43DB6AE");
        public static readonly Guid AnalystIdSlot11 = new Guid("57866999-8B4C-4707-ACFF-9A06435B4071");
        public static readonly Guid TrackingMetadataId = new Guid("F2D7AC5A-CFB1-434C-9888-91D16D86E017");
        public static readonly Guid AnalystIdSlot13 = new Guid("BABA1A62-0851-42C7-BA83-AC9DA24391B4");
        public static readonly Guid AnalystIdSlot14 = new Guid("63B16F70-3319-4219-8626-922EF458FA08");
        /// <summary>
        /// This value is written in lowercase. Guid parsing ignores case, so it equals the same
        /// GUID written in uppercase.
        /// </summary>
        public static readonly Guid AnalystIdSlot15 = new Guid("2cc2226d-6a13-4daf-993a-10c7816616b1");
    }
}

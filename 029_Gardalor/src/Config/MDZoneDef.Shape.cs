namespace Gardalor.Config
{
    public partial class MDZoneDef
    {
        /// <summary>
        /// The zone's shape: its cells (rows of columns, 1 in the zone) stretched over the picture, as the
        /// motion detector's zone masks take them (a ZoneMap's cells); null for the whole picture.
        /// </summary>
        public byte[][] Cells { get; set; }
    }
}

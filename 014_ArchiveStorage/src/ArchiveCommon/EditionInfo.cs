namespace ArchiveCommon
{
    /// <summary>
    /// The edition the server runs as. The light edition keeps no database backups.
    /// </summary>
    public static class EditionInfo
    {
        public static bool LightEdition { get; set; }

        public static bool IsLightEdition() => LightEdition;
    }
}

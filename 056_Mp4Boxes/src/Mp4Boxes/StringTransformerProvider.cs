/*
 * Static holder for the host's string transformer, set only through the internal setter. Transform
 * throws until BasicPlugin.Initialize supplies the transformer.
 */
namespace Mp4Boxes
{
    public static class StringTransformerProvider
    {
        internal static void SetTransformer(ArchiveReadContext.IStringTransformer transformer)
        {
            StringTransformerProvider.transformer = transformer;
        }

        public static string Transform(string value)
        {
            return StringTransformerProvider.transformer.Transform(value);
        }

        private static ArchiveReadContext.IStringTransformer transformer;
    }
}

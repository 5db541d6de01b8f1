namespace Gardalor.Config
{
    /// <summary>
    /// Copies of the config sharing nothing with the original (binary serialization round trip).
    /// Kept in 010 beside its binary serializer while the config model itself lives in 029.
    /// </summary>
    public static class ConfigDeepCopyExtensions
    {
        public static CommonConfig GetDeepCopy(this CommonConfig config) => global::ConfigSerializer.BinarySerializer.DeepCopy(config);

        public static ChannelsConfig GetDeepCopy(this ChannelsConfig config) => global::ConfigSerializer.BinarySerializer.DeepCopy(config);
    }
}

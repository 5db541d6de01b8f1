namespace Gardalor.Network.WebSockets.Dto
{
    /// <summary>
    /// Pcm is zero, and later members count on from it.
    /// </summary>
    internal enum SoundStreamFormat
    {
        /// <summary>
        /// PCM
        /// </summary>
        Pcm = 0,

        /// <summary>
        /// IMA ADPCM
        /// </summary>
        Ima,
        G711a,
        G711u
    }
}

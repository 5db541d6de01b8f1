/*
 * Maps an output sound codec description to an encoder. It tests the codec's runtime type against
 * each known codec class in turn and passes that codec's settings to the matching encoder
 * constructor. The first successful type test wins. A null or unrecognised codec fails every test
 * and ends in a GardalorException.
 */
using Gardalor;
using Gardalor.IpDevices.OutputSoundCodecs;
using Gardalor.Sound;

namespace FrameDecoding
{
    public class SoundEncoderFactory : ISoundEncoderFabric
    {
        public SoundEncoder CreateFrom(OutputSoundCodec outputSoundCodec)
        {
            G711UOutputSoundCodec g711UOutputSoundCodec = outputSoundCodec as G711UOutputSoundCodec;
            if (g711UOutputSoundCodec != null)
            {
                // The G.711 variants take only the sample rate and the desired portion size.
                return new G711UEncoder(
                    g711UOutputSoundCodec.SamplesRate,
                    g711UOutputSoundCodec.DesiredCompressedPortionSize);
            }

            G711AOutputSoundCodec g711AOutputSoundCodec = outputSoundCodec as G711AOutputSoundCodec;
            if (g711AOutputSoundCodec != null)
            {
                return new G711AEncoder(
                    g711AOutputSoundCodec.SamplesRate,
                    g711AOutputSoundCodec.DesiredCompressedPortionSize);
            }

            G726OutputSoundCodec g726OutputSoundCodec = outputSoundCodec as G726OutputSoundCodec;
            if (g726OutputSoundCodec != null)
            {
                // G726 also needs the bitrate and bit order.
                return new G726Encoder(
                    g726OutputSoundCodec.Bitrate,
                    g726OutputSoundCodec.BitOrder,
                    g726OutputSoundCodec.SamplesRate,
                    g726OutputSoundCodec.DesiredCompressedPortionSize);
            }

            PCMOutputSoundCodec pcmOutputSoundCodec = outputSoundCodec as PCMOutputSoundCodec;
            if (pcmOutputSoundCodec != null)
            {
                // PCM needs the full sample layout: rate, bits per sample and channels.
                return new PCMEncoder(pcmOutputSoundCodec.SamplesRate,
                    pcmOutputSoundCodec.BitsPerSample,
                    pcmOutputSoundCodec.Channels,
                    pcmOutputSoundCodec.DesiredCompressedPortionSize);
            }

            AACOutputSoundCodec aacOutputSoundCodec = outputSoundCodec as AACOutputSoundCodec;
            if (aacOutputSoundCodec != null)
            {
                return new AACEncoder(aacOutputSoundCodec.Bitrate, 
                    aacOutputSoundCodec.SamplesRate,
                    aacOutputSoundCodec.Channels,
                    aacOutputSoundCodec.DesiredCompressedPortionSize);
            }

            IMAOutputSoundCodec iMAOutputSoundCodec = outputSoundCodec as IMAOutputSoundCodec;
            if (iMAOutputSoundCodec != null)
            {
                // The IMA encoder gets no sample rate, only the bit order and portion size.
                return new IMAEncoder(
                    iMAOutputSoundCodec.BitOrder, iMAOutputSoundCodec.DesiredCompressedPortionSize);
            }

            // Also reached for a null argument, since as yields null for null input.
            throw new GardalorException("Unknown codec for transmitting sound");
        }
    }
}

/* Stand-in for the native Intel IPP speech codec library ippSpeechDecoder (cannot be had here).
   It exports the entry points 033_FrameDecoding calls (SpeechDecoderNative) and hands the work to
   Debian's FFmpeg (libavcodec): G.711 A-law and mu-law, G.726 (bit order: little-endian packing =
   libavcodec's g726le, big-endian = g726) both ways, and decoding of G.729 and GSM-AMR (no encoders
   for these two in libavcodec, so their encoder_init fails). Samples are 16-bit mono at 8 kHz.
   Encoders with a fixed frame size keep the samples that do not fill a frame for the next call, so a
   call may give no bytes. Status: 0 = success, -1 = error. */
#include <stdlib.h>
#include <string.h>
#include <libavcodec/avcodec.h>
#include <libavutil/channel_layout.h>

enum { G711A = 0, G711U = 1, G7221 = 2, G726 = 3, G729A = 4, GSMAMR = 5 };

typedef struct {
    AVCodecContext *codec;
    AVPacket *packet;
    AVFrame *frame;
    int16_t *pending;      /* encoder: samples waiting for a whole frame */
    int pending_count;
    uint8_t *out;          /* the last call's output, valid until the next call */
    int out_size, out_capacity;
} Speech;

static enum AVCodecID codec_id(int format, int big_endian)
{
    switch (format) {
    case G711A: return AV_CODEC_ID_PCM_ALAW;
    case G711U: return AV_CODEC_ID_PCM_MULAW;
    case G726: return big_endian ? AV_CODEC_ID_ADPCM_G726 : AV_CODEC_ID_ADPCM_G726LE;
    case G729A: return AV_CODEC_ID_G729;
    case GSMAMR: return AV_CODEC_ID_AMR_NB;
    default: return AV_CODEC_ID_NONE;
    }
}

static void append(Speech *s, const void *data, int size)
{
    if (s->out_size + size > s->out_capacity) {
        s->out_capacity = (s->out_size + size) * 2;
        s->out = realloc(s->out, s->out_capacity);
    }
    memcpy(s->out + s->out_size, data, size);
    s->out_size += size;
}

static Speech *open_codec(const AVCodec *codec, int rate, int channels, int bitrate)
{
    if (!codec) return NULL;
    Speech *s = calloc(1, sizeof(Speech));
    s->codec = avcodec_alloc_context3(codec);
    s->codec->sample_rate = rate > 0 ? rate : 8000;
    av_channel_layout_default(&s->codec->ch_layout, channels > 0 ? channels : 1);
    s->codec->sample_fmt = AV_SAMPLE_FMT_S16;
    if (bitrate > 0) s->codec->bit_rate = bitrate < 1000 ? bitrate * 1000 : bitrate;
    if (bitrate > 0) s->codec->bits_per_coded_sample = (int) (s->codec->bit_rate / s->codec->sample_rate);
    if (avcodec_open2(s->codec, codec, NULL) < 0) {
        avcodec_free_context(&s->codec);
        free(s);
        return NULL;
    }
    s->packet = av_packet_alloc();
    s->frame = av_frame_alloc();
    return s;
}

static void close_codec(Speech *s)
{
    if (!s) return;
    av_frame_free(&s->frame);
    av_packet_free(&s->packet);
    avcodec_free_context(&s->codec);
    free(s->pending);
    free(s->out);
    free(s);
}

void *encoder_init(int format, int bitrate, int bit_order)
{
    return open_codec(avcodec_find_encoder(codec_id(format, bit_order == 1)), 8000, 1, bitrate);
}

static int encode_samples(Speech *s, const int16_t *samples, int count)
{
    s->frame->nb_samples = count;
    s->frame->format = AV_SAMPLE_FMT_S16;
    av_channel_layout_copy(&s->frame->ch_layout, &s->codec->ch_layout);
    s->frame->sample_rate = s->codec->sample_rate;
    if (av_frame_get_buffer(s->frame, 0) < 0) return -1;
    memcpy(s->frame->data[0], samples, count * sizeof(int16_t));
    int e = avcodec_send_frame(s->codec, s->frame);
    av_frame_unref(s->frame);
    if (e < 0) return -1;
    while (avcodec_receive_packet(s->codec, s->packet) == 0) {
        append(s, s->packet->data, s->packet->size);
        av_packet_unref(s->packet);
    }
    return 0;
}

int encoder_getframe(Speech *s, const uint8_t *in, int in_bytes, uint8_t **out, int *out_bytes)
{
    if (!s || !in || in_bytes < 0) return -1;
    s->out_size = 0;
    int count = in_bytes / 2;
    int frame_size = s->codec->frame_size;
    if (frame_size <= 0) {
        if (count > 0 && encode_samples(s, (const int16_t *) in, count)) return -1;
    } else {
        s->pending = realloc(s->pending, (s->pending_count + count) * sizeof(int16_t));
        memcpy(s->pending + s->pending_count, in, count * sizeof(int16_t));
        s->pending_count += count;
        int used = 0;
        while (s->pending_count - used >= frame_size) {
            if (encode_samples(s, s->pending + used, frame_size)) return -1;
            used += frame_size;
        }
        memmove(s->pending, s->pending + used, (s->pending_count - used) * sizeof(int16_t));
        s->pending_count -= used;
    }
    *out = s->out;
    *out_bytes = s->out_size;
    return 0;
}

int encoder_finalize(Speech *s) { close_codec(s); return 0; }

/* The decoder is told no bitrate: G.726 is decoded as 32 kbit/s (4 bits per sample). */
void *decoder_init(int format, int frequency, int channels, int bit_order)
{
    Speech *s = open_codec(avcodec_find_decoder(codec_id(format, bit_order == 1)), frequency, channels, format == G726 ? 32000 : 0);
    return s;
}

int decoder_getframe(Speech *s, const uint8_t *in, int in_bytes, uint8_t **out, int *out_bytes)
{
    if (!s || !in || in_bytes <= 0) return -1;
    s->out_size = 0;
    if (av_new_packet(s->packet, in_bytes) < 0) return -1;
    memcpy(s->packet->data, in, in_bytes);
    int e = avcodec_send_packet(s->codec, s->packet);
    av_packet_unref(s->packet);
    if (e < 0) return -1;
    while (avcodec_receive_frame(s->codec, s->frame) == 0) {
        /* 16-bit output; planar or packed mono is the same layout */
        append(s, s->frame->data[0], s->frame->nb_samples * s->frame->ch_layout.nb_channels * 2);
        av_frame_unref(s->frame);
    }
    *out = s->out;
    *out_bytes = s->out_size;
    return 0;
}

int decoder_finalize(Speech *s) { close_codec(s); return 0; }

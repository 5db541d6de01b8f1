/* Stand-in for the native McLibav decoder library (an FFmpeg wrapper that cannot be had here).
   It exports the entry points 033_FrameDecoding calls (McLibavNative) and hands the work to
   Debian's FFmpeg libraries: libavcodec decodes, libswscale converts and scales the picture to the
   output format and size the caller set. Status: 0 = success, -4 = the decoder needs more input,
   other negative values = errors. */
#include <errno.h>
#include <stdlib.h>
#include <string.h>
#include <libavcodec/avcodec.h>
#include <libavutil/imgutils.h>
#include <libswscale/swscale.h>

#define NEED_MORE_DATA (-4)

typedef struct {
    AVCodecContext *codec;
    AVPacket *packet;
    AVFrame *frame;
    int has_frame;
    struct SwsContext *sws;
    int out_format;          /* -1: keep the decoded format */
    int out_width, out_height; /* 0: keep the decoded size */
    int sws_flags;
    const uint8_t *input;
    unsigned input_size;
} McContext;

static int map_error(int e) { return e == AVERROR(EAGAIN) || e == AVERROR_EOF ? NEED_MORE_DATA : (e < 0 ? e : 0); }

static int open_codec(McContext *c)
{
    if (avcodec_is_open(c->codec)) return 0;
    return avcodec_open2(c->codec, c->codec->codec, NULL) < 0 ? -2 : 0;
}

int CreateEX(McContext **ctx, int codec_id)
{
    const AVCodec *codec = avcodec_find_decoder((enum AVCodecID) codec_id);
    if (!ctx || !codec) return -1;
    McContext *c = calloc(1, sizeof(McContext));
    c->codec = avcodec_alloc_context3(codec);
    c->packet = av_packet_alloc();
    c->frame = av_frame_alloc();
    c->out_format = -1;
    c->sws_flags = SWS_BICUBIC;
    *ctx = c;
    return 0;
}

int SetExtradataBuffer(McContext **ctx, const uint8_t *data, unsigned size)
{
    if (!ctx || !*ctx) return -1;
    McContext *c = *ctx;
    int nonzero = 0;
    for (unsigned i = 0; i < size; i++) nonzero |= data[i];
    if (nonzero && !avcodec_is_open(c->codec)) {
        c->codec->extradata = av_mallocz(size + AV_INPUT_BUFFER_PADDING_SIZE);
        memcpy(c->codec->extradata, data, size);
        c->codec->extradata_size = (int) size;
    }
    return open_codec(c);
}

int Init(McContext **ctx) { return ctx && *ctx ? open_codec(*ctx) : -1; }

int SetOutFrameFormat(McContext **ctx, int sws_flags, int format, int width, int height)
{
    if (!ctx || !*ctx) return -1;
    McContext *c = *ctx;
    c->sws_flags = sws_flags ? sws_flags : SWS_BICUBIC;
    c->out_format = format;
    c->out_width = width > 0 ? width : 0;
    c->out_height = height > 0 ? height : 0;
    return 0;
}

static int out_format(McContext *c) { return c->out_format >= 0 ? c->out_format : (c->has_frame ? c->frame->format : -1); }
int GetOriginalWidth(McContext **ctx) { return ctx && *ctx && (*ctx)->has_frame ? (*ctx)->frame->width : 0; }
int GetOriginalHeight(McContext **ctx) { return ctx && *ctx && (*ctx)->has_frame ? (*ctx)->frame->height : 0; }
int GetWidth(McContext **ctx) { return ctx && *ctx && (*ctx)->out_width ? (*ctx)->out_width : GetOriginalWidth(ctx); }
int GetHeight(McContext **ctx) { return ctx && *ctx && (*ctx)->out_height ? (*ctx)->out_height : GetOriginalHeight(ctx); }
int GetOutPixelFormat(McContext **ctx) { return ctx && *ctx ? out_format(*ctx) : -1; }

int CalculateBufferSize(int format, int width, int height)
{
    return av_image_get_buffer_size((enum AVPixelFormat) format, width, height, 1);
}

int CalculatePlaneOffsetsAndStrides(uint8_t *start, int format, int width, int height, uint8_t **planes, int *strides)
{
    return av_image_fill_arrays(planes, strides, start, (enum AVPixelFormat) format, width, height, 1) < 0 ? -1 : 0;
}

int GetOutBufferSize(McContext **ctx)
{
    if (!ctx || !*ctx || !(*ctx)->has_frame) return 0;
    return CalculateBufferSize(out_format(*ctx), GetWidth(ctx), GetHeight(ctx));
}

int SendPacket(McContext **ctx, const uint8_t *data, unsigned size)
{
    if (!ctx || !*ctx) return -1;
    McContext *c = *ctx;
    if (open_codec(c)) return -2;
    /* the packet gets its own padded copy, as libavcodec requires */
    if (av_new_packet(c->packet, (int) size) < 0) return -3;
    memcpy(c->packet->data, data, size);
    int e = avcodec_send_packet(c->codec, c->packet);
    av_packet_unref(c->packet);
    return map_error(e);
}

int ReceiveFrame(McContext **ctx)
{
    if (!ctx || !*ctx) return -1;
    McContext *c = *ctx;
    int e = avcodec_receive_frame(c->codec, c->frame);
    if (e == 0) c->has_frame = 1;
    return map_error(e);
}

int SetInputBuffer(McContext **ctx, const uint8_t *data, unsigned size)
{
    if (!ctx || !*ctx) return -1;
    (*ctx)->input = data;
    (*ctx)->input_size = size;
    return 0;
}

int Decode(McContext **ctx)
{
    if (!ctx || !*ctx || !(*ctx)->input) return -1;
    int e = SendPacket(ctx, (*ctx)->input, (*ctx)->input_size);
    return e ? e : ReceiveFrame(ctx);
}

int FillOutBuffer(McContext **ctx, uint8_t *out, unsigned size)
{
    if (!ctx || !*ctx || !(*ctx)->has_frame) return -1;
    McContext *c = *ctx;
    int w = GetWidth(ctx), h = GetHeight(ctx), fmt = out_format(c);
    if ((unsigned) CalculateBufferSize(fmt, w, h) > size) return -1;
    uint8_t *planes[4];
    int strides[4];
    av_image_fill_arrays(planes, strides, out, (enum AVPixelFormat) fmt, w, h, 1);
    c->sws = sws_getCachedContext(c->sws, c->frame->width, c->frame->height, (enum AVPixelFormat) c->frame->format,
                                  w, h, (enum AVPixelFormat) fmt, c->sws_flags, NULL, NULL, NULL);
    if (!c->sws) return -1;
    sws_scale(c->sws, (const uint8_t * const *) c->frame->data, c->frame->linesize, 0, c->frame->height, planes, strides);
    return 0;
}

int GetDecoderBackBufferUnsafe(McContext **ctx, uint8_t **planes, int *strides, int *format, int *width, int *height)
{
    if (!ctx || !*ctx || !(*ctx)->has_frame) return -1;
    AVFrame *f = (*ctx)->frame;
    for (int i = 0; i < 8; i++) { planes[i] = f->data[i]; strides[i] = f->linesize[i]; }
    /* full-range JPEG planes are laid out as the ordinary 4:2:0 ones */
    *format = f->format == AV_PIX_FMT_YUVJ420P ? AV_PIX_FMT_YUV420P : f->format;
    *width = f->width;
    *height = f->height;
    return 0;
}

int GetPicInfo(McContext *c) { return c && c->has_frame; }

int FreeDecoder(McContext **ctx)
{
    if (!ctx || !*ctx) return -1;
    McContext *c = *ctx;
    sws_freeContext(c->sws);
    av_frame_free(&c->frame);
    av_packet_free(&c->packet);
    avcodec_free_context(&c->codec);
    free(c);
    *ctx = NULL;
    return 0;
}

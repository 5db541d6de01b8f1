/* Stand-in for the native libFFmpegHls library (an FFmpeg-based HLS muxer that cannot be had here).
   It exports the entry points 036_CameraStreamsStatistics calls (FfmpegIoNative, FfmpegCustomIo,
   FfmpegInteropHelpers, NativeHlsMuxer) and hands the muxing to Debian's FFmpeg: libavformat's MPEG-TS
   muxer writes each segment through a custom IO whose bytes go to the managed write callback.
   - The factory (CustomIoFactoryCreate) keeps the managed open and segment callbacks and the playlist
     name ("<session>.m3u8"); a segment is opened by the open callback as "<session><n>.ts" (IoType
     Chunk = 2), the managed side answering with a custom IO (CustomIOCreate).
   - The muxer (HlsMuxerCreate) takes the stream config: the factory, the H.264 parameter sets
     (extradata) and its size, the time base (units a second, and the numerator), the nominal picture
     size. Each H.264 packet (HlsMuxerWriteDataPacket) goes into the open segment; a key frame starts a
     new segment once the open one holds SEGMENT_SECONDS or more; the parameter sets are put in front of
     every key frame. A finished segment is handed back by the segment callback with its duration in
     seconds and the first and last packet's time. Sound packets (G.711 A-law, 8 kHz mono) are decoded
     to PCM and encoded by FFmpeg's AAC encoder into a sound stream of the segments opened once sound
     has come (a segment's streams are fixed at its start).
   Status values: entry points return nothing; failures leave handles null. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <libavformat/avformat.h>
#include <libavutil/mem.h>
#include <libavcodec/avcodec.h>

#define IO_MISC 0
#define IO_CHUNK 2
#define STREAM_VIDEO 0
#define STREAM_SOUND 1
#define SOUND_RATE 8000     /* G.711 */
#define SEGMENT_SECONDS 2.0
#define IO_BUFFER 32768

typedef int (*open_cb_t)(void **io, const char *name, int iotype);
typedef int (*segment_cb_t)(void **io, double duration, int iotype, int64_t start_pts, int64_t end_pts, int flags);
typedef int (*write_cb_t)(void *opaque, uint8_t *buffer, int size);
typedef int (*read_cb_t)(void *opaque, uint8_t *buffer, int size);
typedef int64_t (*seek_cb_t)(void *opaque, int64_t offset, int whence);

typedef struct {
    open_cb_t open;
    segment_cb_t segment;
    char *name;
} Factory;

typedef struct {
    write_cb_t write;
    read_cb_t read;
    seek_cb_t seek;
    void *opaque;
    int flags;
} CustomIo;

/* NativeStreamConfig as 036 lays it out */
typedef struct {
    void *input;          /* the factory */
    void *output;         /* the H.264 parameter sets */
    int buffer_size;      /* their size */
    int time_base_den;    /* time units a second */
    int time_base_num;
    int width;            /* nominal picture size */
    int height;
    int is_live;
    int target[6];        /* sound parameters (unused: G.711 is 8 kHz mono) */
} StreamConfig;

/* StreamDescriptor as 036 lays it out */
typedef struct {
    int stream_type;
    int id;
    int offset;
    int64_t start_timestamp;
    int64_t last_timestamp;
    uint8_t *data;
    int size;
} StreamDescriptor;

typedef struct {
    Factory *factory;
    AVRational time_base;
    uint8_t *extradata;
    int extradata_size;
    int width, height;
    AVFormatContext *ts;
    AVIOContext *pb;
    void *io;              /* the managed IO of the open segment (a CustomIo) */
    int64_t first_pts, last_pts, last_dts;
    int index;
    AVCodecContext *aac;   /* the sound encoder, made at the first sound packet */
    AVFrame *pcm;          /* the samples waiting for a full AAC frame */
    int64_t sound_pts;     /* the next sample's time (1/SOUND_RATE) */
    int sound_stream;      /* the open segment's sound stream, or -1 */
} Muxer;

static char *copy_string(const char *text)
{
    size_t n = text ? strlen(text) : 0;
    char *copy = malloc(n + 1);
    if (n) memcpy(copy, text, n);
    copy[n] = 0;
    return copy;
}

void CustomIoFactoryCreate(Factory **factory, open_cb_t open, segment_cb_t segment, const char *name)
{
    if (!factory) return;
    Factory *f = calloc(1, sizeof(Factory));
    f->open = open;
    f->segment = segment;
    f->name = copy_string(name);
    *factory = f;
}

void CustomIoFactoryRelease(Factory **factory)
{
    if (!factory || !*factory) return;
    free((*factory)->name);
    free(*factory);
    *factory = NULL;
}

/* Opens an IO of the factory's name and hands it back at once (IoType Misc: no segment is made). */
void CustomIoFactoryTestCreateCustomIo(Factory *factory)
{
    void *io = NULL;
    if (!factory || !factory->open) return;
    factory->open(&io, factory->name, IO_MISC);
    if (io && factory->segment) factory->segment(&io, 0, IO_MISC, 0, 0, 0);
}

void CustomIOCreate(Factory *factory, CustomIo **io, int flags, write_cb_t write, read_cb_t read, seek_cb_t seek)
{
    if (!io) return;
    CustomIo *c = calloc(1, sizeof(CustomIo));
    c->write = write;
    c->read = read;
    c->seek = seek;
    c->flags = flags;
    *io = c;
}

void CustomIORelease(CustomIo **io)
{
    if (!io || !*io) return;
    free(*io);
    *io = NULL;
}

void CustomIOSetManagedOpaque(CustomIo **io, void **opaque)
{
    if (io && *io && opaque) (*io)->opaque = *opaque;
}

void CustomIOGetManagedOpaque(CustomIo **io, void **opaque)
{
    if (io && *io && opaque) *opaque = (*io)->opaque;
}

void CustomIOTestRead(CustomIo *io, uint8_t *buffer, unsigned size)
{
    if (io && io->read) io->read(io->opaque, buffer, (int) size);
}

void CustomIOTestWrite(CustomIo *io, uint8_t *buffer, unsigned size)
{
    if (io && io->write) io->write(io->opaque, buffer, (int) size);
}

/* The factory's name becomes appendFront followed by source. */
void SetAnsiString(Factory *dest, const char *source, const char *appendFront)
{
    if (!dest) return;
    size_t a = appendFront ? strlen(appendFront) : 0, b = source ? strlen(source) : 0;
    char *name = malloc(a + b + 1);
    if (a) memcpy(name, appendFront, a);
    if (b) memcpy(name + a, source, b);
    name[a + b] = 0;
    free(dest->name);
    dest->name = name;
}

static int write_packet(void *opaque, uint8_t *buffer, int size)
{
    CustomIo *io = opaque;
    return io && io->write ? io->write(io->opaque, buffer, size) : AVERROR(EIO);
}

/* Ends the open segment: the TS trailer, then the segment goes back to the managed side (as a
   chunk, or as IoType Misc when it is only dropped). It lasts until next_pts (the next segment's
   first packet), its first and last packet's times are reported. */
static void close_segment(Muxer *m, int iotype, int64_t next_pts)
{
    if (!m->ts) return;
    av_write_trailer(m->ts);
    avio_flush(m->pb);
    av_freep(&m->pb->buffer);
    avio_context_free(&m->pb);
    avformat_free_context(m->ts);
    m->ts = NULL;
    double duration = (double) (next_pts - m->first_pts) * m->time_base.num / m->time_base.den;
    if (m->io && m->factory->segment)
        m->factory->segment(&m->io, duration, iotype, m->first_pts, m->last_pts, 0);
    m->io = NULL;
}

static int open_segment(Muxer *m)
{
    char name[512];
    const char *playlist = m->factory->name ? m->factory->name : "";
    size_t base = strlen(playlist);
    const char *dot = strrchr(playlist, '.');
    if (dot) base = (size_t) (dot - playlist);
    snprintf(name, sizeof name, "%.*s%d.ts", (int) base, playlist, m->index++);
    m->io = NULL;
    if (!m->factory->open || !m->factory->segment || m->factory->open(&m->io, name, IO_CHUNK) != 0 || !m->io) return -1;
    if (avformat_alloc_output_context2(&m->ts, NULL, "mpegts", NULL) < 0) {
        m->factory->segment(&m->io, 0, IO_MISC, 0, 0, 0);
        m->io = NULL;
        return -1;
    }
    uint8_t *buffer = av_malloc(IO_BUFFER);
    m->pb = avio_alloc_context(buffer, IO_BUFFER, 1, m->io, NULL, write_packet, NULL);
    m->ts->pb = m->pb;
    AVStream *stream = avformat_new_stream(m->ts, NULL);
    stream->time_base = m->time_base;
    stream->codecpar->codec_type = AVMEDIA_TYPE_VIDEO;
    stream->codecpar->codec_id = AV_CODEC_ID_H264;
    stream->codecpar->width = m->width;
    stream->codecpar->height = m->height;
    if (m->extradata_size > 0) {
        stream->codecpar->extradata = av_mallocz(m->extradata_size + AV_INPUT_BUFFER_PADDING_SIZE);
        memcpy(stream->codecpar->extradata, m->extradata, m->extradata_size);
        stream->codecpar->extradata_size = m->extradata_size;
    }
    m->sound_stream = -1;
    if (m->aac) {
        AVStream *sound = avformat_new_stream(m->ts, NULL);
        sound->time_base = m->aac->time_base;
        avcodec_parameters_from_context(sound->codecpar, m->aac);
        m->sound_stream = sound->index;
    }
    if (avformat_write_header(m->ts, NULL) < 0) {
        av_freep(&m->pb->buffer);
        avio_context_free(&m->pb);
        avformat_free_context(m->ts);
        m->ts = NULL;
        m->factory->segment(&m->io, 0, IO_MISC, 0, 0, 0);
        m->io = NULL;
        return -1;
    }
    return 0;
}

void HlsMuxerCreate(Muxer **muxer, StreamConfig *config)
{
    if (!muxer || !config || !config->input) return;
    Muxer *m = calloc(1, sizeof(Muxer));
    m->factory = config->input;
    m->time_base.den = config->time_base_den > 0 ? config->time_base_den : 90000;
    m->time_base.num = config->time_base_num > 0 ? config->time_base_num : 1;
    m->width = config->width;
    m->height = config->height;
    if (config->output && config->buffer_size > 0) {
        m->extradata = malloc(config->buffer_size);
        memcpy(m->extradata, config->output, config->buffer_size);
        m->extradata_size = config->buffer_size;
    }
    m->sound_stream = -1;
    m->last_dts = INT64_MIN;
    *muxer = m;
}

void HlsMuxerRelease(Muxer **muxer)
{
    if (!muxer || !*muxer) return;
    close_segment(*muxer, IO_MISC, (*muxer)->last_pts + 1);
    free((*muxer)->extradata);
    avcodec_free_context(&(*muxer)->aac);
    av_frame_free(&(*muxer)->pcm);
    free(*muxer);
    *muxer = NULL;
}

/* An IDR picture or a sequence parameter set among the packet's NAL units. */
static int is_key_frame(const uint8_t *data, int size)
{
    for (int i = 0; i + 3 < size; i++)
        if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1) {
            int type = data[i + 3] & 0x1f;
            if (type == 5 || type == 7) return 1;
            if (type == 1) return 0;
        }
    return 0;
}

/* G.711 A-law to a linear sample (ITU-T G.711). */
static float alaw_sample(uint8_t a)
{
    a ^= 0x55;
    int t = (a & 0x0f) << 4, segment = (a & 0x70) >> 4;
    t += segment == 0 ? 8 : 0x108;
    if (segment > 1) t <<= segment - 1;
    return (a & 0x80 ? t : -t) / 32768.0f;
}

static int open_sound_encoder(Muxer *m)
{
    const AVCodec *codec = avcodec_find_encoder(AV_CODEC_ID_AAC);
    if (!codec || !(m->aac = avcodec_alloc_context3(codec))) return -1;
    m->aac->sample_fmt = AV_SAMPLE_FMT_FLTP;
    m->aac->sample_rate = SOUND_RATE;
    m->aac->time_base = (AVRational) {1, SOUND_RATE};
    m->aac->bit_rate = 32000;
    m->aac->flags |= AV_CODEC_FLAG_GLOBAL_HEADER;    /* the TS muxer builds the ADTS headers from it */
    av_channel_layout_default(&m->aac->ch_layout, 1);
    m->pcm = av_frame_alloc();
    if (avcodec_open2(m->aac, codec, NULL) < 0 || !m->pcm) {
        avcodec_free_context(&m->aac);
        av_frame_free(&m->pcm);
        return -1;
    }
    m->pcm->format = AV_SAMPLE_FMT_FLTP;
    m->pcm->nb_samples = m->aac->frame_size;
    av_channel_layout_copy(&m->pcm->ch_layout, &m->aac->ch_layout);
    if (av_frame_get_buffer(m->pcm, 0) < 0) {
        avcodec_free_context(&m->aac);
        av_frame_free(&m->pcm);
        return -1;
    }
    m->pcm->nb_samples = 0;
    return 0;
}

/* A sound packet: its samples go to the encoder by full AAC frames, the packets into the open
   segment's sound stream (none in a segment opened before the sound came). */
static void write_sound(Muxer *m, const uint8_t *data, int size, int64_t pts)
{
    if (!m->aac && open_sound_encoder(m) != 0) return;
    if (m->pcm->nb_samples == 0)
        m->sound_pts = av_rescale_q(pts, m->time_base, m->aac->time_base);
    for (int i = 0; i < size; i++) {
        ((float *) m->pcm->data[0])[m->pcm->nb_samples++] = alaw_sample(data[i]);
        if (m->pcm->nb_samples < m->aac->frame_size) continue;
        /* the encoder gives each packet its frame's time less its priming samples */
        m->pcm->pts = m->sound_pts + m->aac->initial_padding;
        m->sound_pts += m->pcm->nb_samples;
        int sent = av_frame_make_writable(m->pcm) == 0 ? avcodec_send_frame(m->aac, m->pcm) : -1;
        m->pcm->nb_samples = 0;
        AVPacket *packet = av_packet_alloc();
        while (sent == 0 && avcodec_receive_packet(m->aac, packet) == 0) {
            if (m->ts && m->sound_stream >= 0) {
                packet->stream_index = m->sound_stream;
                av_packet_rescale_ts(packet, m->aac->time_base, m->ts->streams[m->sound_stream]->time_base);
                av_write_frame(m->ts, packet);
            }
            av_packet_unref(packet);
        }
        av_packet_free(&packet);
    }
}

void HlsMuxerWriteDataPacket(Muxer *m, StreamDescriptor *descriptor)
{
    if (!m || !descriptor || !descriptor->data || descriptor->size <= 0) return;
    if (descriptor->stream_type == STREAM_SOUND) {
        write_sound(m, descriptor->data + descriptor->offset, descriptor->size - descriptor->offset, descriptor->last_timestamp);
        return;
    }
    if (descriptor->stream_type != STREAM_VIDEO) return;
    const uint8_t *data = descriptor->data + descriptor->offset;
    int size = descriptor->size - descriptor->offset;
    int key = is_key_frame(data, size);
    int64_t pts = descriptor->last_timestamp;
    if (!m->ts && !key) return;    /* a segment starts at a key frame */
    if (m->ts && key && (double) (pts - m->first_pts) * m->time_base.num / m->time_base.den >= SEGMENT_SECONDS)
        close_segment(m, IO_CHUNK, pts);
    if (!m->ts) {
        if (open_segment(m) != 0)
            return;
        m->first_pts = pts;
    }
    m->last_pts = pts;
    AVPacket *packet = av_packet_alloc();
    int extra = key ? m->extradata_size : 0;
    if (av_new_packet(packet, size + extra) == 0) {
        if (extra) memcpy(packet->data, m->extradata, extra);
        memcpy(packet->data + extra, data, size);
        /* the muxer needs rising times: equal or earlier times are moved one unit on */
        int64_t dts = pts > m->last_dts ? pts : m->last_dts + 1;
        m->last_dts = dts;
        packet->pts = packet->dts = dts;
        packet->stream_index = 0;
        if (key) packet->flags |= AV_PKT_FLAG_KEY;
        av_packet_rescale_ts(packet, m->time_base, m->ts->streams[0]->time_base);
        av_write_frame(m->ts, packet);
    }
    av_packet_free(&packet);
}

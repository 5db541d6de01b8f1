/* Stand-in for the vendor's native MotionDetector library used by 024_MotionDetection.
 * Motion is the luma of the current frame against the previous frame's luma: a pixel moves when
 * the difference passes a threshold set by the sensitivity. Motion is reported per zone (the
 * zone masks given through h12), one region per zone holding the zone's moving pixels.
 * Entry points (cdecl): h16 init, h15 create, h14 destroy, h13 set config (runs detection),
 * h17 read detections, h19 next region, h18 region bounds, h12 add zone, h11 clear zones,
 * h33 per-pixel motion map, h35 flag. */
#include <stdlib.h>
#include <string.h>

enum { SUCCESS = 0, INDEX_OUT_OF_RANGE = 1, NOT_READY = 2, INTERNAL_ERROR = 4, ERROR_FORMAT = 8 };

typedef struct {
    int width, height, stride;
    double sensitivity;
    int state, useMask, reserved1, reserved2, option, motionFlag, reserved3;
    long long time;
    int paused, invertedFlag;
    unsigned char *rgb, *luma, *previous;
    int lumaLength;
} DetectorConfig;

typedef struct { int motion, ready, zoneCount; } FrameInfo;
typedef struct { int zone, count, left, top, right, bottom; int *x, *y; } RegionCursor;
typedef struct { int left, top, right, bottom; } RegionBounds;
typedef struct { unsigned char *mask; int columns, rows, frameWidth, frameHeight, minPixels; } NativeFrame;

typedef struct {
    unsigned char *mask; int columns, rows, minPixels;
    int *x, *y; int count, left, top, right, bottom;
} Zone;

typedef struct {
    int width, height, configured, frames, flag, cursor;
    unsigned char *moving, *rgb;
    Zone *zones; int zoneCount;
} Detector;

int h16(void) { return SUCCESS; }

int h15(Detector **d)
{
    *d = calloc(1, sizeof(Detector));
    return *d ? SUCCESS : INTERNAL_ERROR;
}

static void free_zones(Detector *d)
{
    for (int i = 0; i < d->zoneCount; i++) { free(d->zones[i].mask); free(d->zones[i].x); free(d->zones[i].y); }
    free(d->zones); d->zones = NULL; d->zoneCount = 0;
}

void h14(Detector **d)
{
    if (!*d) return;
    free_zones(*d); free((*d)->moving); free((*d)->rgb); free(*d); *d = NULL;
}

void h11(Detector **d)
{
    if (*d) { free_zones(*d); (*d)->cursor = 0; }
}

void h12(Detector **d, NativeFrame *f)
{
    if (!*d || !f->mask || f->columns <= 0 || f->rows <= 0) return;
    Detector *det = *d;
    det->zones = realloc(det->zones, sizeof(Zone) * (det->zoneCount + 1));
    Zone *z = &det->zones[det->zoneCount++];
    memset(z, 0, sizeof(Zone));
    z->columns = f->columns; z->rows = f->rows; z->minPixels = f->minPixels;
    z->mask = malloc((size_t)f->columns * f->rows);
    memcpy(z->mask, f->mask, (size_t)f->columns * f->rows);
}

void h35(Detector **d, int flag) { if (*d) (*d)->flag = flag; }

void h13(Detector **d, DetectorConfig *c)
{
    if (!*d) return;
    Detector *det = *d;
    int w = c->width, h = c->height, n = w * h;
    if (w <= 0 || h <= 0 || c->lumaLength < n || !c->luma || !c->previous || !c->rgb) { det->configured = 0; return; }
    if (det->width != w || det->height != h) {
        free(det->moving); free(det->rgb);
        det->moving = malloc(n); det->rgb = malloc((size_t)n * 3);
        det->width = w; det->height = h;
    }
    /* Sensitivity 1..10: the higher, the smaller the luma step that counts as motion. */
    int threshold = 8 + (int)((10.0 - c->sensitivity) * 4.0);
    if (threshold < 1) threshold = 1;
    for (int i = 0; i < n; i++) {
        int diff = (int)c->luma[i] - (int)c->previous[i];
        det->moving[i] = (diff < 0 ? -diff : diff) >= threshold;
    }
    for (int row = 0; row < h; row++)
        memcpy(det->rgb + (size_t)row * w * 3, c->rgb + (size_t)row * c->stride, (size_t)w * 3);
    for (int k = 0; k < det->zoneCount; k++) {
        Zone *z = &det->zones[k];
        free(z->x); free(z->y);
        z->x = malloc(sizeof(int) * n); z->y = malloc(sizeof(int) * n);
        z->count = 0; z->left = w; z->top = h; z->right = -1; z->bottom = -1;
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++) {
                if (!det->moving[y * w + x]) continue;
                /* The mask is stretched over the frame. */
                if (!z->mask[(y * z->rows / h) * z->columns + (x * z->columns / w)]) continue;
                z->x[z->count] = x; z->y[z->count] = y; z->count++;
                if (x < z->left) z->left = x; if (x > z->right) z->right = x;
                if (y < z->top) z->top = y; if (y > z->bottom) z->bottom = y;
            }
        if (z->count < z->minPixels) z->count = 0;
    }
    det->configured = 1;
    det->frames++;
    det->cursor = 0;
}

int h17(Detector **d, FrameInfo *info)
{
    if (!*d || !(*d)->configured) return ERROR_FORMAT;
    Detector *det = *d;
    int motion = 0;
    for (int k = 0; k < det->zoneCount; k++) motion |= det->zones[k].count > 0;
    info->motion = motion;
    info->ready = det->frames > 1;
    info->zoneCount = det->zoneCount;
    det->cursor = 0;
    return SUCCESS;
}

/* Steps to the next zone; succeeds when that zone has motion. */
int h19(Detector **d, RegionCursor *c)
{
    if (!*d || !(*d)->configured) return NOT_READY;
    Detector *det = *d;
    if (det->cursor >= det->zoneCount) return INDEX_OUT_OF_RANGE;
    int k = det->cursor++;
    Zone *z = &det->zones[k];
    if (z->count == 0) return INDEX_OUT_OF_RANGE;
    c->zone = k; c->count = z->count; c->x = z->x; c->y = z->y;
    c->left = z->left; c->top = z->top; c->right = z->right; c->bottom = z->bottom;
    return SUCCESS;
}

int h18(Detector **d, RegionBounds *b)
{
    if (!*d || (*d)->cursor == 0) return NOT_READY;
    Zone *z = &(*d)->zones[(*d)->cursor - 1];
    if (z->count == 0) return INDEX_OUT_OF_RANGE;
    b->left = z->left; b->top = z->top; b->right = z->right; b->bottom = z->bottom;
    return SUCCESS;
}

/* The frame with its moving pixels painted red (24-bit, B G R), and 1 per moving pixel. */
void h33(Detector **d, unsigned char *colors, int *results)
{
    if (!*d || !(*d)->configured) return;
    Detector *det = *d;
    int n = det->width * det->height;
    memcpy(colors, det->rgb, (size_t)n * 3);
    for (int i = 0; i < n; i++) {
        results[i] = det->moving[i];
        if (det->moving[i]) { colors[i * 3] = 0; colors[i * 3 + 1] = 0; colors[i * 3 + 2] = 255; }
    }
}

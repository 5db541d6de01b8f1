/*
 * Stand-in for the native Bricks.Invokators64 library (image-analysis blocks over OpenCV), which
 * can't be had. Same entry points and Pack=8 layouts as 066_AnalysisBricks declares. Blocks done:
 *  - CVMosseTracker: follows the object by matching its last seen patch (grey levels, least sum of
 *    absolute differences) in a window around the last position; lost when nothing matches.
 *  - CVKMeanColorExtractor: k-means (k = 4) over pixels sampled around the given relative points;
 *    colours returned largest cluster first, channels 0..1.
 *  - CVLaplacianVarianceProcessor: variance of the 4-neighbour Laplacian of the grey picture;
 *    CVFaceLaplacianVarianceProcessor the same inside the face ellipse.
 *  - CVCosineSimilarity: cosine of two float vectors.
 *  - CVImageAbsSubtractor: per-pixel absolute difference of two pictures.
 *  - CVHogSvmHumanClassifier / CVCascadeClassifier: no trained model; the objects "found" are the
 *    4-connected regions of one marker colour (saturated red, BGR pixels) inside the work area.
 * The library's other blocks (background, contours, clusters, optical flow, fire, transforms,
 * denoising, colour comparison) are not provided: their creators are not exported.
 */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <math.h>

typedef struct { unsigned char *Data; int width, height, stride; unsigned long long time; } Image;
typedef struct { float X, Y; } RelPoint;
typedef struct { int PointsCount; RelPoint *Points; } PointArray;
typedef struct { int X, Y, W, H; } AbsRect;
typedef struct { float R, G, B; } ClusterColor;
typedef struct { int Width, Height; float *Data; } FloatImage;

typedef struct { int type; float sensitivity; int history; int preset; } MosseOptions;
typedef struct { int type; Image Frame; AbsRect Bbox; } MosseData;
typedef struct { int type; AbsRect Bbox; unsigned char IsTracking; } MosseResult;
typedef struct { int type; Image Frame; PointArray Points; } KMeanData;
typedef struct { int type; int ColorCount; ClusterColor *Colors; } KMeanResult;
typedef struct { int type; Image Frame; } VoLData;
typedef struct { int type; float Variance; } VoLResult;
typedef struct { int type; Image Frame; int CenterX, CenterY; int HalfWidth, HalfHeight; } FaceVoLData;
typedef struct { int type; FloatImage Emb1, Emb2; } EmbeddingData;
typedef struct { int type; double Cosine; } CosineResult;
typedef struct { int type; Image Frame1, Frame2; } BinaryData;
typedef struct { int type; Image *OperationResult; } BinaryResult;
typedef struct { float X, Y, W, H; } RelRect;
typedef struct { int RectsCount; RelRect *Rects; } RectArray;
typedef struct { int type; Image Frame; unsigned char IsFullImageWorkArea; RectArray WorkArea; } ClassificationData;
typedef struct { double Weight; RelRect Rect; } Response;
typedef struct { int type; int ResponsesCount; Response *Responses; } ClassificationResult;

enum { MOSSE, KMEAN, VOL, FACEVOL, COSINE, ABSDIFF, MARKERS };

typedef struct {
    int kind;
    /* tracker state */
    AbsRect box; int tracking; unsigned char *patch;
} Block;

static Block *block(int kind) { Block *b = calloc(1, sizeof(Block)); b->kind = kind; return b; }

static int grey(const Image *im, int x, int y)
{
    const unsigned char *p = im->Data + (size_t)y * im->stride + x * 3;
    return (p[0] + 2 * p[1] + p[2]) / 4;
}

static void take_patch(Block *b, const Image *im)
{
    free(b->patch);
    b->patch = malloc((size_t)b->box.W * b->box.H);
    for (int y = 0; y < b->box.H; y++)
        for (int x = 0; x < b->box.W; x++) b->patch[y * b->box.W + x] = (unsigned char)grey(im, b->box.X + x, b->box.Y + y);
}

static void clip(AbsRect *r, const Image *im)
{
    if (r->X < 0) { r->W += r->X; r->X = 0; }
    if (r->Y < 0) { r->H += r->Y; r->Y = 0; }
    if (r->X + r->W > im->width) r->W = im->width - r->X;
    if (r->Y + r->H > im->height) r->H = im->height - r->Y;
}

static void mosse_update(Block *b, const MosseData *d)
{
    const Image *im = &d->Frame;
    if (d->Bbox.W > 0 && d->Bbox.H > 0) {
        b->box = d->Bbox; clip(&b->box, im);
        b->tracking = b->box.W > 0 && b->box.H > 0;
        if (b->tracking) take_patch(b, im);
        return;
    }
    if (!b->patch || b->box.W <= 0 || b->box.H <= 0) { b->tracking = 0; return; }
    int radius = (b->box.W > b->box.H ? b->box.W : b->box.H) + 2;
    long best = -1; int bx = b->box.X, by = b->box.Y;
    for (int y = b->box.Y - radius; y <= b->box.Y + radius; y++)
        for (int x = b->box.X - radius; x <= b->box.X + radius; x++) {
            if (x < 0 || y < 0 || x + b->box.W > im->width || y + b->box.H > im->height) continue;
            long sad = 0;
            for (int py = 0; py < b->box.H && (best < 0 || sad < best); py++)
                for (int px = 0; px < b->box.W; px++) sad += labs((long)grey(im, x + px, y + py) - b->patch[py * b->box.W + px]);
            if (best < 0 || sad < best) { best = sad; bx = x; by = y; }
        }
    /* found when the mean grey difference stays under 24 levels */
    b->tracking = best >= 0 && best < 24L * b->box.W * b->box.H;
    if (b->tracking) { b->box.X = bx; b->box.Y = by; take_patch(b, im); }
}

static void kmeans(const KMeanData *d, KMeanResult *r)
{
    const Image *im = &d->Frame;
    int k = 4, half = im->width / 20 + 1, n = 0;
    int cap = d->Points.PointsCount * (2 * half + 1) * (2 * half + 1) + 1;
    float *px = malloc(sizeof(float) * 3 * cap);
    for (int i = 0; i < d->Points.PointsCount; i++) {
        int cx = (int)(d->Points.Points[i].X * im->width), cy = (int)(d->Points.Points[i].Y * im->height);
        for (int y = cy - half; y <= cy + half; y++)
            for (int x = cx - half; x <= cx + half; x++) {
                if (x < 0 || y < 0 || x >= im->width || y >= im->height) continue;
                const unsigned char *p = im->Data + (size_t)y * im->stride + x * 3;
                px[3 * n] = p[2] / 255.0f; px[3 * n + 1] = p[1] / 255.0f; px[3 * n + 2] = p[0] / 255.0f; n++;
            }
    }
    r->ColorCount = 0; r->Colors = NULL;
    if (n == 0) { free(px); return; }
    if (n < k) k = n;
    float c[4][3]; int cnt[4];
    for (int j = 0; j < k; j++) for (int t = 0; t < 3; t++) c[j][t] = px[3 * (j * n / k) + t];
    int *lab = malloc(sizeof(int) * n);
    for (int it = 0; it < 20; it++) {
        float s[4][3] = { { 0 } }; memset(cnt, 0, sizeof cnt);
        for (int i = 0; i < n; i++) {
            int bj = 0; float bd = 1e9f;
            for (int j = 0; j < k; j++) {
                float dd = 0; for (int t = 0; t < 3; t++) { float e = px[3 * i + t] - c[j][t]; dd += e * e; }
                if (dd < bd) { bd = dd; bj = j; }
            }
            lab[i] = bj; cnt[bj]++; for (int t = 0; t < 3; t++) s[bj][t] += px[3 * i + t];
        }
        for (int j = 0; j < k; j++) if (cnt[j]) for (int t = 0; t < 3; t++) c[j][t] = s[j][t] / cnt[j];
    }
    int order[4]; for (int j = 0; j < k; j++) order[j] = j;
    for (int a = 0; a < k; a++) for (int b2 = a + 1; b2 < k; b2++) if (cnt[order[b2]] > cnt[order[a]]) { int t = order[a]; order[a] = order[b2]; order[b2] = t; }
    r->Colors = malloc(sizeof(ClusterColor) * k);
    for (int j = 0; j < k; j++) { r->Colors[j].R = c[order[j]][0]; r->Colors[j].G = c[order[j]][1]; r->Colors[j].B = c[order[j]][2]; }
    r->ColorCount = k;
    free(lab); free(px);
}

static int is_marker(const unsigned char *p) { return p[2] > 180 && p[1] < 80 && p[0] < 80; }

static int in_area(const ClassificationData *d, float x, float y)
{
    if (d->IsFullImageWorkArea || d->WorkArea.RectsCount == 0) return 1;
    for (int i = 0; i < d->WorkArea.RectsCount; i++) {
        RelRect r = d->WorkArea.Rects[i];
        if (x >= r.X && y >= r.Y && x <= r.X + r.W && y <= r.Y + r.H) return 1;
    }
    return 0;
}

/* Boxes of the marker-colour regions of at least 4 pixels whose centre lies in the work area. */
static void find_markers(const ClassificationData *d, ClassificationResult *r)
{
    const Image *im = &d->Frame;
    int w = im->width, h = im->height, cap = 8;
    r->ResponsesCount = 0;
    r->Responses = malloc(sizeof(Response) * cap);
    if (w <= 0 || h <= 0) return;
    unsigned char *seen = calloc((size_t)w * h, 1);
    int *stack = malloc(sizeof(int) * (size_t)w * h);
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++) {
            int idx = y * w + x;
            if (seen[idx] || !is_marker(im->Data + (size_t)y * im->stride + x * 3)) continue;
            int top = 0, minx = x, maxx = x, miny = y, maxy = y, count = 0;
            stack[top++] = idx; seen[idx] = 1;
            while (top > 0) {
                int cur = stack[--top], cx = cur % w, cy = cur / w;
                count++;
                if (cx < minx) minx = cx;
                if (cx > maxx) maxx = cx;
                if (cy < miny) miny = cy;
                if (cy > maxy) maxy = cy;
                int nb[4][2] = { { cx + 1, cy }, { cx - 1, cy }, { cx, cy + 1 }, { cx, cy - 1 } };
                for (int k = 0; k < 4; k++) {
                    int nx = nb[k][0], ny = nb[k][1];
                    if (nx < 0 || ny < 0 || nx >= w || ny >= h) continue;
                    int n = ny * w + nx;
                    if (!seen[n] && is_marker(im->Data + (size_t)ny * im->stride + nx * 3)) { seen[n] = 1; stack[top++] = n; }
                }
            }
            RelRect box = { (float)minx / w, (float)miny / h, (float)(maxx - minx + 1) / w, (float)(maxy - miny + 1) / h };
            if (count < 4 || !in_area(d, box.X + box.W / 2, box.Y + box.H / 2)) continue;
            if (r->ResponsesCount == cap) { cap *= 2; r->Responses = realloc(r->Responses, sizeof(Response) * cap); }
            r->Responses[r->ResponsesCount].Weight = (double)count / ((maxx - minx + 1) * (maxy - miny + 1));
            r->Responses[r->ResponsesCount].Rect = box;
            r->ResponsesCount++;
        }
    free(seen); free(stack);
}

static void createBlock(intptr_t *out, int kind) { *out = (intptr_t)block(kind); }

void CreateCVMosseTracker(intptr_t *out, void *opt) { createBlock(out, MOSSE); }
void CreateCVKMeanColorExtractor(intptr_t *out, void *opt) { createBlock(out, KMEAN); }
void CreateCVLaplacianVarianceProcessor(intptr_t *out, void *opt) { createBlock(out, VOL); }
void CreateCVCosineSimilarity(intptr_t *out, void *opt) { createBlock(out, COSINE); }
void CreateCVImageAbsSubtractor(intptr_t *out, void *opt) { createBlock(out, ABSDIFF); }
void CreateCVHogSvmHumanClassifier(intptr_t *out, void *opt) { createBlock(out, MARKERS); }
void CreateCVCascadeClassifier(intptr_t *out, void *opt) { createBlock(out, MARKERS); }
void CreateCVFaceLaplacianVarianceProcessor(intptr_t *out, void *opt) { createBlock(out, FACEVOL); }

void Process(intptr_t target, void *data, void *result)
{
    Block *b = (Block *)target;
    switch (b->kind) {
    case KMEAN: kmeans((KMeanData *)data, (KMeanResult *)result); break;
    case MARKERS: find_markers((ClassificationData *)data, (ClassificationResult *)result); break;
    case VOL:
    case FACEVOL: {
        const Image *im = &((VoLData *)data)->Frame;
        const FaceVoLData *face = b->kind == FACEVOL ? (FaceVoLData *)data : NULL;
        double s = 0, s2 = 0; long n = 0;
        for (int y = 1; y + 1 < im->height; y++)
            for (int x = 1; x + 1 < im->width; x++) {
                if (face) {
                    double dx = face->HalfWidth > 0 ? (double)(x - face->CenterX) / face->HalfWidth : 2;
                    double dy = face->HalfHeight > 0 ? (double)(y - face->CenterY) / face->HalfHeight : 2;
                    if (dx * dx + dy * dy > 1) continue;
                }
                double l = grey(im, x - 1, y) + grey(im, x + 1, y) + grey(im, x, y - 1) + grey(im, x, y + 1) - 4.0 * grey(im, x, y);
                s += l; s2 += l * l; n++;
            }
        ((VoLResult *)result)->Variance = n ? (float)(s2 / n - (s / n) * (s / n)) : 0;
        break;
    }
    case COSINE: {
        EmbeddingData *e = (EmbeddingData *)data;
        int len = e->Emb1.Width * e->Emb1.Height;
        double dot = 0, a = 0, c = 0;
        for (int i = 0; i < len; i++) { dot += e->Emb1.Data[i] * e->Emb2.Data[i]; a += e->Emb1.Data[i] * e->Emb1.Data[i]; c += e->Emb2.Data[i] * e->Emb2.Data[i]; }
        ((CosineResult *)result)->Cosine = a > 0 && c > 0 ? dot / sqrt(a * c) : 0;
        break;
    }
    case ABSDIFF: {
        BinaryData *d = (BinaryData *)data;
        Image *o = malloc(sizeof(Image));
        *o = d->Frame1; o->Data = malloc((size_t)o->stride * o->height);
        for (int i = 0; i < o->stride * o->height; i++) o->Data[i] = (unsigned char)abs(d->Frame1.Data[i] - d->Frame2.Data[i]);
        ((BinaryResult *)result)->OperationResult = o;
        break;
    }
    default: break;
    }
}

void DisposeResult(intptr_t target, void *result)
{
    Block *b = (Block *)target;
    if (b->kind == KMEAN) { free(((KMeanResult *)result)->Colors); ((KMeanResult *)result)->Colors = NULL; }
    if (b->kind == MARKERS) { free(((ClassificationResult *)result)->Responses); ((ClassificationResult *)result)->Responses = NULL; }
    if (b->kind == ABSDIFF) { Image *o = ((BinaryResult *)result)->OperationResult; if (o) { free(o->Data); free(o); } }
}

int Update(intptr_t target, void *data)
{
    Block *b = (Block *)target;
    if (b->kind == MOSSE) { mosse_update(b, (MosseData *)data); return 2; }
    return 0;
}

void GetUpdateResult(intptr_t target, void *result)
{
    Block *b = (Block *)target;
    if (b->kind == MOSSE) { MosseResult *r = (MosseResult *)result; r->Bbox = b->box; r->IsTracking = (unsigned char)b->tracking; }
}

void Dispose(intptr_t target)
{
    Block *b = (Block *)target;
    if (!b) return;
    free(b->patch); free(b);
}

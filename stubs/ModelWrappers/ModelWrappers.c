/*
 * Stand-in for the native ModelWrappersTF / ModelWrappersTRT libraries (TensorFlow / TensorRT
 * wrappers), which can't be had. Same entry points and struct layouts as the managed callers
 * (065_NeuralInference) declare. No neural network runs here:
 *  - devices: the machine's CPU (/proc/cpuinfo) and NVIDIA GPUs listed under
 *    $GARDALOR_SYSROOT/proc/driver/nvidia/gpus/<bus>/information (GARDALOR_SYSROOT defaults to "").
 *  - detectors: boxes around connected regions of one marker colour (saturated red, BGR pixels).
 *  - embeddings/predictions: an 8-bin-per-channel colour histogram of each picture (24 floats).
 * Built once per library name from this one source (-DTRT for ModelWrappersTRT).
 */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <dirent.h>
#include <stdint.h>

typedef struct { int Status; char *Text; } StatusMessage;
typedef struct { void *Handle; StatusMessage *Context; } NativeHandlePair;
typedef struct { char *Label; char *Description; int Offset; int Size; long long Timestamp; } NativeStringRecord;
typedef struct { int DeviceCount; NativeStringRecord *Devices; } ComputeDeviceInfo;
typedef struct { int Length; float *Values; } FloatVectorResult;
typedef struct { int Width; int Height; unsigned char *Data; int Length; } PackedHeader;
typedef struct { int Version; PackedHeader Header; } WrappedHeader;
typedef struct { PackedHeader Input; float ScaleX; float ScaleY; } PatchOffset;
typedef struct { float X, Y, Width, Height; } NormalizedRect;
typedef struct { NormalizedRect Rect; int ClassId; float Score; } DetectedBox;
typedef struct { int Count; DetectedBox *Boxes; } BoxDetectionResult;
typedef struct { int Count; BoxDetectionResult *Items; } BatchBoxResult;
typedef struct { int DeviceIndex; unsigned char *ModelPath; unsigned char *ConfigPath; int BatchSize; } ModelConfig;
typedef struct { int Count; PackedHeader *Inputs; } PredictionRequest;
typedef struct { int Count; PatchOffset *Inputs; } DetectionInput;
typedef struct { int Count; FloatVectorResult *Vectors; } VectorBatchInput;

typedef struct { int type; int modelBytes; int device; } Model;

#define HIST_BINS 8

/* ---------- pictures ---------- */

static int is_marker(const unsigned char *p)
{
    /* B, G, R */
    return p[2] > 180 && p[1] < 80 && p[0] < 80;
}

/* Boxes of the 4-connected marker-colour regions of at least 4 pixels, in picture units. */
static BoxDetectionResult detect_markers(const PackedHeader *img)
{
    BoxDetectionResult res = { 0, NULL };
    int w = img->Width, h = img->Height, bpp = img->Length > 0 ? img->Length : 3;
    if (w <= 0 || h <= 0 || img->Data == NULL || bpp < 3) return res;
    int stride = w * bpp;
    unsigned char *seen = calloc((size_t)w * h, 1);
    int *stack = malloc(sizeof(int) * (size_t)w * h);
    int cap = 8;
    res.Boxes = malloc(sizeof(DetectedBox) * cap);
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++) {
            int idx = y * w + x;
            if (seen[idx] || !is_marker(img->Data + y * stride + x * bpp)) continue;
            int top = 0, minx = x, maxx = x, miny = y, maxy = y, count = 0;
            stack[top++] = idx; seen[idx] = 1;
            while (top > 0) {
                int cur = stack[--top], cx = cur % w, cy = cur / w;
                count++;
                if (cx < minx) minx = cx; if (cx > maxx) maxx = cx;
                if (cy < miny) miny = cy; if (cy > maxy) maxy = cy;
                int nb[4][2] = { { cx + 1, cy }, { cx - 1, cy }, { cx, cy + 1 }, { cx, cy - 1 } };
                for (int k = 0; k < 4; k++) {
                    int nx = nb[k][0], ny = nb[k][1];
                    if (nx < 0 || ny < 0 || nx >= w || ny >= h) continue;
                    int n = ny * w + nx;
                    if (!seen[n] && is_marker(img->Data + ny * stride + nx * bpp)) { seen[n] = 1; stack[top++] = n; }
                }
            }
            if (count < 4) continue;
            if (res.Count == cap) { cap *= 2; res.Boxes = realloc(res.Boxes, sizeof(DetectedBox) * cap); }
            DetectedBox *b = &res.Boxes[res.Count++];
            b->Rect.X = (float)minx / w; b->Rect.Y = (float)miny / h;
            b->Rect.Width = (float)(maxx - minx + 1) / w; b->Rect.Height = (float)(maxy - miny + 1) / h;
            b->ClassId = 0;
            b->Score = (float)count / ((maxx - minx + 1) * (maxy - miny + 1));
        }
    free(seen); free(stack);
    return res;
}

static void histogram(const PackedHeader *img, float *out)
{
    memset(out, 0, sizeof(float) * 3 * HIST_BINS);
    int bpp = img->Length > 0 ? img->Length : 3, n = img->Width * img->Height;
    if (n <= 0 || img->Data == NULL) return;
    for (int i = 0; i < n; i++)
        for (int c = 0; c < 3 && c < bpp; c++)
            out[c * HIST_BINS + img->Data[i * bpp + c] * HIST_BINS / 256] += 1.0f / n;
}

static FloatVectorResult *histograms(const PackedHeader *imgs, int count)
{
    FloatVectorResult *r = malloc(sizeof(FloatVectorResult));
    r->Length = 3 * HIST_BINS * count;
    r->Values = malloc(sizeof(float) * (r->Length > 0 ? r->Length : 1));
    for (int i = 0; i < count; i++) histogram(&imgs[i], r->Values + i * 3 * HIST_BINS);
    return r;
}

/* ---------- devices ---------- */

static char *dup(const char *s) { char *r = malloc(strlen(s) + 1); strcpy(r, s); return r; }

static ComputeDeviceInfo *list_devices(void)
{
    ComputeDeviceInfo *info = calloc(1, sizeof(ComputeDeviceInfo));
    NativeStringRecord *recs = calloc(64, sizeof(NativeStringRecord));
    int n = 0;
    const char *root = getenv("GARDALOR_SYSROOT");
    char path[1024], line[512];
    snprintf(path, sizeof path, "%s/proc/driver/nvidia/gpus", root ? root : "");
    DIR *dir = opendir(path);
    if (dir) {
        struct dirent *e;
        char *names[63]; int k = 0;
        while ((e = readdir(dir)) && k < 63) if (e->d_name[0] != '.') names[k++] = dup(e->d_name);
        closedir(dir);
        /* bus order gives the device order */
        for (int i = 0; i < k; i++) for (int j = i + 1; j < k; j++) if (strcmp(names[j], names[i]) < 0) { char *t = names[i]; names[i] = names[j]; names[j] = t; }
        for (int i = 0; i < k; i++) {
            char model[256] = "NVIDIA GPU"; int memory = 0;
            snprintf(path, sizeof path, "%s/proc/driver/nvidia/gpus/%s/information", root ? root : "", names[i]);
            FILE *f = fopen(path, "r");
            if (f) {
                while (fgets(line, sizeof line, f)) {
                    if (strncmp(line, "Model:", 6) == 0) {
                        char *v = line + 6; while (*v == ' ' || *v == '\t') v++;
                        v[strcspn(v, "\r\n")] = 0; snprintf(model, sizeof model, "%s", v);
                    } else if (strncmp(line, "Video Memory:", 13) == 0) memory = atoi(line + 13);
                }
                fclose(f);
            }
            recs[n].Label = dup(model); recs[n].Description = dup("GPU"); recs[n].Offset = i; recs[n].Size = memory; n++;
            free(names[i]);
        }
    }
    char cpu[256] = "CPU";
    FILE *f = fopen("/proc/cpuinfo", "r");
    if (f) {
        while (fgets(line, sizeof line, f))
            if (strncmp(line, "model name", 10) == 0) {
                char *v = strchr(line, ':'); if (v) { v++; while (*v == ' ') v++; v[strcspn(v, "\r\n")] = 0; snprintf(cpu, sizeof cpu, "%s", v); }
                break;
            }
        fclose(f);
    }
    recs[n].Label = dup(cpu); recs[n].Description = dup("CPU"); recs[n].Offset = n; recs[n].Size = 0; n++;
    info->DeviceCount = n; info->Devices = recs;
    return info;
}

void DisposeComputeDeviceInfo(ComputeDeviceInfo *info)
{
    if (!info) return;
    for (int i = 0; i < info->DeviceCount; i++) { free(info->Devices[i].Label); free(info->Devices[i].Description); }
    free(info->Devices); free(info);
}

void DisposeFloatVector(FloatVectorResult *r) { if (r) { free(r->Values); free(r); } }

void DisposeBatchBoxDetectionResult(BatchBoxResult *r)
{
    if (!r) return;
    for (int i = 0; i < r->Count; i++) free(r->Items[i].Boxes);
    free(r->Items); free(r);
}

#ifndef TRT
/* ---------- ModelWrappersTF ---------- */

static NativeHandlePair *pair(void *handle)
{
    NativeHandlePair *p = malloc(sizeof(NativeHandlePair));
    p->Handle = handle;
    p->Context = calloc(1, sizeof(StatusMessage));
    return p;
}

void DisposeProcessResult(NativeHandlePair *p) { if (p) { free(p->Context); free(p); } }
void DisposeModelProcessResult(NativeHandlePair *p) { if (p) { free(p->Context); p->Context = NULL; } }
void DisposeBoxDetectionResult(BoxDetectionResult *r) { if (r) { free(r->Boxes); free(r); } }

intptr_t CreateModel(int modelType, ModelConfig config, NativeHandlePair *status)
{
    Model *m = malloc(sizeof(Model));
    m->type = modelType; m->modelBytes = config.DeviceIndex; m->device = 0;
    status->Handle = NULL;
    status->Context = calloc(1, sizeof(StatusMessage));
    return (intptr_t)m;
}

void DisposeModel(intptr_t model) { free((void *)model); }

NativeHandlePair *DetectBoxes(intptr_t model, PatchOffset input)
{
    BoxDetectionResult *r = malloc(sizeof(BoxDetectionResult));
    *r = detect_markers(&input.Input);
    return pair(r);
}

NativeHandlePair *Predict(intptr_t model, PackedHeader input) { return pair(histograms(&input, 1)); }
NativeHandlePair *PredictVector(intptr_t model, PackedHeader input) { return pair(histograms(&input, 1)); }

NativeHandlePair *PredictBatch(intptr_t model, WrappedHeader data)
{
    /* Version holds the number of pictures packed back to back in Header.Data */
    int count = data.Version > 0 ? data.Version : 1;
    PackedHeader *imgs = malloc(sizeof(PackedHeader) * count);
    int bytes = data.Header.Width * data.Header.Height * (data.Header.Length > 0 ? data.Header.Length : 3);
    for (int i = 0; i < count; i++) { imgs[i] = data.Header; imgs[i].Data = data.Header.Data + (size_t)i * bytes; }
    NativeHandlePair *p = pair(histograms(imgs, count));
    free(imgs);
    return p;
}

NativeHandlePair *CreateDeviceListProcessor(void) { return pair(malloc(1)); }
NativeHandlePair *GetComputeDevices(intptr_t processor) { return pair(list_devices()); }
void DisposeDeviceListProcessor(intptr_t processor) { free((void *)processor); }

#else
/* ---------- ModelWrappersTRT ---------- */

intptr_t TRTCreateEngine(ModelConfig config)
{
    Model *m = malloc(sizeof(Model));
    m->type = 0; m->modelBytes = config.DeviceIndex; m->device = config.BatchSize;
    return (intptr_t)m;
}

void DisposeTRTEngine(intptr_t engine) { free((void *)engine); }

intptr_t TRTSpawnContext(int modelType, intptr_t engine, int batchSize, int options)
{
    Model *m = malloc(sizeof(Model));
    m->type = modelType; m->modelBytes = engine ? ((Model *)engine)->modelBytes : 0; m->device = options;
    return (intptr_t)m;
}

void DisposeTRTContext(intptr_t context) { free((void *)context); }

FloatVectorResult *TRTPredict(intptr_t context, PredictionRequest request) { return histograms(request.Inputs, request.Count); }

BatchBoxResult *TRTDetect(intptr_t context, DetectionInput input)
{
    BatchBoxResult *r = malloc(sizeof(BatchBoxResult));
    r->Count = input.Count;
    r->Items = malloc(sizeof(BoxDetectionResult) * (input.Count > 0 ? input.Count : 1));
    for (int i = 0; i < input.Count; i++) r->Items[i] = detect_markers(&input.Inputs[i].Input);
    return r;
}

FloatVectorResult *TRTPredict4Vector(intptr_t context, VectorBatchInput input)
{
    /* each vector comes back scaled to unit length */
    int total = 0;
    for (int i = 0; i < input.Count; i++) total += input.Vectors[i].Length;
    FloatVectorResult *r = malloc(sizeof(FloatVectorResult));
    r->Length = total; r->Values = malloc(sizeof(float) * (total > 0 ? total : 1));
    int o = 0;
    for (int i = 0; i < input.Count; i++) {
        double norm = 0;
        for (int j = 0; j < input.Vectors[i].Length; j++) norm += (double)input.Vectors[i].Values[j] * input.Vectors[i].Values[j];
        norm = norm > 0 ? 1.0 / __builtin_sqrt(norm) : 0;
        for (int j = 0; j < input.Vectors[i].Length; j++) r->Values[o++] = (float)(input.Vectors[i].Values[j] * norm);
    }
    return r;
}

ComputeDeviceInfo *GetComputeDevices(void) { return list_devices(); }
#endif

/* Stand-in for WMVCore.dll, the Windows Media Format runtime, built as libWMVCore.so for Mono.
 * WMCreateSyncReader gives a sync reader (IWMSyncReader + IWMHeaderInfo) whose outputs are the
 * file's video streams, read by running ffprobe and ffmpeg. Only the methods WMMediaReader calls
 * work; the rest of each vtable returns E_NOTIMPL. Calls follow Mono's COM interop: a method
 * without [PreserveSig] returning a value gets a trailing out pointer for it, and
 * WMCreateSyncReader returns the interface itself (Mono ignores PreserveSig=false on DllImport). */
#include <iconv.h>
#include <spawn.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

typedef int32_t HRESULT;
#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_FAIL ((HRESULT)0x80004005)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define NS_E_NO_MORE_SAMPLES ((HRESULT)0xC00D0BCF)

typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;
static const GUID IID_IUnknown = {0, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IWMSyncReader = {0x9397F121, 0x7705, 0x4dc9, {0xB0, 0x49, 0x98, 0xB6, 0x98, 0x18, 0x84, 0x14}};
static const GUID IID_IWMHeaderInfo = {0x96406BDA, 0x2B2B, 0x11d3, {0xB3, 0x6B, 0x00, 0xC0, 0x4F, 0x61, 0x08, 0xFF}};
static const GUID IID_IWMOutputMediaProps = {0x96406BD7, 0x2B2B, 0x11D3, {0xB3, 0x6B, 0x00, 0xC0, 0x4F, 0x61, 0x08, 0xFF}};
static const GUID IID_INSSBuffer = {0xE1CD3524, 0x03D7, 0x11d2, {0x9E, 0xED, 0x00, 0x60, 0x97, 0xD2, 0xD7, 0xCF}};
static const GUID MEDIATYPE_Video = {0x73646976, 0x0000, 0x0010, {0x80, 0x00, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71}};
static const GUID SUBTYPE_RGB24 = {0xE436EB7D, 0x524F, 0x11CE, {0x9F, 0x53, 0x00, 0x20, 0xAF, 0x0B, 0xA7, 0x70}};
static const GUID SUBTYPE_RGB32 = {0xE436EB7E, 0x524F, 0x11CE, {0x9F, 0x53, 0x00, 0x20, 0xAF, 0x0B, 0xA7, 0x70}};
static const GUID FORMAT_VideoInfo = {0x05589f80, 0xc356, 0x11ce, {0xbf, 0x01, 0x00, 0xaa, 0x00, 0x55, 0x59, 0x5a}};
#define SAME(g, h) (memcmp((g), &(h), sizeof(GUID)) == 0)

typedef struct {
	uint32_t biSize; int32_t biWidth, biHeight; uint16_t biPlanes, biBitCount;
	uint32_t biCompression, biSizeImage; int32_t biXPelsPerMeter, biYPelsPerMeter; uint32_t biClrUsed, biClrImportant;
} BITMAPINFOHEADER;
typedef struct {
	int32_t rcSource[4], rcTarget[4]; uint32_t dwBitRate, dwBitErrorRate; int64_t AvgTimePerFrame; BITMAPINFOHEADER bmiHeader;
} WMVIDEOINFOHEADER;
typedef struct {
	GUID majortype, subtype; uint32_t bFixedSizeSamples, bTemporalCompression, lSampleSize;
	GUID formattype; void *pUnk; uint32_t cbFormat; uint8_t *pbFormat;
} WM_MEDIA_TYPE;

typedef struct { int width, height, bits; int64_t frameTime; } Output; /* frameTime in 100 ns */

typedef struct { void **vt; int ref; } Obj; /* head of Buffer and Props */
typedef struct { void **vt; int ref; uint32_t len; uint8_t data[]; } Buffer;
typedef struct { void **vt; int ref; Output o; } Props;
typedef struct {
	void **vt, **vtHeader; int ref;
	char *path; int64_t duration, cursor;
	int count; Output *outs;
} Reader;

static HRESULT NotImpl(void) { return E_NOTIMPL; }
#define N (void *)NotImpl
#define ASK(p) do { if (!(p)) return E_INVALIDARG; } while (0)

/* Plain COM objects (Buffer, Props): one interface besides IUnknown. */
static HRESULT QI(void *self, const GUID *iid, void **pp, const GUID *own)
{
	if (!SAME(iid, IID_IUnknown) && !SAME(iid, *own)) { *pp = NULL; return E_NOINTERFACE; }
	((Obj *)self)->ref++;
	*pp = self;
	return S_OK;
}
static uint32_t AddRef(Obj *o) { return ++o->ref; }
static uint32_t Release(Obj *o)
{
	if (--o->ref) return o->ref;
	free(o);
	return 0;
}

/* INSSBuffer: the pixels of one decoded frame. */
static HRESULT BufQI(void *self, const GUID *iid, void **pp) { return QI(self, iid, pp, &IID_INSSBuffer); }
static HRESULT BufGetLength(Buffer *b, uint32_t *len, int32_t *ret) { *len = b->len; *ret = S_OK; return S_OK; }
static HRESULT BufGetBuffer(Buffer *b, uint8_t **p, int32_t *ret) { *p = b->data; *ret = S_OK; return S_OK; }
static void *BufferVt[] = {BufQI, AddRef, Release, BufGetLength, N, N, BufGetBuffer, N};

/* IWMOutputMediaProps: a copy of an output's format, changed by SetMediaType. */
static HRESULT PropsQI(void *self, const GUID *iid, void **pp) { return QI(self, iid, pp, &IID_IWMOutputMediaProps); }
static HRESULT GetMediaType(Props *p, WM_MEDIA_TYPE *t, uint32_t *size, int32_t *ret)
{
	uint32_t need = sizeof(WM_MEDIA_TYPE) + sizeof(WMVIDEOINFOHEADER);
	if (t && *size < need) return E_INVALIDARG;
	*size = need;
	*ret = S_OK;
	if (!t) return S_OK;
	WMVIDEOINFOHEADER *v = (WMVIDEOINFOHEADER *)(t + 1);
	uint32_t image = (uint32_t)(p->o.width * p->o.height * p->o.bits / 8);
	memset(t, 0, need);
	t->majortype = MEDIATYPE_Video;
	t->subtype = p->o.bits == 32 ? SUBTYPE_RGB32 : SUBTYPE_RGB24;
	t->bFixedSizeSamples = 1;
	t->lSampleSize = image;
	t->formattype = FORMAT_VideoInfo;
	t->cbFormat = sizeof(WMVIDEOINFOHEADER);
	t->pbFormat = (uint8_t *)v;
	v->rcSource[2] = v->rcTarget[2] = p->o.width;
	v->rcSource[3] = v->rcTarget[3] = p->o.height;
	v->AvgTimePerFrame = p->o.frameTime;
	v->bmiHeader.biSize = sizeof(BITMAPINFOHEADER);
	v->bmiHeader.biWidth = p->o.width;
	v->bmiHeader.biHeight = -p->o.height; /* frames come top-down */
	v->bmiHeader.biPlanes = 1;
	v->bmiHeader.biBitCount = (uint16_t)p->o.bits;
	v->bmiHeader.biSizeImage = image;
	return S_OK;
}
static HRESULT SetMediaType(Props *p, const WM_MEDIA_TYPE *t, int32_t *ret)
{
	ASK(t && SAME(&t->majortype, MEDIATYPE_Video));
	if (SAME(&t->subtype, SUBTYPE_RGB32)) p->o.bits = 32;
	else if (SAME(&t->subtype, SUBTYPE_RGB24)) p->o.bits = 24;
	else return E_INVALIDARG;
	*ret = S_OK;
	return S_OK;
}
static void *PropsVt[] = {PropsQI, AddRef, Release, N, GetMediaType, SetMediaType, N, N};

/* Runs a program and collects what it writes to stdout; returns its exit status, or -1. */
static int Run(char *const argv[], uint8_t **out, size_t *len)
{
	int fd[2], status;
	pid_t pid;
	posix_spawn_file_actions_t fa;
	size_t cap = 1 << 16;
	ssize_t n;
	*out = malloc(cap);
	*len = 0;
	if (!*out || pipe(fd)) return -1;
	posix_spawn_file_actions_init(&fa);
	posix_spawn_file_actions_adddup2(&fa, fd[1], 1);
	posix_spawn_file_actions_addclose(&fa, fd[0]);
	posix_spawn_file_actions_addclose(&fa, fd[1]);
	posix_spawn_file_actions_addopen(&fa, 2, "/dev/null", 1, 0);
	extern char **environ;
	int err = posix_spawnp(&pid, argv[0], &fa, NULL, argv, environ);
	posix_spawn_file_actions_destroy(&fa);
	close(fd[1]);
	if (err) { close(fd[0]); return -1; }
	while ((n = read(fd[0], *out + *len, cap - *len)) > 0) {
		*len += (size_t)n;
		if (*len == cap && !(*out = realloc(*out, cap *= 2))) break;
	}
	close(fd[0]);
	waitpid(pid, &status, 0);
	return *out && WIFEXITED(status) ? WEXITSTATUS(status) : -1;
}

static HRESULT ReaderQI(Reader *r, const GUID *iid, void **pp)
{
	if (SAME(iid, IID_IUnknown) || SAME(iid, IID_IWMSyncReader)) *pp = &r->vt;
	else if (SAME(iid, IID_IWMHeaderInfo)) *pp = &r->vtHeader;
	else { *pp = NULL; return E_NOINTERFACE; }
	r->ref++;
	return S_OK;
}
static uint32_t ReaderAddRef(Reader *r) { return ++r->ref; }
static uint32_t ReaderRelease(Reader *r)
{
	if (--r->ref) return r->ref;
	free(r->path);
	free(r->outs);
	free(r);
	return 0;
}

/* IWMSyncReader */
static HRESULT Open(Reader *r, const uint16_t *name, int32_t *ret)
{
	size_t n = 0, len, left;
	uint8_t *text;
	char *in = (char *)name, *path, *line;
	ASK(name && !r->path);
	while (name[n]) n++;
	n *= 2; /* UTF-16 bytes; the UTF-8 name takes at most 3 bytes per 2 */
	path = r->path = calloc(n * 3 / 2 + 1, 1);
	iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
	left = n * 3 / 2;
	iconv(cd, &in, &n, &path, &left);
	iconv_close(cd);
	char *argv[] = {"ffprobe", "-v", "error", "-select_streams", "v", "-show_entries",
		"stream=width,height,avg_frame_rate:format=duration", "-of", "default=nw=1", r->path, NULL};
	if (Run(argv, &text, &len) != 0) {
		free(text);
		free(r->path);
		r->path = NULL;
		return E_FAIL;
	}
	text[len] = 0;
	for (line = strtok((char *)text, "\n"); line; line = strtok(NULL, "\n")) {
		double a, b;
		Output *o = r->count ? &r->outs[r->count - 1] : NULL;
		if (sscanf(line, "width=%lf", &a) == 1) {
			r->outs = realloc(r->outs, ++r->count * sizeof(Output));
			r->outs[r->count - 1] = (Output){(int)a, 0, 24, 0};
		} else if (o && sscanf(line, "height=%lf", &a) == 1) o->height = (int)a;
		else if (o && sscanf(line, "avg_frame_rate=%lf/%lf", &a, &b) == 2 && a > 0) o->frameTime = (int64_t)(1e7 * b / a + 0.5);
		else if (sscanf(line, "duration=%lf", &a) == 1) r->duration = (int64_t)(a * 1e7 + 0.5);
	}
	free(text);
	*ret = S_OK;
	return S_OK;
}
static HRESULT SetRange(Reader *r, int64_t start, int64_t duration, int32_t *ret)
{
	ASK(r->path && start >= 0);
	r->cursor = start;
	*ret = S_OK;
	return S_OK;
}
/* Decodes the frame at the cursor (the first one starting there or later), then moves one frame on. */
static HRESULT GetNextSample(Reader *r, uint16_t stream, Buffer **sample, int64_t *time, int64_t *duration,
                             uint32_t *flags, uint32_t *outNum, uint16_t *streamNum)
{
	int i = stream ? stream - 1 : 0;
	uint8_t *pixels;
	size_t len;
	char at[32], map[32];
	ASK(r->path && i < r->count && sample);
	Output *o = &r->outs[i];
	snprintf(at, sizeof at, "%lld.%07lld", (long long)(r->cursor / 10000000), (long long)(r->cursor % 10000000));
	snprintf(map, sizeof map, "0:v:%d", i);
	char *argv[] = {"ffmpeg", "-v", "error", "-nostdin", "-ss", at, "-i", r->path, "-map", map, "-frames:v", "1",
		"-f", "rawvideo", "-pix_fmt", o->bits == 32 ? "bgra" : "bgr24", "-", NULL};
	int status = Run(argv, &pixels, &len);
	size_t size = (size_t)o->width * o->height * o->bits / 8;
	HRESULT hr = status != 0 ? E_FAIL : len == 0 ? NS_E_NO_MORE_SAMPLES : len != size ? E_FAIL : S_OK;
	Buffer *b = NULL;
	if (hr == S_OK && !(b = malloc(sizeof(Buffer) + size))) hr = E_OUTOFMEMORY;
	if (b) {
		*b = (Buffer){BufferVt, 1, (uint32_t)size};
		memcpy(b->data, pixels, size);
		if (time) *time = r->cursor;
		if (duration) *duration = o->frameTime;
		if (flags) *flags = 0;
		if (outNum) *outNum = (uint32_t)i;
		if (streamNum) *streamNum = (uint16_t)(i + 1);
		r->cursor += o->frameTime;
	}
	free(pixels);
	*sample = b;
	return hr;
}
static HRESULT GetOutputCount(Reader *r, uint32_t *count, int32_t *ret)
{
	ASK(r->path);
	*count = (uint32_t)r->count;
	*ret = S_OK;
	return S_OK;
}
static HRESULT GetOutputProps(Reader *r, uint32_t out, Props **pp, int32_t *ret)
{
	ASK(out < (uint32_t)r->count && (*pp = malloc(sizeof(Props))));
	**pp = (Props){PropsVt, 1, r->outs[out]};
	*ret = S_OK;
	return S_OK;
}
static HRESULT SetOutputProps(Reader *r, uint32_t out, Props *p, int32_t *ret)
{
	ASK(out < (uint32_t)r->count && p);
	r->outs[out].bits = p->o.bits;
	*ret = S_OK;
	return S_OK;
}
static HRESULT GetStreamNumberForOutput(Reader *r, int32_t out, int16_t *ret)
{
	ASK(out >= 0 && out < r->count);
	*ret = (int16_t)(out + 1);
	return S_OK;
}
static void *ReaderVt[] = {ReaderQI, ReaderAddRef, ReaderRelease, Open, N, SetRange, N, GetNextSample, N, N, N, N, N, N,
	GetOutputCount, GetOutputProps, SetOutputProps, N, N, N, GetStreamNumberForOutput, N, N, N};

/* IWMHeaderInfo, the reader's second interface: only the file's Duration attribute. */
#define READER(h) ((Reader *)((char *)(h) - offsetof(Reader, vtHeader)))
static HRESULT HeaderQI(void *h, const GUID *iid, void **pp) { return ReaderQI(READER(h), iid, pp); }
static uint32_t HeaderAddRef(void *h) { return ReaderAddRef(READER(h)); }
static uint32_t HeaderRelease(void *h) { return ReaderRelease(READER(h)); }
static HRESULT GetAttributeByName(void *h, uint16_t *stream, const uint16_t *name, int32_t *type, void *value,
                                  uint16_t *size, int32_t *ret)
{
	static const char duration[] = "Duration";
	int i = 0;
	while (name && name[i] && name[i] == (uint16_t)duration[i]) i++;
	ASK(READER(h)->path && *stream == 0 && name && !name[i] && !duration[i]);
	*type = 4; /* WMT_TYPE_QWORD */
	if (value) {
		ASK(*size >= 8);
		memcpy(value, &READER(h)->duration, 8);
	}
	*size = 8;
	*ret = S_OK;
	return S_OK;
}
static void *HeaderVt[] = {HeaderQI, HeaderAddRef, HeaderRelease, N, N, GetAttributeByName, N, N, N, N, N, N, N, N, N};

void *WMCreateSyncReader(void *cert, uint32_t rights)
{
	Reader *r = calloc(1, sizeof(Reader));
	if (!r) return NULL;
	r->vt = ReaderVt;
	r->vtHeader = HeaderVt;
	r->ref = 1;
	return r;
}

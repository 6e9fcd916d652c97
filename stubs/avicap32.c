/*
 * A stand-in for the Video for Windows capture window (avicap32.dll's capCreateCaptureWindowA and
 * capGetDriverDescriptionA, and User32.dll's SendMessage and SetWindowPos as the WM_CAP_* messages
 * use them) and a synthetic capture device behind it. It draws no preview: its frames are pictures
 * computed from x, y and the frame number. A streaming capture takes the frames and audio buffers
 * that the time passed has brought whenever a message reaches its window, and calls the callbacks
 * then, on the thread that sent it. The build compiles it into one library that Mono finds under
 * both DLL names, so both share this state.
 *
 * Every structure crosses as VideoCaptureDevice.cs declares it, with 32-bit fields throughout.
 * What the program reads back through a 32-bit address field (frame and audio data) or walks by
 * its low 32 bits (callback texts) lives in memory below 2 GB.
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

#define WM_USER 1024
enum {
    WM_CAP_SET_CALLBACK_ERROR = WM_USER + 2, WM_CAP_SET_CALLBACK_STATUS, WM_CAP_SET_CALLBACK_YIELD,
    WM_CAP_SET_CALLBACK_FRAME, WM_CAP_SET_CALLBACK_VIDEOSTREAM, WM_CAP_SET_CALLBACK_WAVESTREAM,
    WM_CAP_GET_USER_DATA, WM_CAP_SET_USER_DATA, WM_CAP_DRIVER_CONNECT, WM_CAP_DRIVER_DISCONNECT,
    WM_CAP_DRIVER_GET_NAME, WM_CAP_DRIVER_GET_VERSION, WM_CAP_DRIVER_GET_CAPS,
    WM_CAP_FILE_SET_CAPTURE_FILE = WM_USER + 20, WM_CAP_FILE_GET_CAPTURE_FILE, WM_CAP_FILE_ALLOCATE,
    WM_CAP_FILE_SAVEAS, WM_CAP_FILE_SET_INFOCHUNK, WM_CAP_FILE_SAVEDIB,
    WM_CAP_EDIT_COPY = WM_USER + 30,
    WM_CAP_SET_AUDIOFORMAT = WM_USER + 35, WM_CAP_GET_AUDIOFORMAT,
    WM_CAP_DLG_VIDEOFORMAT = WM_USER + 41, WM_CAP_DLG_VIDEOSOURCE, WM_CAP_DLG_VIDEODISPLAY,
    WM_CAP_GET_VIDEOFORMAT, WM_CAP_SET_VIDEOFORMAT, WM_CAP_DLG_VIDEOCOMPRESSION,
    WM_CAP_SET_PREVIEW = WM_USER + 50, WM_CAP_SET_OVERLAY, WM_CAP_SET_PREVIEWRATE, WM_CAP_SET_SCALE,
    WM_CAP_GET_STATUS, WM_CAP_SET_SCROLL,
    WM_CAP_GRAB_FRAME = WM_USER + 60, WM_CAP_GRAB_FRAME_NOSTOP, WM_CAP_SEQUENCE,
    WM_CAP_SEQUENCE_NOFILE, WM_CAP_SET_SEQUENCE_SETUP, WM_CAP_GET_SEQUENCE_SETUP,
    WM_CAP_SET_MCI_DEVICE, WM_CAP_GET_MCI_DEVICE, WM_CAP_STOP, WM_CAP_ABORT,
    WM_CAP_SINGLE_FRAME_OPEN, WM_CAP_SINGLE_FRAME_CLOSE, WM_CAP_SINGLE_FRAME,
    WM_CAP_PAL_OPEN = WM_USER + 80, WM_CAP_PAL_SAVE, WM_CAP_PAL_PASTE, WM_CAP_PAL_AUTOCREATE,
    WM_CAP_PAL_MANUALCREATE, WM_CAP_SET_CALLBACK_CAPCONTROL
};
enum {
    IDS_CAP_BEGIN = 300, IDS_CAP_END = 301, IDS_CAP_CANTOPEN = 409,
    IDS_CAP_FILE_OPEN_ERROR = 429, IDS_CAP_FILE_WRITE_ERROR = 430
};

typedef struct {
    int32_t biSize, biWidth, biHeight;
    int16_t biPlanes, biBitCount;
    int32_t biCompression, biSizeImage, biXPelsPerMeter, biYPelsPerMeter, biClrUsed, biClrImportant;
} BITMAPINFOHEADER;
typedef struct { int32_t x, y; } POINTAPI;
typedef struct {
    int32_t uiImageWidth, uiImageHeight, fLiveWindow, fOverlayWindow, fScale;
    POINTAPI ptScroll;
    int32_t fUsingDefaultPalette, fAudioHardware, fCapFileExists, dwCurrentVideoFrame,
        dwCurrentVideoFramesDropped, dwCurrentWaveSamples, dwCurrentTimeElapsedMS, hPalCurrent,
        fCapturingNow, dwReturn, wNumVideoAllocated, wNumAudioAllocated;
} CAPSTATUS;
typedef struct {
    int32_t wDeviceIndex, fHasOverlay, fHasDlgVideoSource, fHasDlgVideoFormat, fHasDlgVideoDisplay,
        fCaptureInitialized, fDriverSuppliesPalettes, hVideoIn, hVideoOut, hVideoExtIn, hVideoExtOut;
} CAPDRIVERCAPS;
typedef struct {
    int16_t wFormatTag, nChannels;
    int32_t nSamplesPerSec, nAvgBytesPerSec;
    int16_t nBlockAlign, wBitsPerSample, cbSize;
} WAVEFORMATEX;
typedef struct {
    int32_t dwRequestMicroSecPerFrame, fMakeUserHitOKToCapture, wPercentDropForError, fYield,
        dwIndexSize, wChunkGranularity, fUsingDOSMemory, wNumVideoRequested, fCaptureAudio,
        wNumAudioRequested, vKeyAbort, fAbortLeftMouse, fAbortRightMouse, fLimitEnabled, wTimeLimit,
        fMCIControl, fStepMCIDevice, dwMCIStartTime, dwMCIStopTime, fStepCaptureAt2x,
        wStepCaptureAverageFrames, dwAudioBufferSize, fDisableWriteCache, AVStreamMaster;
} CAPTUREPARMS;
typedef struct { int32_t fccInfoID, lpData, cbData; } CAPINFOCHUNK;
typedef struct { int32_t lpData, dwBufferLength, dwBytesUsed, dwTimeCaptured, dwUser, dwFlags, dwReserved[4]; } VIDEOHDR;
typedef struct { int32_t lpData, dwBufferLength, dwBytesRecorded, dwUser, dwFlags, dwLoops, lpNext, reserved; } WAVEHDR;

typedef void (*TextCallBack)(intptr_t hwnd, int id, const char *text);
typedef void (*YieldCallBack)(intptr_t hwnd);
typedef void (*HeaderCallBack)(intptr_t hwnd, void *header);
typedef void (*CapControlCallBack)(intptr_t hwnd, int state);

/* An AVI file being written: its header is written again with the final counts at the end. */
typedef struct {
    FILE *file;
    BITMAPINFOHEADER format;
    WAVEFORMATEX wave;
    int hasAudio, microSecPerFrame, frames, audioBytes, count, capacity;
    long moviStart;
    uint32_t *index; /* chunk id, offset from the movi list's type, size */
} Avi;

typedef struct {
    int used, connected, width, height, preview, overlay, scale, previewRate;
    POINTAPI scroll;
    BITMAPINFOHEADER format;
    WAVEFORMATEX wave;
    CAPTUREPARMS parms;
    CAPINFOCHUNK infoChunk;
    char captureFile[260], mciDevice[100];
    intptr_t userData;
    TextCallBack onError, onStatus;
    YieldCallBack onYield;
    HeaderCallBack onFrame, onVideoStream, onWaveStream;
    CapControlCallBack onCapControl;
    /* The current frame and the headers and texts handed to callbacks, all below 2 GB. */
    unsigned char *frame, *audio;
    size_t frameSize, audioSize;
    int frameNumber, haveFrame;
    VIDEOHDR *videoHeader;
    WAVEHDR *waveHeader;
    char *text;
    /* A streaming capture. */
    int capturing, advancing, captureAudio, frames, waveSamples, audioBuffers, elapsedMS;
    struct timespec start;
    Avi *avi, *singleFrameAvi;
    /* The palette. */
    int paletteColors, manualPalette;
    unsigned char palette[256][3];
} Window;

#define MAX_WINDOWS 256
static Window windows[MAX_WINDOWS];

static const char DriverName[] = "Synthetic Capture Device (stand-in)";
static const char DriverVersion[] = "Version 1.0";

static void *low_alloc(size_t size)
{
#ifdef MAP_32BIT
    void *p = mmap(NULL, size, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
#else
    void *p = mmap((void *)0x10000000, size, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
#endif
    return p == MAP_FAILED ? NULL : p;
}

/* A buffer below 2 GB of at least the needed size: the one given, or a larger one in its place. */
static unsigned char *low_buffer(unsigned char *buffer, size_t *size, size_t needed)
{
    if (*size < needed) {
        if (buffer)
            munmap(buffer, *size);
        *size = needed;
        buffer = low_alloc(needed);
    }
    return buffer;
}

static Window *window_of(intptr_t hwnd)
{
    if (hwnd < 1 || hwnd > MAX_WINDOWS || !windows[hwnd - 1].used)
        return NULL;
    return &windows[hwnd - 1];
}

static intptr_t handle_of(Window *w) { return w - windows + 1; }

static int stride_of(const BITMAPINFOHEADER *f) { return (f->biWidth * 3 + 3) & ~3; }

static void copy_text(char *to, const char *from, int size)
{
    if (size > 0)
        snprintf(to, size, "%s", from);
}

static void report(Window *w, TextCallBack callBack, int id, const char *format, const char *name)
{
    if (callBack == NULL)
        return;
    snprintf(w->text, 4096 - 256, format, name);
    callBack(handle_of(w), id, w->text);
}

/* Takes a new frame from the synthetic device: a picture of x, y and the frame number, rows
   bottom-up as a DIB holds them. */
static void take_frame(Window *w)
{
    BITMAPINFOHEADER *f = &w->format;
    int stride = stride_of(f), n = w->frameNumber++;

    w->frame = low_buffer(w->frame, &w->frameSize, f->biSizeImage);
    memset(w->frame, 0, f->biSizeImage);
    for (int row = 0; row < f->biHeight; row++) {
        int y = f->biHeight - 1 - row;
        unsigned char *p = w->frame + (size_t)row * stride;
        for (int x = 0; x < f->biWidth; x++, p += 3) {
            p[0] = x + 4 * n;
            p[1] = y + 2 * n;
            p[2] = (x ^ y) + n;
        }
    }
    w->haveFrame = 1;
    memset(w->videoHeader, 0, sizeof(VIDEOHDR));
    w->videoHeader->lpData = (int32_t)(intptr_t)w->frame;
    w->videoHeader->dwBufferLength = w->videoHeader->dwBytesUsed = f->biSizeImage;
    w->videoHeader->dwTimeCaptured = w->capturing ? w->elapsedMS : 0;
    w->videoHeader->dwFlags = 1 | 8; /* VHDR_DONE, VHDR_KEYFRAME */
}

static void current_frame(Window *w)
{
    if (!w->haveFrame)
        take_frame(w);
}

static void put32(FILE *file, uint32_t v) { fwrite(&v, 4, 1, file); }
static void put16(FILE *file, uint16_t v) { fwrite(&v, 2, 1, file); }
static void put_id(FILE *file, const char *id) { fwrite(id, 4, 1, file); }

/* Writes the headers up to the movi list's type, with the sizes and counts known so far. */
static void write_avi_header(Avi *a, long moviEnd, long fileEnd)
{
    FILE *file = a->file;
    int strlAudio = a->hasAudio ? 12 + 64 + 26 : 0;
    int hdrl = 4 + 64 + 12 + 64 + 48 + strlAudio;

    fseek(file, 0, SEEK_SET);
    put_id(file, "RIFF"); put32(file, fileEnd - 8); put_id(file, "AVI ");
    put_id(file, "LIST"); put32(file, hdrl); put_id(file, "hdrl");
    put_id(file, "avih"); put32(file, 56);
    put32(file, a->microSecPerFrame);
    put32(file, (uint32_t)((int64_t)a->format.biSizeImage * 1000000 / a->microSecPerFrame) + a->wave.nAvgBytesPerSec);
    put32(file, 0); put32(file, 0x10); /* AVIF_HASINDEX */
    put32(file, a->frames); put32(file, 0); put32(file, a->hasAudio ? 2 : 1);
    put32(file, a->format.biSizeImage); put32(file, a->format.biWidth); put32(file, a->format.biHeight);
    for (int i = 0; i < 4; i++)
        put32(file, 0);
    put_id(file, "LIST"); put32(file, 4 + 64 + 48); put_id(file, "strl");
    put_id(file, "strh"); put32(file, 56); put_id(file, "vids"); put_id(file, "DIB ");
    put32(file, 0); put32(file, 0); put32(file, 0);
    put32(file, a->microSecPerFrame); put32(file, 1000000); put32(file, 0); put32(file, a->frames);
    put32(file, a->format.biSizeImage); put32(file, -1); put32(file, 0);
    put16(file, 0); put16(file, 0); put16(file, a->format.biWidth); put16(file, a->format.biHeight);
    put_id(file, "strf"); put32(file, 40); fwrite(&a->format, 40, 1, file);
    if (a->hasAudio) {
        int align = a->wave.nBlockAlign > 0 ? a->wave.nBlockAlign : 1;
        put_id(file, "LIST"); put32(file, 4 + 64 + 26); put_id(file, "strl");
        put_id(file, "strh"); put32(file, 56); put_id(file, "auds"); put32(file, 0);
        put32(file, 0); put32(file, 0); put32(file, 0);
        put32(file, align); put32(file, a->wave.nAvgBytesPerSec); put32(file, 0);
        put32(file, a->audioBytes / align); put32(file, a->wave.nAvgBytesPerSec / 2);
        put32(file, -1); put32(file, align);
        put16(file, 0); put16(file, 0); put16(file, 0); put16(file, 0);
        put_id(file, "strf"); put32(file, 18);
        put16(file, a->wave.wFormatTag); put16(file, a->wave.nChannels);
        put32(file, a->wave.nSamplesPerSec); put32(file, a->wave.nAvgBytesPerSec);
        put16(file, a->wave.nBlockAlign); put16(file, a->wave.wBitsPerSample); put16(file, 0);
    }
    put_id(file, "LIST"); put32(file, moviEnd - a->moviStart - 8); put_id(file, "movi");
}

static Avi *avi_open(Window *w, int hasAudio)
{
    FILE *file = fopen(w->captureFile, "w+b");
    Avi *a;

    if (file == NULL) {
        report(w, w->onError, IDS_CAP_FILE_OPEN_ERROR, "Cannot open the capture file %s", w->captureFile);
        return NULL;
    }
    a = calloc(1, sizeof(Avi));
    a->file = file;
    a->format = w->format;
    a->wave = w->wave;
    a->hasAudio = hasAudio;
    a->microSecPerFrame = w->parms.dwRequestMicroSecPerFrame;
    write_avi_header(a, 0, 0);
    a->moviStart = ftell(file) - 12;
    return a;
}

static void avi_chunk(Avi *a, const char *id, const void *data, int size)
{
    if (a->count == a->capacity) {
        a->capacity = a->capacity ? a->capacity * 2 : 256;
        a->index = realloc(a->index, a->capacity * 3 * sizeof(uint32_t));
    }
    memcpy(&a->index[a->count * 3], id, 4);
    a->index[a->count * 3 + 1] = ftell(a->file) - a->moviStart - 8;
    a->index[a->count * 3 + 2] = size;
    a->count++;
    put_id(a->file, id);
    put32(a->file, size);
    fwrite(data, 1, size, a->file);
    if (size & 1)
        fputc(0, a->file);
}

/* Writes the index and the final header; FALSE where the file could not be written. */
static int avi_close(Window *w, Avi *a)
{
    long moviEnd = ftell(a->file);
    int ok;

    put_id(a->file, "idx1");
    put32(a->file, a->count * 16);
    for (int i = 0; i < a->count; i++) {
        fwrite(&a->index[i * 3], 4, 1, a->file);
        put32(a->file, 0x10); /* AVIIF_KEYFRAME */
        put32(a->file, a->index[i * 3 + 1]);
        put32(a->file, a->index[i * 3 + 2]);
    }
    write_avi_header(a, moviEnd, ftell(a->file));
    ok = !ferror(a->file);
    ok = fclose(a->file) == 0 && ok;
    if (!ok)
        report(w, w->onError, IDS_CAP_FILE_WRITE_ERROR, "Cannot write the capture file %s", w->captureFile);
    free(a->index);
    free(a);
    return ok;
}

static int audio_buffer_bytes(Window *w)
{
    int align = w->wave.nBlockAlign > 0 ? w->wave.nBlockAlign : 1;
    int bytes = w->parms.dwAudioBufferSize > 0 ? w->parms.dwAudioBufferSize : w->wave.nAvgBytesPerSec / 2;

    bytes -= bytes % align;
    return bytes > 0 ? bytes : align;
}

static void fill_audio_buffer(Window *w, int bytes)
{
    w->audio = low_buffer(w->audio, &w->audioSize, bytes);
    memset(w->audio, w->wave.wBitsPerSample == 8 ? 0x80 : 0, bytes); /* silence */
}

static int64_t elapsed_microseconds(Window *w)
{
    struct timespec now;

    clock_gettime(CLOCK_MONOTONIC, &now);
    return (int64_t)(now.tv_sec - w->start.tv_sec) * 1000000 + (now.tv_nsec - w->start.tv_nsec) / 1000;
}

static void end_capture(Window *w);

/* Takes the frames and audio buffers that the time passed since the capture began has brought,
   and ends the capture once its time limit has passed. */
static void advance(Window *w)
{
    int64_t elapsed, limit;
    int limited;

    if (!w->capturing || w->advancing)
        return;
    w->advancing = 1;
    elapsed = elapsed_microseconds(w);
    limit = (int64_t)w->parms.wTimeLimit * 1000000;
    limited = w->parms.fLimitEnabled && elapsed >= limit;
    if (limited)
        elapsed = limit;
    while (w->capturing && (int64_t)(w->frames + 1) * w->parms.dwRequestMicroSecPerFrame <= elapsed) {
        w->elapsedMS = (int)((int64_t)w->frames * w->parms.dwRequestMicroSecPerFrame / 1000);
        take_frame(w);
        w->frames++;
        if (w->avi)
            avi_chunk(w->avi, "00db", w->frame, w->format.biSizeImage);
        if (w->onVideoStream)
            w->onVideoStream(handle_of(w), w->videoHeader);
        if (w->parms.fYield && w->onYield)
            w->onYield(handle_of(w));
    }
    if (w->capturing) {
        w->elapsedMS = (int)(elapsed / 1000);
        if (w->captureAudio) {
            int bytes = audio_buffer_bytes(w);
            w->waveSamples = (int)((int64_t)w->elapsedMS * w->wave.nSamplesPerSec / 1000);
            while (w->capturing && (int64_t)(w->audioBuffers + 1) * bytes <= (int64_t)w->waveSamples * w->wave.nBlockAlign) {
                w->audioBuffers++;
                if (w->onWaveStream) {
                    fill_audio_buffer(w, bytes);
                    memset(w->waveHeader, 0, sizeof(WAVEHDR));
                    w->waveHeader->lpData = (int32_t)(intptr_t)w->audio;
                    w->waveHeader->dwBufferLength = w->waveHeader->dwBytesRecorded = bytes;
                    w->waveHeader->dwFlags = 1; /* WHDR_DONE */
                    w->onWaveStream(handle_of(w), w->waveHeader);
                }
            }
        }
    }
    w->advancing = 0;
    if (limited && w->capturing)
        end_capture(w);
}

/* Ends a streaming capture with what advance has taken; a capture to a file gets its audio, as
   silence, and is closed. */
static void end_capture(Window *w)
{
    w->capturing = 0;
    if (w->avi) {
        Avi *a = w->avi;
        w->avi = NULL;
        if (w->captureAudio) {
            int bytes = audio_buffer_bytes(w), total = w->waveSamples * w->wave.nBlockAlign;
            for (int done = 0; done < total; done += bytes) {
                int size = total - done < bytes ? total - done : bytes;
                fill_audio_buffer(w, size);
                avi_chunk(a, "01wb", w->audio, size);
            }
            a->audioBytes = total;
        }
        a->frames = w->frames;
        avi_close(w, a);
    }
    report(w, w->onStatus, IDS_CAP_END, "%s", "Capture ended");
}

static int start_capture(Window *w, int toFile)
{
    if (w->capturing || w->singleFrameAvi)
        return 0;
    w->captureAudio = w->parms.fCaptureAudio;
    if (toFile && (w->avi = avi_open(w, w->captureAudio)) == NULL)
        return 0;
    w->frames = w->waveSamples = w->audioBuffers = w->elapsedMS = 0;
    report(w, w->onStatus, IDS_CAP_BEGIN, "%s", "Capture started");
    if (w->onCapControl) {
        w->onCapControl(handle_of(w), 1); /* CONTROLCALLBACK_PREROLL */
        w->onCapControl(handle_of(w), 2); /* CONTROLCALLBACK_CAPTURING */
    }
    clock_gettime(CLOCK_MONOTONIC, &w->start);
    w->capturing = 1;
    while (!w->parms.fYield && w->capturing) {
        usleep(5000);
        advance(w);
    }
    return 1;
}

static void write_bmp(FILE *file, Window *w)
{
    put16(file, 0x4D42); put32(file, 14 + 40 + w->format.biSizeImage); put32(file, 0); put32(file, 14 + 40);
    fwrite(&w->format, 40, 1, file);
    fwrite(w->frame, 1, w->format.biSizeImage, file);
}

/* Runs xclip on the X clipboard with a pipe to its standard input or from its standard output;
   it keeps none of the program's other files open. */
static pid_t run_xclip(const char *direction, int *fd)
{
    int pipeFds[2], childEnd = strcmp(direction, "-i") == 0 ? 0 : 1;
    pid_t pid;

    if (pipe2(pipeFds, O_CLOEXEC) != 0)
        return -1;
    pid = fork();
    if (pid == 0) {
        int null = open("/dev/null", O_RDWR);
        dup2(childEnd == 0 ? pipeFds[0] : null, 0);
        dup2(childEnd == 1 ? pipeFds[1] : null, 1);
        dup2(null, 2);
        for (int i = 3; i < 1024; i++)
            close(i);
        execlp("xclip", "xclip", "-selection", "clipboard", "-t", "image/bmp", direction, (char *)NULL);
        _exit(127);
    }
    close(pipeFds[childEnd]);
    *fd = pipeFds[1 - childEnd];
    return pid;
}

static int wait_for(pid_t pid)
{
    int status;

    return pid > 0 && waitpid(pid, &status, 0) == pid && WIFEXITED(status) && WEXITSTATUS(status) == 0;
}

static void add_color(Window *w, const unsigned char *bgr, int max)
{
    for (int i = 0; i < w->paletteColors; i++)
        if (w->palette[i][0] == bgr[2] && w->palette[i][1] == bgr[1] && w->palette[i][2] == bgr[0])
            return;
    if (w->paletteColors < max) {
        w->palette[w->paletteColors][0] = bgr[2];
        w->palette[w->paletteColors][1] = bgr[1];
        w->palette[w->paletteColors][2] = bgr[0];
        w->paletteColors++;
    }
}

/* Adds the colours of a bottom-up DIB of 24 or 32 bits to the palette, up to max colours. */
static void add_colors(Window *w, const unsigned char *bits, int width, int height, int bitCount, int max)
{
    int step = bitCount / 8, stride = (width * step + 3) & ~3;

    if (max > 256 || max <= 0)
        max = 256;
    for (int y = 0; y < height && w->paletteColors < max; y++)
        for (int x = 0; x < width && w->paletteColors < max; x++)
            add_color(w, bits + (size_t)y * stride + x * step, max);
}

static int palette_paste(Window *w)
{
    int fd;
    pid_t pid = run_xclip("-o", &fd);
    size_t size = 0, capacity = 1 << 20;
    unsigned char *data = malloc(capacity);
    ssize_t n;
    int ok = 0;

    if (pid < 0) {
        free(data);
        return 0;
    }
    while ((n = read(fd, data + size, capacity - size)) > 0)
        if ((size += n) == capacity)
            data = realloc(data, capacity *= 2);
    close(fd);
    if (wait_for(pid) && size >= 54 && data[0] == 'B' && data[1] == 'M') {
        BITMAPINFOHEADER h;
        uint32_t offset;
        memcpy(&offset, data + 10, 4);
        memcpy(&h, data + 14, 40);
        int height = h.biHeight < 0 ? -h.biHeight : h.biHeight;
        int stride = (h.biWidth * (h.biBitCount / 8) + 3) & ~3;
        if ((h.biBitCount == 24 || h.biBitCount == 32) && h.biCompression == 0 && h.biWidth > 0
            && offset + (size_t)stride * height <= size) {
            w->paletteColors = 0;
            add_colors(w, data + offset, h.biWidth, height, h.biBitCount, 256);
            ok = 1;
        }
    }
    free(data);
    return ok;
}

static int palette_save(Window *w, const char *name)
{
    FILE *file;

    if (w->paletteColors == 0)
        return 0;
    if ((file = fopen(name, "wb")) == NULL) {
        report(w, w->onError, IDS_CAP_CANTOPEN, "Cannot open %s", name);
        return 0;
    }
    put_id(file, "RIFF"); put32(file, 4 + 8 + 4 + 4 * w->paletteColors); put_id(file, "PAL ");
    put_id(file, "data"); put32(file, 4 + 4 * w->paletteColors);
    put16(file, 0x300); put16(file, w->paletteColors);
    for (int i = 0; i < w->paletteColors; i++) {
        fwrite(w->palette[i], 3, 1, file);
        fputc(0, file);
    }
    return fclose(file) == 0;
}

static int palette_open(Window *w, const char *name)
{
    FILE *file = fopen(name, "rb");
    unsigned char header[24], entry[4];
    int count;

    if (file == NULL) {
        report(w, w->onError, IDS_CAP_CANTOPEN, "Cannot open %s", name);
        return 0;
    }
    count = fread(header, 24, 1, file) == 1 && memcmp(header, "RIFF", 4) == 0
        && memcmp(header + 8, "PAL data", 8) == 0 ? header[22] | header[23] << 8 : 0;
    if (count < 1 || count > 256) {
        fclose(file);
        return 0;
    }
    w->paletteColors = 0;
    for (int i = 0; i < count && fread(entry, 4, 1, file) == 1; i++) {
        memcpy(w->palette[i], entry, 3);
        w->paletteColors++;
    }
    fclose(file);
    return w->paletteColors == count;
}

static int copy_file(Window *w, const char *from, const char *to)
{
    FILE *in = fopen(from, "rb"), *out;
    char buffer[65536];
    size_t n;
    int ok;

    if (in == NULL) {
        report(w, w->onError, IDS_CAP_FILE_OPEN_ERROR, "Cannot open the capture file %s", from);
        return 0;
    }
    if ((out = fopen(to, "wb")) == NULL) {
        fclose(in);
        report(w, w->onError, IDS_CAP_CANTOPEN, "Cannot open %s", to);
        return 0;
    }
    while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
        fwrite(buffer, 1, n, out);
    fclose(in);
    ok = fclose(out) == 0;
    if (!ok)
        report(w, w->onError, IDS_CAP_FILE_WRITE_ERROR, "Cannot write %s", to);
    return ok;
}

static void fix_format(BITMAPINFOHEADER *f)
{
    f->biSize = 40;
    f->biPlanes = 1;
    f->biSizeImage = stride_of(f) * f->biHeight;
}

int capGetDriverDescriptionA(short index, char *name, int nameSize, char *version, int versionSize)
{
    copy_text(name, index == 0 ? DriverName : "", nameSize);
    copy_text(version, index == 0 ? DriverVersion : "", versionSize);
    return index == 0;
}

intptr_t capCreateCaptureWindowA(const char *title, int style, int x, int y, int width, int height, intptr_t parent, int id)
{
    for (int i = 0; i < MAX_WINDOWS; i++) {
        Window *w = &windows[i];
        if (w->used)
            continue;
        memset(w, 0, sizeof(Window));
        w->used = 1;
        w->width = width;
        w->height = height;
        w->format.biWidth = 320;
        w->format.biHeight = 240;
        w->format.biBitCount = 24;
        fix_format(&w->format);
        w->wave = (WAVEFORMATEX){ 1, 1, 11025, 11025, 1, 8, 0 };
        w->parms = (CAPTUREPARMS){ .dwRequestMicroSecPerFrame = 66667, .wPercentDropForError = 10,
            .dwIndexSize = 34952, .wNumVideoRequested = 5, .fCaptureAudio = 1, .wNumAudioRequested = 4,
            .vKeyAbort = 0x1B, .fAbortLeftMouse = 1, .fAbortRightMouse = 1 };
        w->previewRate = 66;
        w->text = low_alloc(4096);
        w->videoHeader = (VIDEOHDR *)(w->text + 4096 - 256);
        w->waveHeader = (WAVEHDR *)(w->text + 4096 - 128);
        return handle_of(w);
    }
    return 0;
}

int SetWindowPos(intptr_t hwnd, int insertAfter, int x, int y, int width, int height, int flags)
{
    Window *w = window_of(hwnd);

    if (w == NULL)
        return 0;
    w->width = width;
    w->height = height;
    return 1;
}

/* Copies min(size, the structure's size) bytes out to the caller's buffer. */
static int give(intptr_t to, int size, const void *from, int fromSize)
{
    memcpy((void *)to, from, size < fromSize ? size : fromSize);
    return 1;
}

static int take(void *to, int toSize, intptr_t from, int size)
{
    memcpy(to, (const void *)from, size < toSize ? size : toSize);
    return 1;
}

int SendMessage(intptr_t hwnd, int message, int wParam, intptr_t lParam)
{
    Window *w = window_of(hwnd);
    const char *name = (const char *)lParam;

    if (w == NULL)
        return 0;
    advance(w);
    switch (message) {
    case WM_CAP_SET_CALLBACK_ERROR: w->onError = (TextCallBack)lParam; return 1;
    case WM_CAP_SET_CALLBACK_STATUS: w->onStatus = (TextCallBack)lParam; return 1;
    case WM_CAP_SET_CALLBACK_YIELD: w->onYield = (YieldCallBack)lParam; return 1;
    case WM_CAP_SET_CALLBACK_FRAME: w->onFrame = (HeaderCallBack)lParam; return 1;
    case WM_CAP_SET_CALLBACK_VIDEOSTREAM: w->onVideoStream = (HeaderCallBack)lParam; return 1;
    case WM_CAP_SET_CALLBACK_WAVESTREAM: w->onWaveStream = (HeaderCallBack)lParam; return 1;
    case WM_CAP_SET_CALLBACK_CAPCONTROL: w->onCapControl = (CapControlCallBack)lParam; return 1;
    case WM_CAP_GET_USER_DATA: return (int)w->userData;
    case WM_CAP_SET_USER_DATA: w->userData = (int)lParam; return 1;
    case WM_CAP_DRIVER_CONNECT:
        w->connected = (short)wParam == 0;
        return w->connected;
    case WM_CAP_DRIVER_DISCONNECT:
        if (w->capturing)
            end_capture(w);
        w->connected = w->preview = w->overlay = 0;
        return 1;
    case WM_CAP_GET_STATUS: {
        CAPSTATUS s = { 0 };
        s.uiImageWidth = w->format.biWidth;
        s.uiImageHeight = w->format.biHeight;
        s.fLiveWindow = w->preview;
        s.fOverlayWindow = w->overlay;
        s.fScale = w->scale;
        s.ptScroll = w->scroll;
        s.fUsingDefaultPalette = w->paletteColors == 0;
        s.fAudioHardware = 1;
        s.fCapFileExists = w->captureFile[0] != 0 && access(w->captureFile, F_OK) == 0;
        s.dwCurrentVideoFrame = w->frames;
        s.dwCurrentWaveSamples = w->waveSamples;
        s.dwCurrentTimeElapsedMS = w->elapsedMS;
        s.hPalCurrent = w->paletteColors ? (int32_t)handle_of(w) << 8 : 0;
        s.fCapturingNow = w->capturing;
        s.wNumVideoAllocated = w->capturing ? w->parms.wNumVideoRequested : 0;
        s.wNumAudioAllocated = w->capturing && w->captureAudio ? w->parms.wNumAudioRequested : 0;
        return give(lParam, wParam, &s, sizeof s);
    }
    case WM_CAP_FILE_SET_CAPTURE_FILE: copy_text(w->captureFile, name, sizeof w->captureFile); return 1;
    case WM_CAP_FILE_GET_CAPTURE_FILE: copy_text((char *)lParam, w->captureFile, wParam); return 1;
    case WM_CAP_FILE_SET_INFOCHUNK: return take(&w->infoChunk, sizeof w->infoChunk, lParam, sizeof(CAPINFOCHUNK));
    case WM_CAP_SET_MCI_DEVICE: copy_text(w->mciDevice, name, sizeof w->mciDevice); return 1;
    case WM_CAP_GET_MCI_DEVICE: copy_text((char *)lParam, w->mciDevice, wParam); return 1;
    case WM_CAP_GET_SEQUENCE_SETUP: return give(lParam, wParam, &w->parms, sizeof w->parms);
    case WM_CAP_SET_SEQUENCE_SETUP: {
        CAPTUREPARMS *p = &w->parms;
        if (w->capturing)
            return 0;
        take(p, sizeof *p, lParam, wParam);
        /* A zero field means Video for Windows' default where it has one. */
        if (p->dwRequestMicroSecPerFrame <= 0) p->dwRequestMicroSecPerFrame = 66667;
        if (p->wPercentDropForError == 0) p->wPercentDropForError = 10;
        if (p->dwIndexSize == 0) p->dwIndexSize = 34952;
        if (p->wNumVideoRequested == 0) p->wNumVideoRequested = 5;
        if (p->wNumAudioRequested == 0) p->wNumAudioRequested = 4;
        return 1;
    }
    case WM_CAP_GET_AUDIOFORMAT:
        if (wParam == 0)
            return 18 + w->wave.cbSize;
        return give(lParam, wParam, &w->wave, sizeof w->wave);
    case WM_CAP_SET_AUDIOFORMAT: {
        WAVEFORMATEX wave = w->wave;
        take(&wave, sizeof wave, lParam, wParam);
        if (wave.wFormatTag != 1 || w->capturing)
            return 0;
        w->wave = wave;
        return 1;
    }
    case WM_CAP_FILE_SAVEAS: return copy_file(w, w->captureFile, name);
    case WM_CAP_FILE_ALLOCATE: {
        int fd = open(w->captureFile, O_WRONLY | O_CREAT, 0644), ok;
        if (fd < 0) {
            report(w, w->onError, IDS_CAP_FILE_OPEN_ERROR, "Cannot open the capture file %s", w->captureFile);
            return 0;
        }
        ok = ftruncate(fd, (int)lParam) == 0;
        close(fd);
        if (!ok)
            report(w, w->onError, IDS_CAP_FILE_WRITE_ERROR, "Cannot write the capture file %s", w->captureFile);
        return ok;
    }
    case WM_CAP_PAL_OPEN: return palette_open(w, name);
    case WM_CAP_PAL_SAVE: return palette_save(w, name);
    }

    /* The rest need the driver. */
    if (!w->connected)
        return 0;
    switch (message) {
    case WM_CAP_DRIVER_GET_NAME: copy_text((char *)lParam, DriverName, wParam); return 1;
    case WM_CAP_DRIVER_GET_VERSION: copy_text((char *)lParam, DriverVersion, wParam); return 1;
    case WM_CAP_DRIVER_GET_CAPS: {
        CAPDRIVERCAPS caps = { 0, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        return give(lParam, wParam, &caps, sizeof caps);
    }
    case WM_CAP_GET_VIDEOFORMAT:
        if (wParam == 0)
            return sizeof(BITMAPINFOHEADER);
        return give(lParam, wParam, &w->format, sizeof w->format);
    case WM_CAP_SET_VIDEOFORMAT: {
        BITMAPINFOHEADER f = { 0 };
        if (wParam < (int)sizeof f || w->capturing || w->singleFrameAvi)
            return 0;
        take(&f, sizeof f, lParam, wParam);
        if (f.biWidth <= 0 || f.biHeight <= 0 || f.biBitCount != 24 || f.biCompression != 0)
            return 0;
        fix_format(&f);
        w->format = f;
        w->haveFrame = 0;
        return 1;
    }
    case WM_CAP_DLG_VIDEOFORMAT:
    case WM_CAP_DLG_VIDEOSOURCE:
    case WM_CAP_DLG_VIDEODISPLAY:
    case WM_CAP_DLG_VIDEOCOMPRESSION:
        return 1; /* the synthetic device has no dialog window */
    case WM_CAP_SET_PREVIEW:
        w->preview = wParam != 0;
        if (w->preview)
            w->overlay = 0;
        return 1;
    case WM_CAP_SET_OVERLAY:
        w->overlay = wParam != 0;
        if (w->overlay)
            w->preview = 0;
        return 1;
    case WM_CAP_SET_PREVIEWRATE: w->previewRate = (short)wParam; return 1;
    case WM_CAP_SET_SCALE: w->scale = wParam != 0; return 1;
    case WM_CAP_SET_SCROLL: return take(&w->scroll, sizeof w->scroll, lParam, sizeof(POINTAPI));
    case WM_CAP_GRAB_FRAME:
    case WM_CAP_GRAB_FRAME_NOSTOP:
        if (message == WM_CAP_GRAB_FRAME)
            w->preview = w->overlay = 0;
        take_frame(w);
        if (w->onFrame)
            w->onFrame(hwnd, w->videoHeader);
        return 1;
    case WM_CAP_SEQUENCE: return start_capture(w, 1);
    case WM_CAP_SEQUENCE_NOFILE: return start_capture(w, 0);
    case WM_CAP_STOP:
    case WM_CAP_ABORT:
        if (!w->capturing)
            return 0;
        end_capture(w);
        return 1;
    case WM_CAP_SINGLE_FRAME_OPEN:
        if (w->capturing || w->singleFrameAvi)
            return 0;
        return (w->singleFrameAvi = avi_open(w, 0)) != NULL;
    case WM_CAP_SINGLE_FRAME:
        if (w->singleFrameAvi == NULL)
            return 0;
        take_frame(w);
        avi_chunk(w->singleFrameAvi, "00db", w->frame, w->format.biSizeImage);
        w->singleFrameAvi->frames++;
        return 1;
    case WM_CAP_SINGLE_FRAME_CLOSE: {
        Avi *a = w->singleFrameAvi;
        w->singleFrameAvi = NULL;
        return a != NULL && avi_close(w, a);
    }
    case WM_CAP_FILE_SAVEDIB: {
        FILE *file = fopen(name, "wb");
        if (file == NULL) {
            report(w, w->onError, IDS_CAP_CANTOPEN, "Cannot open %s", name);
            return 0;
        }
        current_frame(w);
        write_bmp(file, w);
        return fclose(file) == 0;
    }
    case WM_CAP_EDIT_COPY: {
        int fd;
        pid_t pid = run_xclip("-i", &fd);
        FILE *file;
        if (pid < 0)
            return 0;
        current_frame(w);
        file = fdopen(fd, "wb");
        write_bmp(file, w);
        fclose(file);
        return wait_for(pid);
    }
    case WM_CAP_PAL_PASTE: return palette_paste(w);
    case WM_CAP_PAL_AUTOCREATE: {
        int frames = (short)wParam > 0 ? (short)wParam : 20;
        w->paletteColors = w->manualPalette = 0;
        for (int i = 0; i < frames; i++) {
            take_frame(w);
            add_colors(w, w->frame, w->format.biWidth, w->format.biHeight, 24, (int)lParam);
        }
        return 1;
    }
    case WM_CAP_PAL_MANUALCREATE:
        if (wParam) {
            if (!w->manualPalette)
                w->paletteColors = 0;
            w->manualPalette = 1;
            take_frame(w);
            add_colors(w, w->frame, w->format.biWidth, w->format.biHeight, 24, (int)lParam);
        } else {
            w->manualPalette = 0;
            if ((int)lParam > 0 && w->paletteColors > (int)lParam)
                w->paletteColors = (int)lParam;
        }
        return 1;
    }
    return 0;
}

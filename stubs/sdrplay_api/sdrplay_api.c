/*
 * Stand-in for the receiver's native API library (sdrplay_api), so that the analyser runs and is
 * tested without a receiver. It is NOT the real library: it is written from the program's calls
 * in src/SDRplayNameSpace/SDRplay.cs and knows nothing the program does not use.
 * sdrplay_api.targets builds it with gcc into libsdrplay_api.so beside Spectrum.exe, where Mono
 * resolves [DllImport("sdrplay_api.dll")] to it.
 *
 * It reports one receiver. From Init until Uninit, ReleaseDevice or Close its own thread delivers
 * int16 I/Q blocks, in real time, computed from a signal model: carriers plus noise, mixed against
 * the tuned frequency (with the ppm correction), low-pass filtered to the IF bandwidth and scaled so
 * that level in dBFS = input dBm + FIXED_GAIN_DB - gain reduction (gRdB + the LNA state's part).
 * Samples clip at full scale; clipping raises the overload event.
 *
 * Environment (read by GetDevices and Init):
 *   RX_HW_ID     hardware id: 1 RSP1, 2 RSP2, 3 RSPduo, 4 RSPdx, 255 RSP1A (default 255),
 *                0 for no receiver (none is listed)
 *   RX_SERIAL    serial number (default STANDIN001)
 *   RX_CARRIERS  carriers as MHz:dBm pairs, comma separated (default "10.1:-40,10.3:-70";
 *                empty for noise only)
 *
 * It also exports LoadLibrary, which Spectrum.exe.config maps kernel32's LoadLibrary to.
 */
#define _GNU_SOURCE
#include <complex.h>
#include <dlfcn.h>
#include <locale.h>
#include <math.h>
#include <pthread.h>
#include <stddef.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

enum { Success = 0, Fail = 1, OutOfRange = 3, AlreadyInitialised = 9, NotInitialised = 10 };
enum { GainChange = 0, PowerOverloadChange = 1 };
enum { Overload_Detected = 0, Overload_Corrected = 1 };
enum { Tuner_A = 1, Tuner_B = 2, Tuner_Both = 3 };

#define Update_Dev_Fs              0x00000001
#define Update_Dev_Ppm             0x00000002
#define Update_Tuner_Gr            0x00008000
#define Update_Tuner_Frf           0x00020000
#define Update_Tuner_BwType        0x00040000
#define Update_Tuner_IfType        0x00080000
#define Update_Ctrl_OverloadMsgAck 0x04000000

#define FIXED_GAIN_DB 100.0      /* receiver gain with no gain reduction */
#define NOISE_DBM_HZ  (-169.0)   /* noise density at the input */
#define LNA_MAX_GR_DB 60         /* the LNA states share 0..60 dB of reduction evenly */
#define BLOCKS_PER_S  500        /* block length is 2 ms of samples */
#define MAX_BLOCK     16384
#define MAX_CARRIERS  16

/* The structures as SDRplay.cs declares them (Sequential, Pack 8, C# char = 1 byte). */
typedef struct {
    char SerNo[64];
    unsigned char hwVer, heartBeatDisabled;
    int tuner, rspDuoMode;
    double rspDuoSampleFreq;
    void *dev;
} DeviceT;

typedef struct {
    double ppm;
    struct { double fsHz; unsigned char syncUpdate, reCal; } fsFreq;
    struct { unsigned int sampleNum, period; } syncUpdate;
    struct { unsigned char resetGainUpdate, resetRfUpdate, resetFsUpdate; } resetFlags;
    int mode;
    unsigned int samplesPerPkt;
    struct { unsigned char rfNotchEnable, rfDabNotchEnable; } rsp1aParams;
    struct { unsigned char extRefOutputEn; } rsp2Params;
    struct { int extRefOutputEn; } rspDuoParams;
    struct { unsigned char hdrEnable, biasTEnable; int antennaSel; unsigned char rfNotchEnable, rfDabNotchEnable; } rspDxParams;
} DevParamsT;

typedef struct {
    struct {
        int bwType, ifType, loMode;   /* bandwidth and IF in kHz */
        struct { int gRdB; unsigned char LNAstate, syncUpdate; int minGr; float curr, max, min; } gain;
        struct { double rfHz; unsigned char syncUpdate; } rfFreq;
        struct { unsigned char dcCal, speedUp; int trackTime, refreshRateTime; } dcOffsetTuner;
    } tunerParams;
    struct {
        struct { unsigned char DCenable, IQenable; } dcOffset;
        struct { unsigned char enable, decimationFactor, wideBandSignal; } decimation;
        struct { int enable, setPoint_dBfs, knee_dBfs; unsigned char decay_ms, hang_ms; int syncUpdate; unsigned char LNAstate; } agc;
        int adsbMode;
    } ctrlParams;
    struct { unsigned char biasTEnable; } rsp1aTunerParams;
    struct { int amPortSel, antennaSel; unsigned char rfNotchEnable, biasTEnable; } rsp2TunerParams;
    struct { unsigned char biasTEnable; int tuner1AmPortSel; unsigned char tuner1AmNotchEnable, rfNotchEnable, rfDabNotchEnable; } rspDuoTunerParams;
    struct { int hdrBw; } rspDxTunerParams;
} RxChannelParamsT;

typedef struct { DevParamsT *devParams; RxChannelParamsT *rxChannelA, *rxChannelB; } DeviceParamsT;
typedef struct { unsigned int firstSampleNum; int grChanged, rfChanged, fsChanged; unsigned int numSamples; } StreamCbParamsT;
typedef struct { unsigned int gRdB, lnaGRdB; double currGain; int powerOverloadChangeType, modeChangeType; } EventParamsT;
typedef void (*StreamCallback)(short *xi, short *xq, StreamCbParamsT *p, unsigned int numSamples, unsigned int reset, void *ctx);
typedef void (*EventCallback)(int eventId, int tuner, EventParamsT *p, void *ctx);
typedef struct { StreamCallback StreamACbFn, StreamBCbFn; EventCallback EventCbFn; } CallbackFnsT;

_Static_assert(sizeof(DeviceT) == 96 && offsetof(DeviceT, dev) == 88, "DeviceT layout");
_Static_assert(sizeof(DevParamsT) == 64 && offsetof(DevParamsT, rspDxParams.antennaSel) == 56, "DevParamsT layout");
_Static_assert(sizeof(RxChannelParamsT) == 144 && offsetof(RxChannelParamsT, tunerParams.rfFreq.rfHz) == 40
               && offsetof(RxChannelParamsT, ctrlParams.agc.enable) == 80, "RxChannelParamsT layout");
_Static_assert(sizeof(EventParamsT) == 24 && sizeof(StreamCbParamsT) == 20, "callback parameter layout");

/* What the receiver is doing, as Init and Update set it; the stream thread reads it. */
typedef struct {
    double fsHz, rfHz, ppm;
    int bwKHz, ifKHz, gRdB, lnaState;
    int grChanged, rfChanged, fsChanged;   /* marks for the next block (a gain mark sends GainChange first) */
    int overload;                          /* 0 none, 1 detected and not acknowledged, 2 acknowledged */
    int grTuner;                           /* the tuner that GainChange names: the last gain update's */
} Receiver;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;   /* guards everything below */
static DeviceT device;
static int apiLocked, selected, streaming, stopping, tuner;
static DevParamsT devParams;
static RxChannelParamsT rxChannelA, rxChannelB;
static DeviceParamsT deviceParams = { &devParams, &rxChannelA, &rxChannelB };
static CallbackFnsT callbacks;
static void *callbackContext;
static pthread_t streamThread;
static Receiver rx;
static int numCarriers;
static double carrierHz[MAX_CARRIERS], carrierDbm[MAX_CARRIERS];

static int lnaStates(void)
{
    switch (device.hwVer) {
    case 1: return 4;
    case 2: return 9;
    case 4: return 28;
    default: return 10;
    }
}

static int lnaGainReduction(int state)
{
    return state * LNA_MAX_GR_DB / (lnaStates() - 1);
}

/* Output sample rate: fs for zero IF, fs/4 for the 2.048 MHz IF, fs/3 for 1.62 MHz, for 450 kHz fs/2
   with the 600 kHz filter and fs/4 with the narrower ones (as the sweep's CalcResolutionBandwidth expects). */
static double outputRate(const Receiver *r)
{
    switch (r->ifKHz) {
    case 2048: return r->fsHz / 4;
    case 1620: return r->fsHz / 3;
    case 450: return r->bwKHz < 600 ? r->fsHz / 4 : r->fsHz / 2;
    default: return r->fsHz;
    }
}

static void readCarriers(void)
{
    const char *s = getenv("RX_CARRIERS");
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    char *end;

    if (s == NULL)
        s = "10.1:-40,10.3:-70";
    for (numCarriers = 0; *s && numCarriers < MAX_CARRIERS; numCarriers++) {
        carrierHz[numCarriers] = strtod_l(s, &end, c) * 1e6;
        if (*end != ':')
            break;
        carrierDbm[numCarriers] = strtod_l(end + 1, &end, c);
        s = (*end == ',') ? end + 1 : end;
    }
    freelocale(c);
}

static void setDefaults(void)
{
    RxChannelParamsT *ch[2] = { &rxChannelA, &rxChannelB };

    memset(&devParams, 0, sizeof devParams);
    devParams.fsFreq.fsHz = 2e6;
    for (int i = 0; i < 2; i++) {
        memset(ch[i], 0, sizeof *ch[i]);
        ch[i]->tunerParams.bwType = 200;
        ch[i]->tunerParams.ifType = 450;
        ch[i]->tunerParams.loMode = 1;
        ch[i]->tunerParams.gain.gRdB = 50;
        ch[i]->tunerParams.gain.minGr = 20;
        ch[i]->tunerParams.rfFreq.rfHz = 200e6;
        ch[i]->ctrlParams.dcOffset.DCenable = 1;
        ch[i]->ctrlParams.dcOffset.IQenable = 1;
        ch[i]->rsp2TunerParams.antennaSel = 5;
    }
}

/* Fast near-Gaussian noise of unit variance: the sum of four uniform numbers. */
static double noise(unsigned long long *state)
{
    double sum = 0;
    for (int i = 0; i < 4; i++) {
        *state ^= *state << 13;
        *state ^= *state >> 7;
        *state ^= *state << 17;
        sum += (double)(*state >> 11) / 9007199254740992.0;
    }
    return (sum - 2.0) * 1.7320508075688772;
}

/* A 4th order Butterworth low-pass as two biquads, run on I and on Q. */
typedef struct { double b0, b1, b2, a1, a2; double complex z1, z2; } Biquad;

static void setLowPass(Biquad f[2], double cutoffHz, double rate)
{
    static const double q[2] = { 0.5411961, 1.3065630 };
    double w = 2 * M_PI * fmin(cutoffHz, 0.45 * rate) / rate;

    for (int i = 0; i < 2; i++) {
        double alpha = sin(w) / (2 * q[i]), a0 = 1 + alpha;
        f[i].b0 = f[i].b2 = (1 - cos(w)) / 2 / a0;
        f[i].b1 = (1 - cos(w)) / a0;
        f[i].a1 = -2 * cos(w) / a0;
        f[i].a2 = (1 - alpha) / a0;
    }
}

static double complex lowPass(Biquad f[2], double complex x)
{
    for (int i = 0; i < 2; i++) {
        double complex y = f[i].b0 * x + f[i].z1;
        f[i].z1 = f[i].b1 * x - f[i].a1 * y + f[i].z2;
        f[i].z2 = f[i].b2 * x - f[i].a2 * y;
        x = y;
    }
    return x;
}

static short toSample(double v, int *clipped)
{
    if (v > 32767 || v < -32768) {
        *clipped = 1;
        return v > 0 ? 32767 : -32768;
    }
    return (short)lrint(v);
}

/* One block of the signal model; returns 1 when any sample clipped. */
static int makeBlock(short *xi, short *xq, unsigned int n, double rate, const Receiver *r, int lnaGr,
                     Biquad filter[2], double complex phasor[], unsigned long long *seed)
{
    double lo = r->rfHz * (1 + r->ppm * 1e-6);
    double scale = 32768 * pow(10, (FIXED_GAIN_DB - r->gRdB - lnaGr) / 20);
    double sigma = scale * sqrt(pow(10, (NOISE_DBM_HZ + 10 * log10(rate)) / 10) / 2);
    double amplitude[MAX_CARRIERS];
    double complex step[MAX_CARRIERS];
    int clipped = 0;

    setLowPass(filter, r->bwKHz * 1e3 / 2, rate);
    for (int k = 0; k < numCarriers; k++) {
        double offset = carrierHz[k] - lo;
        /* beyond half the output rate the receiver's own filters have removed the carrier */
        amplitude[k] = fabs(offset) < rate / 2 ? scale * pow(10, carrierDbm[k] / 20) : 0;
        step[k] = cexp(I * 2 * M_PI * offset / rate);
        phasor[k] /= cabs(phasor[k]);
    }
    for (unsigned int i = 0; i < n; i++) {
        double complex v = sigma * (noise(seed) + I * noise(seed));
        for (int k = 0; k < numCarriers; k++) {
            v += amplitude[k] * phasor[k];
            phasor[k] *= step[k];
        }
        v = lowPass(filter, v);
        xi[i] = toSample(creal(v), &clipped);
        xq[i] = toSample(cimag(v), &clipped);
    }
    return clipped;
}

static void sendEvent(int eventId, int eventTuner, unsigned int gRdB, unsigned int lnaGr, int overloadType)
{
    EventParamsT p = { gRdB, lnaGr, FIXED_GAIN_DB - gRdB - lnaGr, overloadType, 0 };
    callbacks.EventCbFn(eventId, eventTuner, &p, callbackContext);
}

/* Runs from Init to Uninit, ReleaseDevice or Close; calls the program without holding the lock. */
static void *streamLoop(void *arg)
{
    static short xi[MAX_BLOCK], xq[MAX_BLOCK];
    Biquad filter[2] = { { 0 } };
    double complex phasor[MAX_CARRIERS];
    unsigned long long seed = 88172645463325252ULL;
    unsigned int sampleNum = 0, reset = 1;
    struct timespec due, now;

    (void)arg;
    for (int k = 0; k < MAX_CARRIERS; k++)
        phasor[k] = 1;
    clock_gettime(CLOCK_MONOTONIC, &due);
    for (;;) {
        pthread_mutex_lock(&lock);
        Receiver r = rx;
        rx.grChanged = rx.rfChanged = rx.fsChanged = 0;
        int stop = stopping;
        pthread_mutex_unlock(&lock);
        if (stop)
            break;

        double rate = outputRate(&r);
        unsigned int n = (unsigned int)fmin(fmax(rate / BLOCKS_PER_S, 256), MAX_BLOCK);
        int lnaGr = lnaGainReduction(r.lnaState);
        if (r.grChanged)
            sendEvent(GainChange, r.grTuner, r.gRdB, lnaGr, 0);
        int clipped = makeBlock(xi, xq, n, rate, &r, lnaGr, filter, phasor, &seed);
        StreamCbParamsT p = { sampleNum, r.grChanged, r.rfChanged, r.fsChanged, n };
        callbacks.StreamACbFn(xi, xq, &p, n, reset, callbackContext);
        if (callbacks.StreamBCbFn)   /* dual tuner mode: tuner B's stream is the same one receiver's */
            callbacks.StreamBCbFn(xi, xq, &p, n, reset, callbackContext);
        sampleNum += n;
        reset = 0;

        int overload = -1;
        pthread_mutex_lock(&lock);
        if (clipped && rx.overload == 0) {
            rx.overload = 1;
            overload = Overload_Detected;
        } else if (!clipped && rx.overload == 2) {
            rx.overload = 0;
            overload = Overload_Corrected;
        }
        pthread_mutex_unlock(&lock);
        if (overload >= 0)
            sendEvent(PowerOverloadChange, tuner, r.gRdB, lnaGr, overload);

        /* real time: sleep until this block's end, catching up after a long stall */
        long long ns = due.tv_nsec + (long long)(n / rate * 1e9);
        due.tv_sec += ns / 1000000000;
        due.tv_nsec = ns % 1000000000;
        clock_gettime(CLOCK_MONOTONIC, &now);
        if (now.tv_sec > due.tv_sec + 1)
            due = now;
        clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &due, NULL);
    }
    return NULL;
}

/* Stops the stream thread and waits for it (unless called from inside a callback). */
static int stopStream(void)
{
    pthread_mutex_lock(&lock);
    int wasStreaming = streaming;
    stopping = 1;
    streaming = 0;
    pthread_mutex_unlock(&lock);
    if (wasStreaming) {
        if (pthread_equal(pthread_self(), streamThread))
            pthread_detach(streamThread);
        else
            pthread_join(streamThread, NULL);
    }
    return wasStreaming;
}

void *LoadLibrary(const char *path)
{
    Dl_info info;

    (void)path;   /* the program names the API's Windows DLL: that API is this library */
    dladdr((void *)LoadLibrary, &info);
    return dlopen(info.dli_fname, RTLD_LAZY | RTLD_NOLOAD);
}

int sdrplay_api_Open(void)
{
    return Success;
}

int sdrplay_api_Close(void)
{
    stopStream();
    pthread_mutex_lock(&lock);
    selected = apiLocked = 0;
    pthread_mutex_unlock(&lock);
    return Success;
}

int sdrplay_api_DebugEnable(void *dev, unsigned int enable)
{
    (void)dev;
    (void)enable;
    return Success;
}

int sdrplay_api_LockDeviceApi(void)
{
    pthread_mutex_lock(&lock);
    int err = apiLocked ? Fail : Success;
    apiLocked = 1;
    pthread_mutex_unlock(&lock);
    return err;
}

int sdrplay_api_UnlockDeviceApi(void)
{
    pthread_mutex_lock(&lock);
    int err = apiLocked ? Success : Fail;
    apiLocked = 0;
    pthread_mutex_unlock(&lock);
    return err;
}

int sdrplay_api_GetDevices(DeviceT *devices, unsigned int *numDevs, unsigned int maxDevs)
{
    const char *hw = getenv("RX_HW_ID"), *serial = getenv("RX_SERIAL");

    *numDevs = 0;
    if (maxDevs == 0)
        return Success;
    pthread_mutex_lock(&lock);
    if (!selected && !(hw && atoi(hw) == 0)) {   /* a selected receiver is not listed */
        memset(&device, 0, sizeof device);
        strncpy(device.SerNo, serial ? serial : "STANDIN001", sizeof device.SerNo - 1);
        device.hwVer = (unsigned char)(hw ? atoi(hw) : 255);
        /* an RSPduo offers single tuner, dual tuner and master modes on both tuners */
        device.tuner = device.hwVer == 3 ? Tuner_Both : Tuner_A;
        device.rspDuoMode = device.hwVer == 3 ? 0x1 | 0x2 | 0x4 : 0;
        device.dev = &device;
        devices[0] = device;
        *numDevs = 1;
    }
    pthread_mutex_unlock(&lock);
    return Success;
}

int sdrplay_api_SelectDevice(DeviceT *d)
{
    int err = Success;

    pthread_mutex_lock(&lock);
    if (d->dev != &device || selected)
        err = Fail;
    else {
        selected = 1;
        tuner = d->tuner;
        setDefaults();
    }
    pthread_mutex_unlock(&lock);
    return err;
}

int sdrplay_api_ReleaseDevice(DeviceT *d)
{
    (void)d;
    stopStream();
    pthread_mutex_lock(&lock);
    selected = 0;
    pthread_mutex_unlock(&lock);
    return Success;
}

int sdrplay_api_GetDeviceParams(void *dev, DeviceParamsT **p)
{
    *p = &deviceParams;
    return dev == &device && selected ? Success : Fail;
}

int sdrplay_api_Init(void *dev, CallbackFnsT *fns, void *ctx)
{
    RxChannelParamsT *ch = tuner == Tuner_B ? &rxChannelB : &rxChannelA;
    int err = Success;

    readCarriers();
    pthread_mutex_lock(&lock);
    if (dev != &device || !selected)
        err = Fail;
    else if (streaming)
        err = AlreadyInitialised;
    else {
        callbacks = *fns;
        callbackContext = ctx;
        rx = (Receiver){ devParams.fsFreq.fsHz, ch->tunerParams.rfFreq.rfHz, devParams.ppm,
                         ch->tunerParams.bwType, ch->tunerParams.ifType, ch->tunerParams.gain.gRdB,
                         ch->tunerParams.gain.LNAstate, 1, 1, 1, 0, tuner };
        stopping = 0;
        streaming = pthread_create(&streamThread, NULL, streamLoop, NULL) == 0;
        err = streaming ? Success : Fail;
    }
    pthread_mutex_unlock(&lock);
    return err;
}

int sdrplay_api_Uninit(void *dev)
{
    (void)dev;
    return stopStream() ? Success : NotInitialised;
}

int sdrplay_api_Update(void *dev, int tunerSel, unsigned int reason, unsigned int reasonExt)
{
    RxChannelParamsT *ch = tunerSel == Tuner_B ? &rxChannelB : &rxChannelA;
    int err = Success;

    (void)reasonExt;   /* RSPdx settings: nothing in the model depends on them */
    pthread_mutex_lock(&lock);
    if (dev != &device || !streaming)
        err = NotInitialised;
    else {
        if (reason & Update_Tuner_Gr) {
            int gRdB = ch->tunerParams.gain.gRdB, state = ch->tunerParams.gain.LNAstate;
            if (gRdB < ch->tunerParams.gain.minGr || gRdB > 59 || state >= lnaStates())
                err = OutOfRange;
            else {
                rx.gRdB = gRdB;
                rx.lnaState = state;
                rx.grChanged = 1;
                rx.grTuner = tunerSel;
            }
        }
        if (reason & Update_Tuner_Frf) {
            double rf = ch->tunerParams.rfFreq.rfHz;
            if (rf < 1e3 || rf > 2e9)
                err = OutOfRange;
            else {
                rx.rfHz = rf;
                rx.rfChanged = 1;
            }
        }
        if (reason & Update_Dev_Fs) {
            rx.fsHz = devParams.fsFreq.fsHz;
            rx.fsChanged = 1;
        }
        if (reason & Update_Dev_Ppm)
            rx.ppm = devParams.ppm;
        if (reason & Update_Tuner_BwType)
            rx.bwKHz = ch->tunerParams.bwType;
        if (reason & Update_Tuner_IfType)
            rx.ifKHz = ch->tunerParams.ifType;
        if ((reason & Update_Ctrl_OverloadMsgAck) && rx.overload == 1)
            rx.overload = 2;
    }
    pthread_mutex_unlock(&lock);
    return err;
}

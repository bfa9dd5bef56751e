/*
 * Wraps the SDRplay native API for one receiver. It opens the API, lists devices and selects one,
 * mirrors the native device and channel parameter structures in managed copies, and receives
 * samples through callbacks the native library invokes. Property setters change only those copies
 * and OR a reason flag into a pending list. UpdateParameters writes the copies back, sends the
 * collected reasons in one update, and polls until the callbacks confirm gain, frequency or sample
 * rate changes. Calls run APIAttach, QueryDevices, SelectDevice, InitaliseDevice, then changes
 * plus UpdateParameters, then UninitaliseDevice or ReleaseDevice.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;




namespace SDRplayNameSpace
{
    public class SDRPlay
    {
        #region SDRPlay Constants

        static float ONE_OVER_32768 = (1.0f / 32768.0f);
        /// <summary>
        /// hwVer values from the device list are compared against these IDs cast to byte, so
        /// SDRPLAY_RSP1A_ID of 255 still fits. SDRPLAY_MAX_DEVICES sizes the serial and
        /// hardware-version arrays and caps the count passed to GetDevices. SDRPLAY_STATS_AVERAGE
        /// sets how many per-buffer results stream B averages.
        /// </summary>
        public enum SDRplayConstants : uint
        {
            SDRPLAY_STATS_AVERAGE =         50U,
            SDRPLAY_USB_LATENCY =           50U,
            SDRPLAY_MAX_SER_NO_LEN =        64U,
            SDRPLAY_MAX_DEVICES =            16U,
            SDRPLAY_MAX_TUNERS_PER_DEVICE =   2U,
            SDRPLAY_MAX_ROOT_NM_LEN =       128U,
            SDRPLAY_RSP1_ID =                 1U,
            SDRPLAY_RSP1A_ID =              255U,
            SDRPLAY_RSP2_ID =                 2U,
            SDRPLAY_RSPduo_ID =               3U,
            SDRPLAY_RSPdx_ID =                4U,
            ChosenIdx = 0U
        };
        #endregion

        #region SDRPlay Settings
        /// <summary>
        /// The device entry copied from AttachedDevices in SelectDevice. Its devices handle is
        /// passed to every later per-device native call, and its rspDuoMode decides which
        /// Set/Current pairs UpdateParameters waits on.
        /// </summary>
        private sdrplay_api_DeviceT ChosenDevice;
        /// <summary>
        /// Managed copies of the native structures that deviceParams points to. Setters change
        /// these fields only; the values reach library memory when InitaliseDevice or
        /// UpdateParameters writes them back with Marshal.StructureToPtr.
        /// </summary>
        private sdrplay_api_DevParamsT devParams;
        private sdrplay_api_RxChannelParamsT rxChannelA;
        /// <summary>
        /// Read and written back only when tuner B or Both is the claimed tuner; otherwise it keeps
        /// its default values.
        /// </summary>
        private sdrplay_api_RxChannelParamsT rxChannelB;
        /// <summary>
        /// Holds the three native pointers unmarshalled from pdeviceParams in SelectDevice.
        /// GetDeviceParameters reads through them and the write-back steps write through them, so
        /// they must be filled before either runs.
        /// </summary>
        private sdrplay_api_DeviceParamsT deviceParams;

        // callback functions
        public static sdrplay_api_CallbackFnsT cbFns;
        /// <summary>
        /// These delegates and cbFns are static, so they stay reachable after InitaliseDevice
        /// returns. The library calls them while UpdateParameters sleeps and polls, and a delegate
        /// that had been collected could no longer be called.
        /// </summary>
        public static sdrplay_api_StreamCallback_t StreamACallback;
        public static sdrplay_api_StreamCallback_t StreamBCallback;
        public static sdrplay_api_EventCallback_t EventCallback;
        /// <summary>
        /// Filled by sdrplay_api_GetDevices in QueryDevices and indexed by SelectDevice with
        /// RSP_ChosenDeviceIdx. GetDevices is told at most SDRPLAY_MAX_DEVICES (16) entries, so
        /// only the first 16 of these 64 slots are used.
        /// </summary>
        private sdrplay_api_DeviceT[] AttachedDevices = new sdrplay_api_DeviceT[64];
        /// <summary>
        /// Receives the pointer from sdrplay_api_GetDeviceParams; SelectDevice unmarshals it into
        /// deviceParams straight away.
        /// </summary>
        private IntPtr pdeviceParams = IntPtr.Zero;

        /// <summary>
        /// Backing bit sets for the ReasonForUpdate and ReasonForUpdateExtension properties. They
        /// are cleared only by direct assignment to these fields, after a successful
        /// InitaliseDevice or UpdateParameters.
        /// </summary>
        private sdrplay_api_ReasonForUpdateT UpdateParameterList;
        private sdrplay_api_ReasonForUpdateExtension1T UpdateExtensionParameterList;
        /// <summary>
        /// Chooses which update call UpdateParameters makes: false sends the main reasons with no
        /// extension word, and true sends both words together. The RSPdx setters raise it, and
        /// every completed UpdateParameters clears it.
        /// </summary>
        private Boolean ExtensionUpdateRequired = false;

        /// <summary>
        /// Index i holds the hwVer of the i-th device found by QueryDevices. The serial array below
        /// holds that device's serial number with NUL and space padding trimmed. Entries past
        /// RSP_NumberOfDevices keep whatever an earlier listing or the defaults left there.
        /// </summary>
        private uint[] _RSP_AttachedDevices = new uint[(UInt32)SDRplayConstants.SDRPLAY_MAX_DEVICES];
        private string[] _RSP_AttachedSerialNumbers = new string[(UInt32)SDRplayConstants.SDRPLAY_MAX_DEVICES];

        private List<string> FFTRawData = new List<string>();
        /// <summary>
        /// Fifty-slot averaging buffers. Stream B writes one value per processed callback into the
        /// slot StreamBBufferCounter names. Once all 50 are filled it averages them and starts
        /// again at slot 0. The stream A arrays have the same size.
        /// </summary>
        private double[] StreamAPowerArray = new double[(UInt32)SDRplayConstants.SDRPLAY_STATS_AVERAGE];
        private double[] StreamASNRArray = new double[(UInt32)SDRplayConstants.SDRPLAY_STATS_AVERAGE];
        private double[] StreamARMSVoltageArray = new double[(UInt32)SDRplayConstants.SDRPLAY_STATS_AVERAGE];
        private double[] StreamBPowerArray = new double[(UInt32)SDRplayConstants.SDRPLAY_STATS_AVERAGE];
        private double[] StreamBSNRArray = new double[(UInt32)SDRplayConstants.SDRPLAY_STATS_AVERAGE];
        private double[] StreamBRMSVoltageArray = new double[(UInt32)SDRplayConstants.SDRPLAY_STATS_AVERAGE];

        /// <summary>
        /// Global Device Variables
        /// </summary>

        // Status Update Paramaters for Stream A
        private Int32 StreamAPacketCounter = 0;
        /// <summary>
        /// Packet counters count processed callbacks up to 100 as a warm-up, and buffer counters
        /// index the 50-slot arrays. InitaliseDevice and UpdateParameters reset them, so averaging
        /// restarts after any change.
        /// </summary>
        private Int32 StreamABufferCounter = 0;
        // Status Update Paramaters for Dual mode Tuner B of RSPduo
        private Int32 StreamBPacketCounter = 0;
        private Int32 StreamBBufferCounter = 0;

        #endregion

        #region SDRplay API

        /// <summary>
        /// All entry points use the C calling convention and return the API error code; the callers
        /// compare that code against sdrplay_api_Success.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_Open();
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_Close();
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe sdrplay_api_ErrT sdrplay_api_ApiVersion(float* apiVer);
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_LockDeviceApi();
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_UnlockDeviceApi();
        /// <summary>
        /// The library fills the caller's array in place and writes through numDevs how many
        /// entries it filled.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe sdrplay_api_ErrT sdrplay_api_GetDevices([In, Out] sdrplay_api_DeviceT[] AttachedDevices, uint* numDevs, uint maxDevs);
        /// <summary>
        /// Takes the entry by ref, so the library receives the mode, tuner, sample rate and
        /// heartbeat fields SelectDevice wrote into ChosenDevice, and any value it writes back
        /// lands there.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_SelectDevice(ref sdrplay_api_DeviceT device);
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_ReleaseDevice(ref sdrplay_api_DeviceT device);
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe char* sdrplay_api_GetErrorString(sdrplay_api_ErrT err);
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_DebugEnable(IntPtr dev, uint enable);
        /// <summary>
        /// Returns, through the out parameter, a pointer to a parameter block the library owns. The
        /// managed code reads and writes that block through Marshal but never allocates or frees
        /// it.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_GetDeviceParams(IntPtr dev, out IntPtr deviceParams);
        /// <summary>
        /// callbackFns is passed by ref, so each delegate field is marshalled as a native function
        /// pointer. InitaliseDevice passes null for cbContext.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern sdrplay_api_ErrT sdrplay_api_Init(IntPtr dev, ref sdrplay_api_CallbackFnsT callbackFns, void* cbContext);
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_Uninit(IntPtr dev);
        /// <summary>
        /// Sends one bit set of main reasons and one of extension reasons; tuner picks the channel
        /// that the change applies to.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_Update(IntPtr dev, sdrplay_api_TunerSelectT tuner, sdrplay_api_ReasonForUpdateT ReasonForUpdate, sdrplay_api_ReasonForUpdateExtension1T ReasonForUpdateExtension);
        /// <summary>
        /// currentTuner is passed by ref; on success RSPduoSwapActiveTuner stores the value the
        /// library leaves in it into RSPduoProgrammedTuner.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_SwapRspDuoActiveTuner(IntPtr dev, ref sdrplay_api_TunerSelectT currentTuner, sdrplay_api_RspDuo_AmPortSelectT tuner1AmPortSel);
        /// <summary>
        /// The rate is passed by ref. RSPduoSwapMasterSlaveSampleRate hands it
        /// devParams.fsFreq.fsHz, so whatever the library writes lands directly in the managed
        /// copy.
        /// </summary>
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern sdrplay_api_ErrT sdrplay_api_SwapRspDuoDualTunerModeSampleRate(IntPtr dev, ref double currentSampleRate);

        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern mir_sdr_ErrT mir_sdr_ProgramVidPidSerno(Int16 vid, Int16 pid, [MarshalAs(UnmanagedType.LPStr)] string serno);
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe mir_sdr_ErrT mir_sdr_GetDevices([In, Out] mir_sdr_DeviceT[] devices, uint* numDevs, uint maxDev);
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern mir_sdr_ErrT mir_sdr_ReleaseDeviceIdx();
        [DllImport("sdrplay_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern mir_sdr_ErrT mir_sdr_SetDeviceIdx(UInt32 idx);


        /// <summary>
        /// Numbered from 0 in declaration order, so the order must stay aligned with the integers
        /// the library returns; inserting a member would shift every later code. The mir_sdr list
        /// below follows the same rule.
        /// </summary>
        public enum sdrplay_api_ErrT
        {
            sdrplay_api_Success = 0,
            sdrplay_api_Fail,
            sdrplay_api_InvalidParam,
            sdrplay_api_OutOfRange,
            sdrplay_api_GainUpdateError,
            sdrplay_api_RfUpdateError,
            sdrplay_api_FsUpdateError,
            sdrplay_api_HwError,
            sdrplay_api_AliasingError,
            sdrplay_api_AlreadyInitialised,
            sdrplay_api_NotInitialised,
            sdrplay_api_NotEnabled,
            sdrplay_api_HwVerError,
            sdrplay_api_OutOfMemError,
            sdrplay_api_ServiceNotResponding,
            sdrplay_api_StartPending,
            sdrplay_api_StopPending,
            sdrplay_api_InvalidMode
        }

        public enum mir_sdr_ErrT
        {
            mir_sdr_Success = 0,
            mir_sdr_Fail,
            mir_sdr_InvalidParam,
            mir_sdr_OutOfRange,
            mir_sdr_GainUpdateError,
            mir_sdr_RfUpdateError,
            mir_sdr_FsUpdateError,
            mir_sdr_HwError,
            mir_sdr_AliasingError,
            mir_sdr_NotInitialised
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate void sdrplay_api_EventCallback_t(sdrplay_api_EventT eventId, sdrplay_api_TunerSelectT tuner, sdrplay_api_EventParamsT* EventParams, void* cbContext);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate void sdrplay_api_StreamCallback_t(short* xi, short* xq, sdrplay_api_StreamCbParamsT* StreamParams, UInt32 numSamples, UInt32 reset, void* cbContext);
        /// <summary>
        /// Raised synchronously from the native callbacks. The receive event comes from stream A's
        /// callback on every buffer, and the event event comes after every device event, so
        /// handlers run on whatever thread invokes those callbacks.
        /// </summary>
        public event sdr_receiveEventHandler SDRPlay_receiveEvent;
        public event sdr_EventEventHandler SDRPlay_eventEvent;
        public delegate void sdr_receiveEventHandler(object sender, SDRPlayReceiveEventArgs e);
        public delegate void sdr_EventEventHandler(object sender, SDRPLayEventEventArgs e);

        public struct mir_sdr_DeviceT
        {
            public IntPtr SerNo;
            public IntPtr DevNm;
            public byte hwVer;
        }
        /// <summary>
        /// Field order and types mirror the native device parameter block. Marshal.PtrToStructure
        /// and StructureToPtr copy it field by field, so adding, removing or reordering a field
        /// would misplace every later value. The other parameter structs below follow the same
        /// rule.
        /// </summary>
        public struct sdrplay_api_DevParamsT
        {
            public Double ppm;
            public sdrplay_api_FsFreqT fsFreq;
            public sdrplay_api_SyncUpdateT syncUpdate;
            public sdrplay_api_ResetFlagsT resetFlags;
            public sdrplay_api_TransferModeT mode;
            public UInt32 samplesPerPkt;
            public sdrplay_api_Rsp1aParamsT rsp1aParams;
            public sdrplay_api_Rsp2ParamsT rsp2Params;
            public sdrplay_api_RspDuoParamsT rspDuoParams;
            public sdrplay_api_RspDxParamsT rspDxParams;
        }

        /// <summary>
        /// Three pointers into library-owned memory: the device parameters and the two channel
        /// parameter blocks. A channel pointer is dereferenced only when the claimed tuner covers
        /// that channel.
        /// </summary>
        public struct sdrplay_api_DeviceParamsT
        {
            public
            IntPtr devParams;
            public IntPtr rxChannelA;
            public IntPtr rxChannelB;
        }

        /// <summary>
        /// One entry of the device list. SerNo is a fixed 64-element array that QueryDevices turns
        /// into a trimmed string, and hwVer is compared with the SDRplayConstants IDs. devices is
        /// the handle later passed to every per-device call.
        /// </summary>
        public struct sdrplay_api_DeviceT
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (Int32)SDRplayConstants.SDRPLAY_MAX_SER_NO_LEN)]
            public Char[] SerNo;// original = Char[64]
            public Char hwVer;
            public Char heartBeatDisabled; // added to help with realtime operation.
            public sdrplay_api_TunerSelectT tuner;
            public sdrplay_api_RspDuoModeT rspDuoMode;
            public Double rspDuoSampleFreq;
            public IntPtr devices;
        }

        /// <summary>
        /// Tuner-level settings for one channel. The IF mode, IF bandwidth, DC calibration,
        /// frequency and gain properties write into these through whichever channel copy they pick.
        /// </summary>
        public struct sdrplay_api_TunerParamsT
        {
            public sdrplay_api_Bw_MHzT bwType;
            public sdrplay_api_If_kHzT ifType;
            public sdrplay_api_LoModeT loMode;
            public sdrplay_api_GainT gain;
            public sdrplay_api_RfFreqT rfFreq;
            public sdrplay_api_DcOffsetTunerT dcOffsetTuner;
        }



        public struct sdrplay_api_Rsp1aParamsT
        {
            public Char rfNotchEnable;
            public Char rfDabNotchEnable;
        }

        public struct sdrplay_api_Rsp2ParamsT
        {
            public Char extRefOutputEn;
        }

        public struct sdrplay_api_RspDuoParamsT
        {
            public int extRefOutputEn;
        }

        public struct sdrplay_api_RspDxParamsT
        {
            public Char hdrEnable;
            public Char biasTEnable;
            public sdrplay_api_RspDx_AntennaSelectT antennaSel;
            public Char rfNotchEnable;
            public Char rfDabNotchEnable;
        }

        public struct sdrplay_api_ControlParamsT
        {
            public sdrplay_api_DcOffsetT dcOffset;
            public sdrplay_api_DecimationT decimation;
            public sdrplay_api_AgcT agc;
            public sdrplay_api_AdsbModeT adsbMode;
        }

        /// <summary>
        /// One per channel. It carries the blocks for every RSP model, and each model-specific
        /// property touches only the block for its own model.
        /// </summary>
        public struct sdrplay_api_RxChannelParamsT
        {
            public
            sdrplay_api_TunerParamsT tunerParams;
            public sdrplay_api_ControlParamsT ctrlParams;
            public sdrplay_api_Rsp1aTunerParamsT rsp1aTunerParams;
            public sdrplay_api_Rsp2TunerParamsT rsp2TunerParams;
            public sdrplay_api_RspDuoTunerParamsT rspDuoTunerParams;
            public sdrplay_api_RspDxTunerParamsT rspDxTunerParams;
        }

        public struct sdrplay_api_Rsp1aTunerParamsT
        {
            public Char biasTEnable;
        }

        public struct sdrplay_api_Rsp2TunerParamsT
        {
            public sdrplay_api_Rsp2_AmPortSelectT amPortSel;
            public sdrplay_api_Rsp2_AntennaSelectT antennaSel;
            public Char rfNotchEnable;
            public Char biasTEnable;
        }

        public struct sdrplay_api_RspDuoTunerParamsT
        {
            public Char biasTEnable;
            public sdrplay_api_RspDuo_AmPortSelectT tuner1AmPortSel;
            public Char tuner1AmNotchEnable;
            public Char rfNotchEnable;
            public Char rfDabNotchEnable;
        }

        public struct sdrplay_api_RspDxTunerParamsT
        {
            public sdrplay_api_RspDx_HdrModeBwT hdrBw;
        }

        /// <summary>
        /// fsHz is in hertz; RSP_SampleRate stores its value here unchanged, for example 2000000.0
        /// for 2 MHz.
        /// </summary>
        public struct sdrplay_api_FsFreqT
        {
            public double fsHz;
            public Char syncUpdate;
            public Char reCal;
        }

        /// <summary>
        /// rfHz is in hertz. RSP_RxFrequency takes megahertz and multiplies by 1,000,000 before
        /// storing here, so 100.5 becomes 100,500,000.
        /// </summary>
        public struct sdrplay_api_RfFreqT
        {
            public Double rfHz;
            public Char syncUpdate;
        }
        public struct sdrplay_api_GainValuesT //float = System.Single 
        {
            public Single curr;
            public Single max;
            public Single min;
        }

        /// <summary>
        /// gRdB receives the IF argument of RSP_GainUpdate and LNAstate its LNA argument. The
        /// Tuner_Gr reason recorded with them makes UpdateParameters send both.
        /// </summary>
        public struct sdrplay_api_GainT
        {
            public int gRdB;
            public Char LNAstate;
            public Char syncUpdate;
            public sdrplay_api_MinGainReductionT minGr;
            public sdrplay_api_GainValuesT gainVals;
        }

        // callback functions
        public struct sdrplay_api_CallbackFnsT
        {
            /// <summary>
            /// FunctionPtr marshalling turns each delegate into a native entry point when the
            /// struct is passed to sdrplay_api_Init. StreamBCbFn stays null unless the RSPduo runs
            /// in dual tuner mode.
            /// </summary>
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public sdrplay_api_StreamCallback_t StreamACbFn;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public sdrplay_api_StreamCallback_t StreamBCbFn;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public sdrplay_api_EventCallback_t EventCbFn;
        }

        /// <summary>
        /// Delivered with a gain change event. EventCallbackFunction stores gRdB and lnaGRdB as the
        /// Set values and their sum as the system gain reduction.
        /// </summary>
        public struct sdrplay_api_GainCbParamT
        {
            public UInt32 gRdB;
            public UInt32 lnaGRdB;
            public double currGain;
        }

        public enum sdrplay_api_PowerOverloadCbEventIdT
        {
            sdrplay_api_Overload_Detected,
            sdrplay_api_Overload_Corrected
        }
        public struct sdrplay_api_PowerOverloadCbParamT
        {
            public sdrplay_api_PowerOverloadCbEventIdT powerOverloadChangeType;
        }
        public enum sdrplay_api_RspDuoModeCbEventIdT
        {
            sdrplay_api_MasterInitialised,
            sdrplay_api_SlaveAttached,
            sdrplay_api_SlaveDetached,
            sdrplay_api_SlaveInitialised,
            sdrplay_api_SlaveUninitialised
        }
        public struct sdrplay_api_RspDuoModeCbParamT
        {
            public sdrplay_api_RspDuoModeCbEventIdT modeChangeType;
        }

        public enum sdrplay_api_EventT
        {
            sdrplay_api_GainChange,
            sdrplay_api_PowerOverloadChange,
            sdrplay_api_DeviceRemoved,
            sdrplay_api_RspDuoModeChange
        }

        /// <summary>
        /// EventCallbackFunction reads gainParams for gain change events and powerOverloadParams
        /// for power overload events; other event types read nothing from it.
        /// </summary>
        public struct sdrplay_api_EventParamsT
        {
            public sdrplay_api_GainCbParamT gainParams;
            public sdrplay_api_PowerOverloadCbParamT powerOverloadParams;
            public sdrplay_api_RspDuoModeCbParamT rsp3ModeParams;
        }

        /// <summary>
        /// grChanged, rfChanged and fsChanged are non-zero in a callback that follows a gain,
        /// frequency or sample rate change. The stream callbacks then copy Set values into Current,
        /// which releases the waits in UpdateParameters. Stream B bounds its statistics loops by
        /// numSamples.
        /// </summary>
        public struct sdrplay_api_StreamCbParamsT
        {
            public UInt32 firstSampleNum;
            public Int32 grChanged;
            public Int32 rfChanged;
            public Int32 fsChanged;
            public UInt32 numSamples;
        }

        public struct sdrplay_api_ResetFlagsT
        {
            public Char resetGainUpdate;
            public Char resetRfUpdate;
            public Char resetFsUpdate;
        }

        public struct sdrplay_api_SyncUpdateT
        {
            public UInt32 sampleNum;
            public UInt32 period;
        }

        public struct sdrplay_api_DcOffsetT
        {
            public Char DCenable;
            public Char IQenable;
        }

        public struct sdrplay_api_DecimationT
        {
            public Char enable;
            public Char decimationFactor;
            public Char wideBandSignal;
        }

        public struct sdrplay_api_DcOffsetTunerT
        {
            public Char dcCal;
            public Char speedUp;
            public Int32 trackTime;
            public Int32 refreshRateTime;
        }

        public struct sdrplay_api_AgcT
        {
            public sdrplay_api_AgcControlT enable;
            public Int32 setPoint_dBfs;
            public Int32 knee_dBfs;
            public Char decay_ms;
            public Char hang_ms;
            public Int32 syncUpdate;
            public Char LNAstate;
        }
        #endregion

        #region SDRPlay Properties

        /// <summary>
        /// The setter ORs instead of replacing, so successive property changes accumulate. Setting
        /// RSP_RxFrequency and then RSP_SampleRate leaves 0x00020000 | 0x00000001 = 0x00020001.
        /// Assigning Update_None through this setter clears nothing; only direct writes to
        /// UpdateParameterList do.
        /// </summary>
        private sdrplay_api_ReasonForUpdateT ReasonForUpdate
        {
            get { return UpdateParameterList; }
            set { UpdateParameterList |= value; }
        }

        /// <summary>
        /// Follows the same accumulating rule for the RSPdx extension flags. These reach the
        /// library only if ExtensionUpdateRequired is true when UpdateParameters runs.
        /// </summary>
        private sdrplay_api_ReasonForUpdateExtension1T ReasonForUpdateExtension
        {
            get { return UpdateExtensionParameterList; }
            set { UpdateExtensionParameterList |= value; }
        }


        /// <summary>
        /// Exposes the array itself, so callers read the hwVer values QueryDevices wrote and can
        /// also replace the whole array.
        /// </summary>
        public uint[] RSP_AttachedDevices
        {
            get { return _RSP_AttachedDevices; }
            set { _RSP_AttachedDevices = value; }
        }

        public string[] RSP_AttachedSerialNumbers
        {
            get { return _RSP_AttachedSerialNumbers; }
            set { _RSP_AttachedSerialNumbers = value; }
        }
        /// <summary>
        /// Set by QueryDevices from the native count, and QueryDevices copies exactly this many
        /// entries.
        /// </summary>
        public int RSP_NumberOfDevices { get; set; }
        /// <summary>
        /// Read by SelectDevice as the index into AttachedDevices. Values equal to or above
        /// RSP_NumberOfDevices pick an entry that the latest listing did not fill.
        /// </summary>
        public int RSP_ChosenDeviceIdx { get; set; }
        /// <summary>
        /// The requested RSPduo mode. SelectDevice reads it when the device reports the Master bit,
        /// and InitaliseDevice reads it to decide whether a stream B callback is registered.
        /// </summary>
        public sdrplay_api_RspDuoModeT RSPduo_Operating_Mode { get; set; }
        /// <summary>
        /// The tuner the session claims. It decides which channel blocks are read and written back.
        /// Together with dual tuner mode, it decides whether the frequency and sample rate setters
        /// record stream B or stream A targets.
        /// </summary>
        public sdrplay_api_TunerSelectT RSPduo_Tuner_Resource_Selected { get; set; }
        /// <summary>
        /// The tuner addressed by the per-tuner properties and by every update call: B uses channel
        /// B, and any other value uses channel A. SelectDevice sets it to A for single-tuner
        /// models, and RSPduoSwapActiveTuner changes it.
        /// </summary>
        public sdrplay_api_TunerSelectT RSPduoProgrammedTuner { get; set; }

        /// <summary>
        /// Like the other per-tuner properties, the setter writes one channel copy and records its
        /// reason; nothing is sent until UpdateParameters. With Tuner_Both programmed, only channel
        /// A changes.
        /// </summary>
        public sdrplay_api_If_kHzT RSP_IFMode
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.tunerParams.ifType);
                else
                    return (rxChannelA.tunerParams.ifType);
            }
            set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.tunerParams.ifType = value;
                else
                    rxChannelA.tunerParams.ifType = value;
                this.ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_IfType;
            }
        }

        public sdrplay_api_Bw_MHzT RSP_IFBandwdith
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.tunerParams.bwType);
                else
                    return (rxChannelA.tunerParams.bwType);
            }
            set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.tunerParams.bwType = value;
                else
                    rxChannelA.tunerParams.bwType = value;
                this.ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_BwType;
            }
        }

        /// <summary>
        /// dcCal is stored as a char, so the integer is cut to its low 16 bits on the way in and
        /// widened back to int on the way out.
        /// </summary>
        public Int32 RSP_DCCalibrationMode
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.tunerParams.dcOffsetTuner.dcCal);
                else
                    return (rxChannelA.tunerParams.dcOffsetTuner.dcCal);
            }
            set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.tunerParams.dcOffsetTuner.dcCal = (char)value;
                else
                    rxChannelA.tunerParams.dcOffsetTuner.dcCal = (char)value;
                this.ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_DcOffset;
            }
        }

        public Boolean running { get; set; }

        /// <summary>
        /// The setter takes megahertz; 100.5 is stored as 100,500,000 Hz in the programmed tuner's
        /// channel copy.
        /// </summary>
        public Double RSP_RxFrequency
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.tunerParams.rfFreq.rfHz);
                else
                    return (rxChannelA.tunerParams.rfFreq.rfHz);
            }
            set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.tunerParams.rfFreq.rfHz = value * 1000000.0;
                else
                    rxChannelA.tunerParams.rfFreq.rfHz = value * 1000000.0;
                // The MHz value is also recorded as a stream target. The matching stream callback
                // copies it into Current on rfChanged, and UpdateParameters waits up to about 1.5
                // seconds until target and Current agree.
                this.ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Frf;
                // Stream B is the target only when tuner B is claimed in dual tuner mode; every
                // other combination, including Tuner_Both, records stream A's target.
                if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B) &&
                    (this.RSPduo_Operating_Mode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner))
                    StreamBSetLOFrequency = value;
                else
                    StreamASetLOFrequency = value;
            }
        }       // in MegaHerz

        /// <summary>
        /// The two private setters route to the programmed tuner's channel copy. gRdB passes
        /// through ushort, so a negative IF value wraps, for example -1 becomes 65535. The Tuner_Gr
        /// reason makes UpdateParameters wait for a gain change event and a later grChanged
        /// callback.
        /// </summary>
        public void RSP_GainUpdate(Int32 IF, Int32 LNA)
        {
            RSP_LNAGainReduction = LNA;
            RSP_IFGainReduction = IF;
            ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Gr;
        }

        public Int32 RSP_LNAGainReduction
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.tunerParams.gain.LNAstate);
                else
                    return (rxChannelA.tunerParams.gain.LNAstate);

            }
            private set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.tunerParams.gain.LNAstate = (char)value;
                else
                    rxChannelA.tunerParams.gain.LNAstate = (char)value;
            }
        }
        /// <summary>
        /// The sum of LNA and IF gain reduction last reported by a gain change event for the
        /// programmed tuner, not the values requested through RSP_GainUpdate. It is 0 until the
        /// first such event.
        /// </summary>
        public Int32 RSP_SystemGainReduction
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (StreamBSystemGainReduction);
                else
                    return (StreamASystemGainReduction);
            }
        }

        public Int32 RSP_IFGainReduction
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.tunerParams.gain.gRdB);
                else
                    return (rxChannelA.tunerParams.gain.gRdB);
            }
            private set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.tunerParams.gain.gRdB = (ushort)value;
                else
                    rxChannelA.tunerParams.gain.gRdB = (ushort)value;
            }
        }

        /// <summary>
        /// The integer is cast straight to sdrplay_api_AgcControlT: 0 disables AGC, and 1, 2 and 3
        /// select the 100 Hz, 50 Hz and 5 Hz members. Other values are stored unchecked.
        /// </summary>
        public Int32 RSP_AGC_Enable
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return ((int)rxChannelB.ctrlParams.agc.enable);
                else
                    return ((int)rxChannelA.ctrlParams.agc.enable);
            }
            set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.ctrlParams.agc.enable = (sdrplay_api_AgcControlT)value;
                else
                    rxChannelA.ctrlParams.agc.enable = (sdrplay_api_AgcControlT)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Ctrl_Agc;
            }
        }

        /// <summary>
        /// RSPduo notch flags live in the channel block, so each tuner has its own setting. The
        /// RSP1A and RSPdx notches live in the device block instead.
        /// </summary>
        public Int32 RSPduo_RF_Notch_Control
        {
             get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.rspDuoTunerParams.rfNotchEnable);
                else
                    return (rxChannelA.rspDuoTunerParams.rfNotchEnable);
            }
            set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.rspDuoTunerParams.rfNotchEnable = (char)value;
                else
                    rxChannelA.rspDuoTunerParams.rfNotchEnable = (char)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_RspDuo_RfNotchControl;
            }
        }
        public Int32 RSPduo_DAB_Notch_Control
        {
            get
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    return (rxChannelB.rspDuoTunerParams.rfDabNotchEnable);
                else
                    return (rxChannelA.rspDuoTunerParams.rfDabNotchEnable);
            }
            set
            {
                if (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                    rxChannelB.rspDuoTunerParams.rfDabNotchEnable = (char)value;
                else
                    rxChannelA.rspDuoTunerParams.rfDabNotchEnable = (char)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_RspDuo_RfDabNotchControl;
            }
        }
        /// <summary>
        /// A device-level value in hertz shared by both channels. Besides marking Dev_Fs, the
        /// setter records the stream target that UpdateParameters waits on, chosen by the same
        /// tuner and mode test as RSP_RxFrequency.
        /// </summary>
        public double RSP_SampleRate
        {
            get { return (devParams.fsFreq.fsHz); }
            set
            {
                devParams.fsFreq.fsHz = value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Dev_Fs;
                if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B) &&
                    (this.RSPduo_Operating_Mode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner))
                    StreamBSetSampleRate = value;
                else
                    StreamASetSampleRate = value;
            }
        }

        /// <summary>
        /// Marks Dev_Ppm, which UpdateParameters sends. No wait follows, because no callback tracks
        /// this value.
        /// </summary>
        public double RSP_PPM
        {
            get { return (devParams.ppm); }
            set { devParams.ppm = value; ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Dev_Ppm; }
        }

        /// <summary>
        /// RSP1A notches are device-level and the bias-T is in channel A only, so these three
        /// properties ignore the programmed tuner.
        /// </summary>
        public Int32 RSP1A_RF_Notch_Control
        {
            get { return (devParams.rsp1aParams.rfNotchEnable); }
            set
            {
                devParams.rsp1aParams.rfNotchEnable = (char)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp1a_RfNotchControl;

            }
        }
        public Int32 RSP1A_DAB_Notch_Control
        {
            get { return (devParams.rsp1aParams.rfDabNotchEnable); }
            set
            {
                devParams.rsp1aParams.rfDabNotchEnable = (char)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp1a_RfDabNotchControl;
            }
        }

        public Int32 RSP1A_BiasT_Control
        {
            get { return (rxChannelA.rsp1aTunerParams.biasTEnable); }
            set
            {
                rxChannelA.rsp1aTunerParams.biasTEnable = (char)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp1a_BiasTControl;
            }
        }

        /// <summary>
        /// Every RSP2 setting lives in channel A's block, whatever RSPduoProgrammedTuner holds.
        /// </summary>
        public Int32 RSP2_RF_Notch_Control
        {
            get { return rxChannelA.rsp2TunerParams.rfNotchEnable; }
            set
            {
                rxChannelA.rsp2TunerParams.rfNotchEnable = (char)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp2_RfNotchControl;
            }
        }

        public Int32 RSP2_AM_Port_Select
        {
            get { return (int)rxChannelA.rsp2TunerParams.amPortSel; }
            set
            {
                rxChannelA.rsp2TunerParams.amPortSel = (sdrplay_api_Rsp2_AmPortSelectT)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp2_AmPortSelect;
            }
        }

        /// <summary>
        /// Valid values are 5 for antenna A and 6 for antenna B, matching
        /// sdrplay_api_Rsp2_AntennaSelectT. The trace line reads the stored value back through the
        /// getter.
        /// </summary>
        public Int32 RSP2_Antenna_Select
        {
            get { return (int)rxChannelA.rsp2TunerParams.antennaSel; }
            set
            {
                rxChannelA.rsp2TunerParams.antennaSel = (sdrplay_api_Rsp2_AntennaSelectT)value;
                Trace.WriteLine("Antenna_Select is now set to = " + RSP2_Antenna_Select);
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp2_AntennaControl;
            }
        }

        public Int32 RSP2_BiasT_Control
        {
            get { return (rxChannelA.rsp2TunerParams.biasTEnable); }
            set
            {
                rxChannelA.rsp2TunerParams.biasTEnable = (char)value;
                ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp2_BiasTControl;
            }
        }

        /// <summary>
        /// RSPdx settings use the extension reason word, so each setter also raises
        /// ExtensionUpdateRequired; without it UpdateParameters would send only the main reasons.
        /// Antennas A, B and C are 0, 1 and 2.
        /// </summary>
        public Int32 RSPdx_Antenna_Select
        {
            get { return ((int)devParams.rspDxParams.antennaSel); }
            set
            {
                devParams.rspDxParams.antennaSel = (sdrplay_api_RspDx_AntennaSelectT)value;
                ReasonForUpdateExtension = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_RspDx_AntennaControl;
                ExtensionUpdateRequired = true;
            }
        }

        public Int32 RSPdx_RF_Notch_Control
        {
            get { return (devParams.rspDxParams.rfNotchEnable); }
            set
            {
                devParams.rspDxParams.rfNotchEnable = (char)value;
                ReasonForUpdateExtension = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_RspDx_RfNotchControl;
                ExtensionUpdateRequired = true;
            }
        } /* notch fm */
        public Int32 RSPdx_DAB_Notch_Control
        {
            get { return (devParams.rspDxParams.rfDabNotchEnable); }
            set
            {
                devParams.rspDxParams.rfDabNotchEnable = (char)value;
                ReasonForUpdateExtension = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_RspDx_RfDabNotchControl;
                ExtensionUpdateRequired = true;
            }
        } /* notch dab */

        public Int32 RSPdx_BiasT_Control
        {
            get { return (devParams.rspDxParams.biasTEnable); }
            set
            {
                devParams.rspDxParams.biasTEnable = (char)value;
                ReasonForUpdateExtension = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_RspDx_BiasTControl;
                ExtensionUpdateRequired = true;
            }
        }

        /// <summary>
        /// Turning HDR on takes two updates. This call first sends the sample rate, IF and
        /// bandwidth as a normal update, with the extension flag held false so it sends no
        /// extension reasons. It then sets hdrEnable and marks the extension, so the
        /// next UpdateParameters sends HDR on its own.
        /// </summary>
        public Boolean RSPdx_HDREnable(Boolean Enable)
        {
            if (Enable)
            {
                // HDR Mode Requires specified Sample Rate, if or Bandwidth settings to operate correctly
                this.RSP_SampleRate = 6000000.0;
                this.RSP_IFMode = sdrplay_api_If_kHzT.sdrplay_api_IF_1_620;// IF_1_620;
                this.RSP_IFBandwdith = sdrplay_api_Bw_MHzT.sdrplay_api_BW_1_536;
                // RSP_SampleRate above also set a stream sample rate target of 6,000,000, so this
                // UpdateParameters waits until the stream callback reports that rate on fsChanged
                // before HDR is marked.
                this.ExtensionUpdateRequired = false;
                this.UpdateParameters();
                this.devParams.rspDxParams.hdrEnable = '\x1';
                this.ReasonForUpdateExtension = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_RspDx_HdrEnable;
                this.ExtensionUpdateRequired = true;
                return (true);
            }
            else
            {
                // Turning HDR off sets hdrEnable to 0 before the normal update and records the HDR
                // reason after it, which clears the lists. The extension flag is held false during
                // that update, so HDR itself is only sent by the following UpdateParameters call.
                this.devParams.rspDxParams.hdrEnable = '\0';
                // The 2,000,000 rate becomes a stream target in the same way, so the update below
                // waits for fsChanged on that rate.
                this.RSP_SampleRate = 2000000.0;
                this.RSP_IFMode = sdrplay_api_If_kHzT.sdrplay_api_IF_Zero;
                this.RSP_IFBandwdith = sdrplay_api_Bw_MHzT.sdrplay_api_BW_1_536;
                // Held false so this update sends the sample rate, IF and bandwidth changes
                // without the extension reasons.
                this.ExtensionUpdateRequired = false;
                this.UpdateParameters(); // need to do an update here to accept the change in HDR.
                this.ReasonForUpdateExtension = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_RspDx_HdrEnable;
                this.ExtensionUpdateRequired = true;
                return (true);
            }
        }
        /// <summary>
        /// The HDR bandwidth lives in channel A's RSPdx block and, like the other RSPdx settings,
        /// is sent only through the extension word.
        /// </summary>
        public sdrplay_api_RspDx_HdrModeBwT RSPdx_HdrModeBw
        {
            get { return (rxChannelA.rspDxTunerParams.hdrBw); }
            set
            {
                rxChannelA.rspDxTunerParams.hdrBw = value;
                ReasonForUpdateExtension = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_RspDx_HdrBw;
                ExtensionUpdateRequired = true;
            }
        }

        /// <summary>
        /// The AM port setting lives in channel A's RSPduo block. With tuner B or Both programmed,
        /// the getter returns -1 and the setter drops the value without recording a reason.
        /// </summary>
        public Int32 RSPduo_HighImpedenceAntenna_Select
        {
            get
            {
                if ((this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B) ||
                    (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
                    return (-1);
                else
                    return ((int)rxChannelA.rspDuoTunerParams.tuner1AmPortSel);
            }
            set
            {
                if ((this.RSPduoProgrammedTuner != sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B) &&
                    (this.RSPduoProgrammedTuner != sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
                {
                    rxChannelA.rspDuoTunerParams.tuner1AmPortSel = (sdrplay_api_RspDuo_AmPortSelectT)value;
                    this.ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_RspDuo_AmPortSelect;
                }
            }
        }
        public Int32 RSPduo_HighImpedence_Notch_Enable
        {
            get
            {
                if ((this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B) ||
                    (this.RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
                    return (-1);
                else
                    return (rxChannelA.rspDuoTunerParams.tuner1AmNotchEnable);
            }
            set
            {
                if ((this.RSPduoProgrammedTuner != sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B) &&
                    (this.RSPduoProgrammedTuner != sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
                {
                    rxChannelA.rspDuoTunerParams.tuner1AmNotchEnable = (char)value;
                    this.ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_RspDuo_Tuner1AmNotchControl;
                }
            }
        }
        /// <summary>
        /// Always written to channel A's block, whichever tuner is programmed.
        /// </summary>
        public Int32 RSPduo_BiasT_Control
        {
            get { return (rxChannelA.rspDuoTunerParams.biasTEnable); }
            set
            {
                rxChannelA.rspDuoTunerParams.biasTEnable = (char)value;
                this.ReasonForUpdate = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_RspDuo_BiasTControl;
            }
        }

        /// <summary>
        /// Wraps static flags. While stream B's flag is non-zero, its callback skips the power and
        /// SNR statistics but still updates its Current values. UpdateParameters sets both flags to
        /// 1 during an update and back to 0 afterwards, overwriting any value set here.
        /// </summary>
        public Int32 RSP_SuspendStreamAProcessing
        {
            get { return (SuspendStreamAProcessing); }
            set { SuspendStreamAProcessing = value; }
        }
        public Int32 RSP_SuspendStreamBProcessing
        {
            get { return (SuspendStreamBProcessing); }
            set { SuspendStreamBProcessing = value; }
        }

        #endregion

        #region SDRPlay Methods

        /// <summary>
        /// Only marks the instance as not running; no native call happens until APIAttach.
        /// </summary>
        public SDRPlay()
        {
            this.running = false;
        }

        /// <summary>
        /// Opens the API, then uses DebugEnable with a zero handle and 0 as a probe. Only
        /// sdrplay_api_ServiceNotResponding counts as failure and closes the API again; any other
        /// DebugEnable error still returns true.
        /// </summary>
        public bool APIAttach()
        {
            sdrplay_api_ErrT sdrplay_api_Error;

            if ((sdrplay_api_Error = sdrplay_api_Open()) != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                MessageBox.Show("Unable to attach to API");
                return (false);
            }
            if (((sdrplay_api_Error = sdrplay_api_DebugEnable(IntPtr.Zero, 0)) != sdrplay_api_ErrT.sdrplay_api_Success) && (sdrplay_api_Error == sdrplay_api_ErrT.sdrplay_api_ServiceNotResponding))
            {
                MessageBox.Show("Service Not Responding");
                sdrplay_api_Close();
                return (false);
            }
            else
                return (true);
        }

        /// <summary>
        /// Closes the API without checking the result and always reports true.
        /// </summary>
        public bool APIDetach()
        {
            sdrplay_api_Close();
            return (true);
        }
        /// <summary>
        /// Holds the device API lock while listing devices. A failed listing unlocks and returns
        /// false, leaving RSP_NumberOfDevices and the serial and hardware arrays as they were.
        /// After a successful listing, an unlock failure is only shown and true is still returned.
        /// </summary>
        public unsafe bool QueryDevices()
        {
            sdrplay_api_ErrT sdrplay_api_Error;
            uint numdevs = 0;

            /* lock API while device selection is performed */
            sdrplay_api_LockDeviceApi();

            /* Fetch list of available devices */
            if ((sdrplay_api_Error = sdrplay_api_GetDevices(AttachedDevices, &numdevs, (uint)SDRplayConstants.SDRPLAY_MAX_DEVICES)) != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                MessageBox.Show("Get Devices Failed - " + sdrplay_api_Error);
                /* unlock the API now that we are finished */
                sdrplay_api_UnlockDeviceApi();
                return (false);
            }
            /* RSP_NumberOfDevices is an INT declared in the global space. we cannot cast to the Uint here, which means that from known small membership,
             this converion is otherwise a risk. */
            this.RSP_NumberOfDevices = (Int32)numdevs;

            // Serial numbers come from a fixed 64-character array, so new string keeps the
            // padding, and trimming NULs and spaces yields the plain serial.
            for (int ii = 0; ii < RSP_NumberOfDevices; ii++)
            {
                RSP_AttachedDevices[ii] = AttachedDevices[ii].hwVer;
                this.RSP_AttachedSerialNumbers[ii] = new string(AttachedDevices[ii].SerNo);
                this.RSP_AttachedSerialNumbers[ii] = this.RSP_AttachedSerialNumbers[ii].Trim('\0', ' ');
                Trace.WriteLine("devices = " + AttachedDevices[ii].devices);
            }

            /* unlock the API now that we are finished */
            if ((sdrplay_api_Error = sdrplay_api_UnlockDeviceApi()) != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                MessageBox.Show("Failed to unlock the API - " + sdrplay_api_Error);
            }
            return (true);
        }

        /// <summary>
        /// Builds the ChosenDevice entry for the requested index and mode and selects it under the
        /// API lock. It then reads the native parameter pointers and copies the structures into the
        /// managed fields. A failed lock is only warned about; a failed select or parameter read
        /// closes the API and returns false, so APIAttach must run again before a retry.
        /// </summary>
        public Boolean SelectDevice()
        {
            sdrplay_api_ErrT sdrplay_api_Error;
            if ((sdrplay_api_Error = SDRPlay.sdrplay_api_LockDeviceApi()) != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                Trace.WriteLine("lock Device Error " + sdrplay_api_Error);
                MessageBox.Show("Warning...Failed to Lock API - " + sdrplay_api_Error);
            }
            ChosenDevice = AttachedDevices[this.RSP_ChosenDeviceIdx];
            // Single-tuner models always use tuner A, so both the claimed and the programmed tuner
            // are forced to A.
            if (ChosenDevice.hwVer == (byte)SDRplayConstants.SDRPLAY_RSP1_ID)
            {
                this.RSPduo_Tuner_Resource_Selected = sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                this.RSPduoProgrammedTuner = this.RSPduo_Tuner_Resource_Selected;
            }
            if ((ChosenDevice.hwVer == (byte)SDRplayConstants.SDRPLAY_RSP1A_ID) ||
                (ChosenDevice.hwVer == (byte)SDRplayConstants.SDRPLAY_RSP2_ID) ||
                (ChosenDevice.hwVer == (byte)SDRplayConstants.SDRPLAY_RSPdx_ID))
            {
                this.RSPduo_Tuner_Resource_Selected = sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                this.RSPduoProgrammedTuner = this.RSPduo_Tuner_Resource_Selected;
            }
            // For the RSPduo, rspDuoMode holds bit flags, and the AND checks the Master bit only.
            // A reported 0x05 (Single_Tuner | Master) takes the master branch, while 0x08 (Slave)
            // does not.
            if (ChosenDevice.hwVer == (byte)SDRplayConstants.SDRPLAY_RSPduo_ID)
            {
                if ((ChosenDevice.rspDuoMode & sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Master) == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Master)
                {
                    /* primary master */
                    if (this.RSPduo_Operating_Mode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Master)
                    {
                        /* master is in single tuner mode, so RX output data comes from the selected tuner */
                        ChosenDevice.rspDuoMode = sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Master;
                        // The caller's RSPduo_Tuner_Resource_Selected picks the tuner. The RSPduo
                        // branches do not set RSPduoProgrammedTuner, so the caller must set it
                        // too.
                        ChosenDevice.tuner = RSPduo_Tuner_Resource_Selected;
                        ChosenDevice.rspDuoSampleFreq = 6e6; /* Fixed in master/slave mode */
                        ChosenDevice.heartBeatDisabled = (char)1; // added 2020-06-28 needed for RT-IQ and Spectrum.
                    }
                    if (this.RSPduo_Operating_Mode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner)
                    {
                        /* master is in dual tuner mode, so RX output data comes from both tuners as separate streams */
                        ChosenDevice.rspDuoMode = sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner;
                        ChosenDevice.tuner = RSPduo_Tuner_Resource_Selected;
                        ChosenDevice.rspDuoSampleFreq = 6e6; /* Fixed in master/slave mode */
                        ChosenDevice.heartBeatDisabled = (char)1; // added 2020-06-28 needed for RT-IQ and Spectrum
                    }
                    if (this.RSPduo_Operating_Mode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Single_Tuner)
                    {
                        /* single tuner mode, so RX output data comes from the selected tuner.
                         The sample rate is taken from RSP_SampleRate rather than being fixed at 6MHz,
                         so that demodulators needing a lower sample rate can be supported.
                        */
                        ChosenDevice.rspDuoMode = sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Single_Tuner;
                        ChosenDevice.tuner = RSPduo_Tuner_Resource_Selected;
                        ChosenDevice.rspDuoSampleFreq = this.RSP_SampleRate; /* Variable in single tuner mode of operation */
                        ChosenDevice.heartBeatDisabled = (char)1; // added 2020-06-28 needed for RT-IQ and Spectrum
                    }
                }
                else
                {
                    /* secondary slave */
                    ChosenDevice.rspDuoMode = sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Slave;
                    // A slave takes the tuner and sample rate the master chose. Assigning
                    // RSP_SampleRate also ORs Dev_Fs into the pending reasons and sets a stream
                    // target; a successful InitaliseDevice later clears that reason.
                    this.RSPduo_Tuner_Resource_Selected = ChosenDevice.tuner;
                    this.RSP_SampleRate = ChosenDevice.rspDuoSampleFreq;
                    ChosenDevice.heartBeatDisabled = (char)1; // added 2020-06-28 needed for RT-IQ and Spectrum
                }
            }
            // On failure, the lock taken above is released before the API is closed.
            sdrplay_api_Error = SDRPlay.sdrplay_api_SelectDevice(ref ChosenDevice);
            if (sdrplay_api_Error != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                MessageBox.Show("SDRplay Select device failed - " + sdrplay_api_Error);
                SDRPlay.sdrplay_api_UnlockDeviceApi();
                SDRPlay.sdrplay_api_Close();
                return (false);
            }
            Trace.WriteLine("devices = " + ChosenDevice.devices);

            // Unlocked before the parameters are read, so GetDeviceParams and DebugEnable run
            // without the device lock.
            sdrplay_api_Error = SDRPlay.sdrplay_api_UnlockDeviceApi();
            if (sdrplay_api_Error != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                MessageBox.Show("Warning...Failed to Lock API - " + sdrplay_api_Error);
                Trace.WriteLine("Device Unlocked = " + sdrplay_api_Error);
            }
            // The pointers for the claimed channels are cleared before GetDeviceParams. The whole
            // struct is then overwritten from pdeviceParams, so these zeros remain only if that
            // read fails.
            deviceParams.devParams = IntPtr.Zero;
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A)
            || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                deviceParams.rxChannelA = IntPtr.Zero;
            }
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
            || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                deviceParams.rxChannelB = IntPtr.Zero;
            }

            if ((sdrplay_api_Error = SDRPlay.sdrplay_api_GetDeviceParams(ChosenDevice.devices, out pdeviceParams)) != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                Trace.WriteLine("GetDevices = " + sdrplay_api_Error);
                MessageBox.Show("Get Device Parameters failed - " + sdrplay_api_Error);
                SDRPlay.sdrplay_api_Close();
                return (false);
            }
            // Copies the three pointers out of library memory; GetDeviceParameters then follows
            // them to copy the parameter blocks.
            deviceParams = (sdrplay_api_DeviceParamsT)Marshal.PtrToStructure(pdeviceParams, typeof(sdrplay_api_DeviceParamsT));
            this.GetDeviceParameters();
            /* enable debug logging output */
            if (((sdrplay_api_Error = SDRPlay.sdrplay_api_DebugEnable(ChosenDevice.devices, 1)) != sdrplay_api_ErrT.sdrplay_api_Success) && (sdrplay_api_Error == sdrplay_api_ErrT.sdrplay_api_ServiceNotResponding))
            {
                MessageBox.Show("Service Not Responding");
                SDRPlay.sdrplay_api_Close();
                return (false);
            }
            return (true);
        }
        /// <summary>
        /// Needs deviceParams to hold valid pointers, so it works only after SelectDevice. Channel
        /// copies are refreshed only for the channels the claimed tuner covers; with Tuner_Neither,
        /// only the device block is read. It always returns true.
        /// </summary>
        public bool GetDeviceParameters()
        {
            /* Retrieve device parameters so they can be changed if wanted */
            devParams = (sdrplay_api_DevParamsT)Marshal.PtrToStructure(deviceParams.devParams, typeof(sdrplay_api_DevParamsT));
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A)
            || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                rxChannelA = (sdrplay_api_RxChannelParamsT)Marshal.PtrToStructure(deviceParams.rxChannelA, typeof(sdrplay_api_RxChannelParamsT));
            }
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
            || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                rxChannelB = (sdrplay_api_RxChannelParamsT)Marshal.PtrToStructure(deviceParams.rxChannelB, typeof(sdrplay_api_RxChannelParamsT));
            }
            return (true);
        }

        /// <summary>
        /// Prepares the callbacks, writes every managed parameter copy into library memory, then
        /// starts streaming with sdrplay_api_Init. Settings made before this call travel through
        /// that write-back rather than as update reasons, and the reason lists are cleared after a
        /// successful Init.
        /// </summary>
        public unsafe Boolean InitaliseDevice()

        {

            // Counters and availability flags are reset first, so results from an earlier session
            // do not mix into the new averages.
            this.StreamABufferCounter = 0;                                      // inserted for RT FFT/SNR averaging.
            this.StreamAPacketCounter = 0;
            this.StreamBBufferCounter = 0;
            this.StreamBPacketCounter = 0;
            _StreamADataAvailable = false;                                 // used to signal to the UI that an FFt ad SNR have been generated.
            _StreamBDataAvailable = false;

            StreamACallback = new sdrplay_api_StreamCallback_t(this.StreamACallbackFunction);
            // Only dual tuner mode registers stream B; in single, master or slave mode no B
            // callback exists, so stream B's statistics and Current values never update.
            if (this.RSPduo_Operating_Mode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner)

                StreamBCallback = new sdrplay_api_StreamCallback_t(this.StreamBCallbackFunction);
            EventCallback = new sdrplay_api_EventCallback_t(this.EventCallbackFunction);

            // cbFns gets fresh delegates rather than the ones stored above. Because cbFns is
            // static, these stay reachable while the library may call them.
            cbFns = new sdrplay_api_CallbackFnsT();
            cbFns.StreamACbFn = new sdrplay_api_StreamCallback_t(this.StreamACallbackFunction);
            if (this.RSPduo_Operating_Mode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner)
                cbFns.StreamBCbFn = new sdrplay_api_StreamCallback_t(this.StreamBCallbackFunction);
            cbFns.EventCbFn = new sdrplay_api_EventCallback_t(this.EventCallbackFunction);

            /* Update fields in device parameters structure with new values */
            Marshal.StructureToPtr(devParams, deviceParams.devParams, true);

            /* Update fields in rx channel parameters structures with new values */
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A)
                || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                Marshal.StructureToPtr(rxChannelA, deviceParams.rxChannelA, true);
            }
            // Channel B is written back when tuner B or Both is selected.
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                Marshal.StructureToPtr(rxChannelB, deviceParams.rxChannelB, true);
            }
            // running becomes true before Init, and EventCallbackFunction checks it before
            // acknowledging a power overload. A StartPending result, shown as slave mode waiting
            // for the master, returns false but leaves running true; any other failure clears it.
            this.running = true;
            sdrplay_api_ErrT sdrplay_api_Error;

            // The null context is enough because each delegate is bound to this instance's method,
            // so the callbacks reach instance state through the delegate target.
            if ((sdrplay_api_Error = sdrplay_api_Init(ChosenDevice.devices, ref cbFns, null)) != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                if (sdrplay_api_Error == sdrplay_api_ErrT.sdrplay_api_StartPending)
                {
                    MessageBox.Show("Started in slave mode....Waiting for Master");
                    return (false);
                }
                else
                {
                    MessageBox.Show("sdrplay_api_Init failed Hi - " + sdrplay_api_Error);
                    this.running = false;
                    return (false);
                }
            }


            UpdateParameterList = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_None;
            UpdateExtensionParameterList = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_Ext1_None;
            ExtensionUpdateRequired = false;


            // Used for StreamAcallbackfunction
            StreamACurrentGrdB = 0;
            // Zeroing the Current values means the first gain, frequency or rate wait in
            // UpdateParameters lasts until the matching callback flag arrives, unless the target
            // is also 0.
            StreamACurrentLNAGrDb = 0;
            StreamACurrentSampleRate = 0;
            StreamACurrentLOFrequency = 0;
            // Used for StreamBCallbackfunction
            StreamBCurrentGrdB = 0;
            StreamBCurrentLNAGrDb = 0;
            StreamBCurrentSampleRate = 0;
            StreamBCurrentLOFrequency = 0;

            return (true);
        }
        /// <summary>
        /// Writes the managed copies back, pauses stream processing and sends the pending reasons
        /// in one sdrplay_api_Update call. For gain, frequency and sample rate reasons it then
        /// polls in 1 ms sleeps, up to 1500 polls, until the callbacks report the change. A timeout
        /// returns false with the reason lists still set; success clears both lists and the
        /// extension flag.
        /// </summary>
        public bool UpdateParameters()
        {
            sdrplay_api_ErrT sdrplay_api_Error;
            // Each counter counts 1 ms sleeps, so 1500 gives a wait of at least 1.5 seconds per
            // reason. Thread.Sleep(1) can sleep longer than a millisecond, so real waits can run
            // past that.
            int GR_TimeOut = 0;
            int FREQ_TimeOut = 0;
            int SAMPLERATE_TimeOut = 0;

            /* Copy new values into parameter file structures */
            Marshal.StructureToPtr(devParams, deviceParams.devParams, true);
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A)
                || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                Marshal.StructureToPtr(rxChannelA, deviceParams.rxChannelA, true);
            }
            if ((this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B)
                || (this.RSPduo_Tuner_Resource_Selected == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
            {
                Marshal.StructureToPtr(rxChannelB, deviceParams.rxChannelB, true);
            }

            /* Update parameters on device - not all parameters are updateable so not all parameter changes are
            * acted upon - for example, changes to the bandwidth are ignored at present
            */

            SuspendStreamAProcessing = 1;
            // Both streams are suspended whichever tuner is updated, so stream B skips its
            // statistics while settings change. Both flags return to 0 on every exit path below.
            SuspendStreamBProcessing = 1;

            // When an extension flag is pending, this call sends the extension reasons together
            // with the main reasons set at the same time.
            if (!this.ExtensionUpdateRequired)
            {
                // An update failure is only traced, and the method still goes on to the waits
                // below. The two out-of-range messages match only when that reason was the sole
                // pending bit.
                if ((sdrplay_api_Error = sdrplay_api_Update(ChosenDevice.devices, RSPduoProgrammedTuner,
                ReasonForUpdate, sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_Ext1_None)) != sdrplay_api_ErrT.sdrplay_api_Success)
                {
                    if ((sdrplay_api_Error == sdrplay_api_ErrT.sdrplay_api_OutOfRange) &&
                        (ReasonForUpdate == sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Gr))
                        Trace.WriteLine("Gain figures out of range");
                    else if ((sdrplay_api_Error == sdrplay_api_ErrT.sdrplay_api_OutOfRange) &&
                        (ReasonForUpdate == sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Frf))
                        Trace.WriteLine("Frequency out of range");
                    else
                        Trace.WriteLine("API update failed: " + sdrplay_api_Error);
                }

            }
            else
            {
                // In this branch both words go out in one call, so any main reasons collected
                // since the last update travel with the extension changes.
                if ((sdrplay_api_Error = sdrplay_api_Update(ChosenDevice.devices, RSPduoProgrammedTuner,
                ReasonForUpdate, ReasonForUpdateExtension)) != sdrplay_api_ErrT.sdrplay_api_Success)
                {
                    Trace.WriteLine("API extension update failed: " + sdrplay_api_Error);
                };

            }

            // Checks that every comand sent to the Hardware are properly recieved will await a response for 1500mS
            // if the below controls and timouts are added. And some breat time is needed after frequency changes.
            if ((ReasonForUpdate & sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Gr) ==
                sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Gr)
            {

                // Which Set/Current pairs are compared depends on ChosenDevice's mode and the
                // programmed tuner. Tuner B in dual mode checks stream B, Both checks both
                // streams, and every other case checks stream A. The frequency and sample rate
                // waits use the same split.
                if ((ChosenDevice.rspDuoMode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner) &&
                            (RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B))
                {
                    // The Set values come from the gain change event, not from the request, so the
                    // loop ends once the event has arrived and a later stream callback flagged
                    // grChanged. After an event reporting gRdB 40 and lnaGRdB 24, it spins until
                    // stream B's callback copies 40 and 24 into Current.
                    while (((StreamBSetGrdB != StreamBCurrentGrdB) || (StreamBCurrentLNAGrDb != StreamBSetLNAGrDb)) && (GR_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        GR_TimeOut++;

                    }
                }
                else if ((ChosenDevice.rspDuoMode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner) &&
                            (RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
                {
                    while (((StreamASetGrdB != StreamACurrentGrdB) || (StreamACurrentLNAGrDb != StreamASetLNAGrDb) ||
                      (StreamBSetGrdB != StreamBCurrentGrdB) || (StreamBCurrentLNAGrDb != StreamBSetLNAGrDb)) && (GR_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        GR_TimeOut++;


                    }
                }
                else
                {
                    while (((StreamASetGrdB != StreamACurrentGrdB) || (StreamACurrentLNAGrDb != StreamASetLNAGrDb)) && (GR_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        GR_TimeOut++;

                    }
                    // Only this stream A branch returns on a gain timeout; the dual tuner branches
                    // fall through to the frequency and sample rate checks.
                    if (GR_TimeOut >= 1500)
                    {
                        Trace.WriteLine("GR Update Timeout");
                        SuspendStreamAProcessing = 0;
                        SuspendStreamBProcessing = 0;
                        return (false);
                    }
                }
            }
            if ((ReasonForUpdate & sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Frf) ==
                sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Tuner_Frf)
            {
                if ((ChosenDevice.rspDuoMode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner) &&
                            (RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B))
                {
                    // Set here is the MHz value recorded by RSP_RxFrequency, and Current catches
                    // up when the stream callback sees rfChanged. The comparison is exact, so a
                    // target equal to the current value ends the loop at once.
                    while ((StreamBSetLOFrequency != StreamBCurrentLOFrequency) && (FREQ_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        FREQ_TimeOut++;
                    }
                }
                else if ((ChosenDevice.rspDuoMode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner) &&
                            (RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
                {
                    while (((StreamASetLOFrequency != StreamACurrentLOFrequency) ||
                        (StreamBSetLOFrequency != StreamBCurrentLOFrequency)) && (FREQ_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        FREQ_TimeOut++;
                    }
                }
                else
                    while ((StreamASetLOFrequency != StreamACurrentLOFrequency) && (FREQ_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        FREQ_TimeOut++;
                    }
                // The timeout check covers all three branches above.
                if (FREQ_TimeOut >= 1500)
                {
                    Trace.WriteLine("Frequency Update Timeout");
                    SuspendStreamAProcessing = 0;
                    SuspendStreamBProcessing = 0;
                    return (false);
                }
            }

            if ((ReasonForUpdate & sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Dev_Fs) ==
                sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Dev_Fs)
            {
                if ((ChosenDevice.rspDuoMode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner) &&
                            (RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B))
                {
                    // Targets come from RSP_SampleRate in hertz and are compared exactly with the
                    // rate copied on fsChanged.
                    while ((StreamBSetSampleRate != StreamBCurrentSampleRate) && (SAMPLERATE_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        SAMPLERATE_TimeOut++;
                    }
                }
                else if ((ChosenDevice.rspDuoMode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner) &&
                            (RSPduoProgrammedTuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both))
                {
                    while (((StreamASetSampleRate != StreamACurrentSampleRate) ||
                        (StreamBSetSampleRate != StreamBCurrentSampleRate)) && (SAMPLERATE_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        SAMPLERATE_TimeOut++;
                    }
                }
                else
                    while ((StreamASetSampleRate != StreamACurrentSampleRate) && (SAMPLERATE_TimeOut < 1500))
                    {
                        Thread.Sleep(1);
                        SAMPLERATE_TimeOut++;
                    }
                if (SAMPLERATE_TimeOut >= 1500)
                {
                    Trace.WriteLine("Sample Rate Update Timeout");
                    SuspendStreamAProcessing = 0;
                    SuspendStreamBProcessing = 0;
                    return (false);
                }
            }

            // The extra 250 ms pause runs only when the RSP2 RF notch reason was pending and the
            // notch is now on.
            if (((ReasonForUpdate & sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp2_RfNotchControl) ==
                sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Rsp2_RfNotchControl) && (this.RSP2_RF_Notch_Control == 1))
            {
                System.Threading.Thread.Sleep(250); // required to stop web browser from getting pixel errors when notch changes.
            }

            // clear the counters to restart the RT averaging for FFT, SNR and RMS voltage.
            this.StreamABufferCounter = 0;
            // Clearing the packet counter makes stream B process its next 100 callbacks without
            // storing results, so the next average covers only buffers taken after the change.
            // Only stream A's data-available flag is cleared here.
            this.StreamAPacketCounter = 0;
            _StreamADataAvailable = false;
            this.StreamBBufferCounter = 0;
            this.StreamBPacketCounter = 0;

            SuspendStreamAProcessing = 0;
            SuspendStreamBProcessing = 0;



            // Cleared only after the waits succeed, so the pending lists and the extension flag
            // survive an early return and are sent again by the next call.
            UpdateParameterList = sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_None;
            UpdateExtensionParameterList = sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_Ext1_None;
            ExtensionUpdateRequired = false;


            return (true);

        }

        public bool SetPPM(Double ppm)
        {
            return (true);
        }


        /// <summary>
        /// Passes devParams.fsFreq.fsHz by ref, so the rate the library leaves there becomes the
        /// managed sample rate without recording a Dev_Fs reason or a stream target.
        /// </summary>
        public bool RSPduoSwapMasterSlaveSampleRate()
        {
            sdrplay_api_ErrT sdrplay_api_Error = sdrplay_api_SwapRspDuoDualTunerModeSampleRate(ChosenDevice.devices,
                                                    ref devParams.fsFreq.fsHz);
            if (sdrplay_api_ErrT.sdrplay_api_Success != sdrplay_api_Error)
            {
                MessageBox.Show("RSPduo Sample rate change failed");
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Works on a copy of RSPduoProgrammedTuner and stores the result back only on success, so
        /// a failed swap leaves the programmed tuner unchanged. AM port 2 is always requested,
        /// which is value 0 in sdrplay_api_RspDuo_AmPortSelectT.
        /// </summary>
        public bool RSPduoSwapActiveTuner()
        {
            sdrplay_api_TunerSelectT newTuner = this.RSPduoProgrammedTuner;
            sdrplay_api_ErrT sdrplay_api_Error = sdrplay_api_SwapRspDuoActiveTuner(ChosenDevice.devices, ref newTuner, sdrplay_api_RspDuo_AmPortSelectT.sdrplay_api_RspDuo_AMPORT_2);
            if (sdrplay_api_ErrT.sdrplay_api_Success != sdrplay_api_Error)
            {
                MessageBox.Show("duoSwapActiveTuner(): RSPduo Sample rate change failed");
                return (false);
            }
            this.RSPduoProgrammedTuner = newTuner;
            return (true);
        }

        /// <summary>
        /// running is cleared before Uninit, so the event callback stops sending overload
        /// acknowledgements. On failure the device stays selected and false is returned. On success
        /// the device is released under the lock, while the API itself stays open.
        /// </summary>
        public Boolean UninitaliseDevice()
        {
            sdrplay_api_ErrT sdrplay_api_Error;
            this.running = false;

            /* Finished with the API so uninitialize it to leave it in a safe state */
            if ((sdrplay_api_Error = SDRPlay.sdrplay_api_Uninit(ChosenDevice.devices)) != sdrplay_api_ErrT.sdrplay_api_Success)
            {
                if (sdrplay_api_Error == sdrplay_api_ErrT.sdrplay_api_StopPending)
                {
                    MessageBox.Show("Waiting for Slave to unitialise");
                }
                MessageBox.Show("sdrplay_api_Init failed uninit - " + sdrplay_api_Error);
                return (false);
            }

            /* Finished with device so unselect it */
            SDRPlay.sdrplay_api_LockDeviceApi(); // GetExclusiveAccess
            SDRPlay.sdrplay_api_ReleaseDevice(ref ChosenDevice);
            SDRPlay.sdrplay_api_UnlockDeviceApi();  /* ReleaseExclusiveAccess */
            return (true);
        }

        // when application stops using device
        public Boolean ReleaseDevice()
        {
            // Releases the chosen device under the API lock and then closes the API; no result is
            // checked and true is always returned.
            SDRPlay.sdrplay_api_LockDeviceApi(); // GetExclusiveAccess
            SDRPlay.sdrplay_api_ReleaseDevice(ref ChosenDevice);
            SDRPlay.sdrplay_api_UnlockDeviceApi();  /* ReleaseExclusiveAccess */
            SDRPlay.sdrplay_api_Close();             /* Close API  :*/
            return (true);
        }
        #endregion

        #region SDRPlay Events

        /// <summary>
        /// Carries the native sample pointers and stream parameter block straight through to
        /// handlers. No samples are copied, so a handler reads the library's buffers directly while
        /// the callback is still running.
        /// </summary>
        public class SDRPlayReceiveEventArgs : EventArgs
        {
            // Ctor
            public unsafe SDRPlayReceiveEventArgs(short* Ibuff, short* Qbuff, sdrplay_api_StreamCbParamsT* StreamParams, UInt32 numSamples, UInt32 Reset)
            {
                this.mIBuff = Ibuff;
                this.mQBuff = Qbuff;
                this.mNumSamples = numSamples;
                this.mReset = Reset;
                this.mStreamParams = StreamParams;
            }
            // Fields
            private unsafe short* mIBuff;
            private unsafe short* mQBuff;
            private UInt32 mNumSamples;
            private UInt32 mReset;
            private unsafe sdrplay_api_StreamCbParamsT* mStreamParams;
            // Properties
            public unsafe short* IBuff { get { return (this.mIBuff); } set { this.mIBuff = value; } }
            public unsafe short* QBuff { get { return (this.mQBuff); } set { this.mQBuff = value; } }
            public UInt32 NumSamples { get { return (this.mNumSamples); } set { this.mNumSamples = value; } }
            public UInt32 Reset { get { return (this.mReset); } set { this.mReset = value; } }
            public unsafe sdrplay_api_StreamCbParamsT* StreamParams { get { return (this.mStreamParams); } set { this.mStreamParams = value; } }

        }
        /// <summary>
        /// Carries the raw event parameter pointer the library passed in, without copying its
        /// contents.
        /// </summary>
        public class SDRPLayEventEventArgs : EventArgs
        {
            private sdrplay_api_EventT m_eventId;
            private sdrplay_api_TunerSelectT m_tuner;
            private unsafe sdrplay_api_EventParamsT* m_EventParams;
            public unsafe SDRPLayEventEventArgs(sdrplay_api_EventT eventId, sdrplay_api_TunerSelectT tuner, sdrplay_api_EventParamsT* EventParams)
            {
                this.m_eventId = eventId;
                this.m_tuner = tuner;
                this.m_EventParams = EventParams;
            }
            public sdrplay_api_EventT eventId { get { return (this.m_eventId); } set { this.m_eventId = value; } }
            public sdrplay_api_TunerSelectT tuner { get { return (this.m_tuner); } set { this.m_tuner = value; } }
            public unsafe sdrplay_api_EventParamsT* EventParams { get { return (this.m_EventParams); } set { this.m_EventParams = value; } }
        }

        /// <summary>
        /// Every event, including ones the switch does not recognise, is forwarded to
        /// SDRPlay_eventEvent after the switch runs.
        /// </summary>
        private unsafe void EventCallbackFunction(sdrplay_api_EventT eventId, sdrplay_api_TunerSelectT tuner, sdrplay_api_EventParamsT* EventParams, void* cbContext)
        {
            sdrplay_api_ErrT sdrplay_api_Error;
            switch (eventId)
            {
                default:
                    Trace.WriteLine("Unknown Event");
                    break;
                case sdrplay_api_EventT.sdrplay_api_DeviceRemoved:
                    MessageBox.Show("Device removed...");
                    break;
                // Gain events are stored as stream B's Set values for tuner B in dual tuner mode,
                // and as stream A's otherwise. The stream callbacks copy these into Current on
                // grChanged, which releases the gain wait in UpdateParameters.
                case sdrplay_api_EventT.sdrplay_api_GainChange:
                    // For example, gRdB 40 and lnaGRdB 24 give a system gain reduction of 64.
                    if ((ChosenDevice.rspDuoMode == sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner) &&
                        (tuner == sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B))
                    {
                        StreamBSetGrdB = (int)(*EventParams).gainParams.gRdB;
                        StreamBSetLNAGrDb = (int)(*EventParams).gainParams.lnaGRdB;
                        this.StreamBSystemGainReduction = (int)((*EventParams).gainParams.lnaGRdB + (*EventParams).gainParams.gRdB);
                        break;
                    }
                    StreamASetGrdB = (int)(*EventParams).gainParams.gRdB;
                    StreamASetLNAGrDb = (int)(*EventParams).gainParams.lnaGRdB;
                    this.StreamASystemGainReduction = (int)((*EventParams).gainParams.lnaGRdB + (*EventParams).gainParams.gRdB);
                    break;
                case sdrplay_api_EventT.sdrplay_api_PowerOverloadChange:
                    /* HW support */
                    if ((*EventParams).powerOverloadParams.powerOverloadChangeType == sdrplay_api_PowerOverloadCbEventIdT.sdrplay_api_Overload_Detected)
                    {
                        Trace.WriteLine("Power Overload Detected");
                        // The acknowledgement goes straight to sdrplay_api_Update with only the
                        // OverloadMsgAck reason, bypassing the pending reason list, so changes
                        // waiting for UpdateParameters are not sent here. An Overload_Corrected
                        // event does nothing beyond the forwarding below.
                        if (this.running == true)
                        {
                            /* Update ASIC to remove overload */
                            if ((sdrplay_api_Error = sdrplay_api_Update(ChosenDevice.devices, this.RSPduoProgrammedTuner,
                                sdrplay_api_ReasonForUpdateT.sdrplay_api_Update_Ctrl_OverloadMsgAck,
                                sdrplay_api_ReasonForUpdateExtension1T.sdrplay_api_Update_Ext1_None)) != sdrplay_api_ErrT.sdrplay_api_Success)
                            {
                                Trace.WriteLine("sdrplay_api_Update sdrplay_api_Update_Ctrl_OverloadMsgAck failed = " + sdrplay_api_Error);
                            }
                        }
                    }
                    break;
            }
            SDRPLayEventEventArgs e = new SDRPLayEventEventArgs(eventId, tuner, EventParams);
            if (this.SDRPlay_eventEvent != null)
                this.SDRPlay_eventEvent(this, e);
        }
        #endregion

        #region SDRPlay Callback Function StreamA
        /// <summary>
        /// Stream A's path only copies Set values into Current on the change flags and raises the
        /// receive event. It does not check SuspendStreamAProcessing and computes no statistics.
        /// </summary>
        private unsafe void StreamACallbackFunction(short* xi, short* xq, sdrplay_api_StreamCbParamsT* StreamParams, uint numSamples, uint reset, void* cbContext)
        {
            if ((*StreamParams).grChanged != 0)
            {
                StreamACurrentGrdB = StreamASetGrdB;
                StreamACurrentLNAGrDb = StreamASetLNAGrDb;
            }
            if ((*StreamParams).fsChanged != 0)
            {
                StreamACurrentSampleRate = StreamASetSampleRate;
            }
            if ((*StreamParams).rfChanged != 0)
            {
                StreamACurrentLOFrequency = StreamASetLOFrequency;

            }
            SDRPlayReceiveEventArgs e = new SDRPlayReceiveEventArgs(xi, xq, StreamParams, numSamples, reset);
            if (this.SDRPlay_receiveEvent != null)
                this.SDRPlay_receiveEvent(this, e);
        }

        private static double _StreamAOutputSignalVoltageRMS { get; set; }
        private static double _StreamASNR { get; set; }
        private static Int32 SuspendStreamAProcessing { get; set; }
        /// <summary>
        /// The Set/Current pairs are static, so every SDRPlay instance shares them. The event
        /// callback writes Set from gain events or the setters write Set as targets, the stream
        /// callbacks copy Set into Current, and UpdateParameters compares the two.
        /// </summary>
        private static Int32 StreamASetGrdB { get; set; }
        private static Int32 StreamASetLNAGrDb { get; set; }

        /// <summary>
        /// An instance value, unlike the static pairs, written by the gain change event and read by
        /// RSP_SystemGainReduction.
        /// </summary>
        private Int32 StreamASystemGainReduction { get; set; } // in Db
        private static bool GrChangedFlag { get; set; }
        private static Int32 StreamACurrentGrdB { get; set; }
        private static Int32 StreamACurrentLNAGrDb { get; set; }
        private static double StreamASetLOFrequency { get; set; }
        private static double StreamACurrentLOFrequency { get; set; }
        private static double StreamASetSampleRate { get; set; }
        private static double StreamACurrentSampleRate { get; set; }
        public double StreamAOutputSignalVoltageRMS { get { return (_StreamAOutputSignalVoltageRMS); } private set { _StreamAOutputSignalVoltageRMS = value; } }
        public double StreamASNR { get { return (_StreamASNR); } private set { _StreamASNR = value; } }
        public List<string> FFTPlotData { get { return (FFTRawData); } }
        // using new values in the system voltage.
        public double StreamAOutputPower { get { return (_StreamAOutputPower); } private set { _StreamAOutputPower = value; } }
        private static double _StreamAOutputPower { get; set; }

        private static bool _StreamADataAvailable { get; set; } = false;
        public bool StreamADataAvailable { get { return (_StreamADataAvailable); } private set { _StreamADataAvailable = value; } }

        private static unsafe double[] StreamAToComplex(short* xi, short* xq, uint NumSamples)
        {
            double[] complexBuffer = new double[NumSamples * 2];
            for (int i = 0; i < NumSamples; i++)
            {
                complexBuffer[2 * i] = xi[i] * ONE_OVER_32768 * StreamAHammingWindow(i, (int)NumSamples);
                complexBuffer[2 * i + 1] = xq[i] * ONE_OVER_32768 * StreamAHammingWindow(i, (int)NumSamples);
            }
            return complexBuffer;
        }
        /// <summary>
        /// Weights run from 0.08 at both ends to 1.0 in the middle: with N of 5, n 0 gives 0.08, n
        /// 2 gives 0.54 + 0.46 = 1.0 and n 4 gives 0.08 again. With N of 1 the division is 0/0,
        /// which yields NaN in double arithmetic.
        /// </summary>
        private static double StreamAHammingWindow(int n, int N)
        {
            return 0.54 - 0.46 * Math.Cos(2 * Math.PI * n / (N - 1));
        }

        private static double[] StreamAFFT(double[] data, uint NumSamples)
        {
            return data;
        }

        private static double _StreamBOutputSignalVoltageRMS { get; set; }
        private static double _StreamBSNR { get; set; }
        private static Int32 SuspendStreamBProcessing { get; set; }
        private static Int32 StreamBSetGrdB { get; set; }
        private static Int32 StreamBSetLNAGrDb { get; set; }
        private static Int32 StreamBCurrentGrdB { get; set; }
        private static Int32 StreamBCurrentLNAGrDb { get; set; }
        private Int32 StreamBSystemGainReduction { get; set; } // in Db
        private static double StreamBSetLOFrequency { get; set; }
        private static double StreamBCurrentLOFrequency { get; set; }
        private static double StreamBSetSampleRate { get; set; }
        private static double StreamBCurrentSampleRate { get; set; }
        public double StreamBOutputSignalVoltageRMS { get { return (_StreamBOutputSignalVoltageRMS); } private set { _StreamBOutputSignalVoltageRMS = value; } }
        public double StreamBSNR { get { return (_StreamBSNR); } private set { _StreamBSNR = value; } }
        public double StreamBOutputPower { get { return (_StreamBOutputPower); } private set { _StreamBOutputPower = value; } }
        private static double _StreamBOutputPower { get; set; }

        private static bool _StreamBDataAvailable { get; set; } = false;
        public bool StreamBDataAvailable { get { return (_StreamBDataAvailable); } private set { _StreamBDataAvailable = value; } }

        #region SDRPlay Callback Function StreamB

        /// <summary>
        /// Updates stream B's Current values from the change flags first, so the waits in
        /// UpdateParameters can finish even while statistics are suspended. When not suspended, it
        /// computes mean power, RMS voltage and a signal-to-noise ratio for the buffer and feeds
        /// them into 50-slot averages after a 100-callback warm-up. It raises no receive event.
        /// </summary>
        private unsafe void StreamBCallbackFunction(short* xi, short* xq, sdrplay_api_StreamCbParamsT* StreamParams, uint numSamples, uint reset, void* cbContext)
        {
            double thresholdlevel = 0;
            double NoisePower = 0;
            double SignalPower = 0;
            double ComplexAverageSampleLevelPower = 0;
            double PowerAverage = 0;
            double SignalPowerSum = 0;
            double RMSVoltage = 0;
            double SignalRMSVoltageSum = 0;
            double SignalNoisePower = 0;
            double SignalNoisePowerSum = 0;

            int i, j;
            /* calculate the instantaneous output voltage of the input level at the point of update
             * Power = Sigma squared
             * square root of the Power = Signal RMS or Noise RMS
            */
            if ((*StreamParams).grChanged != 0)
            {
                StreamBCurrentGrdB = StreamBSetGrdB;
                StreamBCurrentLNAGrDb = StreamBSetLNAGrDb;
            }

            if ((*StreamParams).fsChanged != 0)
            {
                StreamBCurrentSampleRate = StreamBSetSampleRate;
            }
            if ((*StreamParams).rfChanged != 0)
                StreamBCurrentLOFrequency = StreamBSetLOFrequency;


            if (SuspendStreamBProcessing == 0)
            {
                /* Find out the average power */
                i = 0;
                // Each sample contributes I² + Q² after scaling, so I 16384 and Q 0 give 0.25. The
                // loop bound is the parameter block's numSamples, not the callback argument.
                while (i < (*StreamParams).numSamples)
                {
                    ComplexAverageSampleLevelPower = (double)((xi[i] * ONE_OVER_32768) * (xi[i] * ONE_OVER_32768)) +
                                                        (double)((xq[i] * ONE_OVER_32768) * (xq[i] * ONE_OVER_32768));
                    PowerAverage += ComplexAverageSampleLevelPower;
                    i += 1;
                }
                // This is the mean of those powers: an all-0.25 buffer gives PowerAverage 0.25 and
                // RMSVoltage 1.5 × sqrt(0.25) = 0.75. A buffer of zero samples gives 0/0, which is
                // NaN.
                PowerAverage = PowerAverage / (*StreamParams).numSamples;
                RMSVoltage = 1.5 * Math.Sqrt(PowerAverage);

                /* now Find the Noise Floor */
                double[] FFTComplexBuffer = new double[(*StreamParams).numSamples * 2];           // Includes a complex sample for every signal sample
                double[] FFTRMSBuffer = new double[(*StreamParams).numSamples];
                FFTComplexBuffer = StreamBToComplex(xi, xq, (*StreamParams).numSamples);
                FFTRMSBuffer = StreamBFFT(FFTComplexBuffer, (*StreamParams).numSamples);

                // The range runs from 30% to 70% of the sample count. With 1000 samples, j covers
                // 300 to 699 of the returned buffer and skips 498 to 502 around the midpoint 500.
                // The divisor below is the full range width, 400.
                int FIRLowLim = (int)((*StreamParams).numSamples * 0.3);
                int FIRUpperLimit = (int)((*StreamParams).numSamples * 0.7);

                int SampleLenthZeroCenter = (int)((*StreamParams).numSamples / 2);

                double AverageNoisePower = 0;

                for (j = FIRLowLim; j < FIRUpperLimit; j++)
                {
                    // exclusion zone for centre +/- 2 samples either side of the strict 0hz center.
                    if ((j < (SampleLenthZeroCenter - 2)) || (j > (SampleLenthZeroCenter + 2)))
                        AverageNoisePower += FFTRMSBuffer[j];
                }
                AverageNoisePower = AverageNoisePower / (FIRUpperLimit - FIRLowLim);

                // Entries below twice the average count as noise and the rest as signal. With an
                // average of 0.01 the threshold is 0.02, so an entry of 0.015 adds to NoisePower
                // and 0.05 adds to SignalPower.
                thresholdlevel = AverageNoisePower * 2.0;

                // split the samples into noise (below the threshold) and signal (at or above the threshold).
                for (j = FIRLowLim; j < FIRUpperLimit; j++)
                {
                    if ((j < (SampleLenthZeroCenter - 2)) || (j > (SampleLenthZeroCenter + 2)))
                    {
                        if (FFTRMSBuffer[j] < thresholdlevel)
                            NoisePower += FFTRMSBuffer[j];
                        else
                            SignalPower += FFTRMSBuffer[j];
                    }
                }

                // A ratio of zero or less, as when no entry reaches the threshold, is replaced by
                // 1, so the later log10 gives 0 dB instead of minus infinity.
                SignalNoisePower = SignalPower / NoisePower;
                if (SignalNoisePower <= 0)
                    SignalNoisePower = 1;

                // Results are stored only after 100 processed callbacks have passed; from then on
                // each callback fills one slot. The first averages therefore appear after 150
                // processed callbacks, and a new one every 50 after that.
                if (StreamBPacketCounter >= 100)
                {
                    /* for more accurate averaging the results of 50 buffers are accumulated */
                    StreamBSNRArray[StreamBBufferCounter] = SignalNoisePower;
                    StreamBRMSVoltageArray[StreamBBufferCounter] = RMSVoltage;
                    StreamBPowerArray[StreamBBufferCounter] = SignalPower;
                    StreamBBufferCounter++;

                    if (StreamBBufferCounter >= (Int32)SDRplayConstants.SDRPLAY_STATS_AVERAGE)
                    {
                        for (int AccumulateArray = 0; AccumulateArray < (Int32)SDRplayConstants.SDRPLAY_STATS_AVERAGE; AccumulateArray++)
                        {
                            SignalNoisePowerSum += StreamBSNRArray[AccumulateArray];
                            SignalRMSVoltageSum += StreamBRMSVoltageArray[AccumulateArray];
                            SignalPowerSum += StreamBPowerArray[AccumulateArray];
                        }
                        // The RMS voltage is a plain mean of the 50 stored values, with no log
                        // applied.
                        _StreamBOutputSignalVoltageRMS = (SignalRMSVoltageSum / (double)SDRplayConstants.SDRPLAY_STATS_AVERAGE);
                        // The SNR uses 10·log10 of a power ratio, so a mean ratio of 10 reports 10
                        // dB. Power below also uses 10·log10, so a mean of 0.01 reports -20 dB.
                        _StreamBSNR = 10.0 * Math.Log10(SignalNoisePowerSum / (double)SDRplayConstants.SDRPLAY_STATS_AVERAGE);
                        _StreamBOutputPower = 10.0 * Math.Log10(SignalPowerSum / (double)SDRplayConstants.SDRPLAY_STATS_AVERAGE);
                        StreamBBufferCounter = 0;
                        // Resetting the counter starts the next block of 50. The flag stays true
                        // until InitaliseDevice clears it.
                        _StreamBDataAvailable = true;
                    }

                }
                // The counter stops at 100, so it cannot overflow on long runs.
                if (StreamBPacketCounter < 100)
                    StreamBPacketCounter++;
            }
        }

        /// <summary>
        /// Uses the same interleaving, scaling and window as stream A's helper.
        /// </summary>
        private static unsafe double[] StreamBToComplex(short* xi, short* xq, uint NumSamples)
        {
            double[] complexBuffer = new double[NumSamples * 2];
            for (int i = 0; i < NumSamples; i++)
            {
                complexBuffer[2 * i] = xi[i] * ONE_OVER_32768 * StreamBHammingWindow(i, (int)NumSamples);
                complexBuffer[2 * i + 1] = xq[i] * ONE_OVER_32768 * StreamBHammingWindow(i, (int)NumSamples);
            }
            return complexBuffer;
        }
        private static double StreamBHammingWindow(int n, int N)
        {
            return 0.54 - 0.46 * Math.Cos(2 * Math.PI * n / (N - 1));
        }

        private static double[] StreamBFFT(double[] data, uint NumSamples)
        {
            return data;
        }
        #endregion

        #endregion

        #region Misc

        /// <summary>
        /// Stores the IF gain reduction in SetIFGainReduction and the sum of IF and LNA reductions
        /// in SetSystemGainReduction; 30 and 20 give 30 and 50.
        /// </summary>
        public unsafe void GainChangeCallbackFunction(uint gRdB, uint lnaGRdB, void* cbContext)
        {
            SetIFGainReduction = (int)(gRdB);
            SetSystemGainReduction = (int)(gRdB + lnaGRdB);

        }
        /// <summary>
        /// Clears the static Running flag, which is separate from the instance running property
        /// that InitaliseDevice and UninitaliseDevice manage.
        /// </summary>
        public void UnInitalise()
        {
            Running = false;
        }

        #endregion

        #region GenaraTone Only settings
        private static double _ToneFrequency { get; set; }
        public double ToneFrequency { get { return (_ToneFrequency); } private set { _ToneFrequency = value; } }
        /// <summary>
        /// These getters expose static Current values, so every instance reads the same numbers.
        /// </summary>
        public Int32 LNAGainReduction { get { return (CurrentLNAGainReduction); } }
        public Int32 IFGainReduction { get { return (CurrentIFGainReduction); } }
        public Int32 LNAGainState { get { return (CurrentLNAGainState); } }
        public Boolean DeviceFlashed { get; private set; }
        private static Int32 SetIFGainReduction { get; set; }
        private static Int32 SetSystemGainReduction { get; set; }
        private static Int32 SetLNAGainState { get; set; }
        private static Boolean Running { get; set; }
        private static Int32 CurrentLNAGainReduction { get; set; }
        private static Int32 CurrentIFGainReduction { get; set; }
        private static Int32 CurrentSystemGainReduction { get; set; }
        private static Int32 CurrentLNAGainState { get; set; }
        private static Double SetLOFrequency { get; set; }
        private static Double CurrentLOFrequency { get; set; }
        private static Int32 SuspendProcessing { get; set; }
        private static double SampleRate { get; set; }
        private static Boolean RSP2NotchState { get; set; }
        private static Boolean RSP1AFMNotchState { get; set; }
        private static Boolean RSP1ADABNotchState { get; set; }
        private Boolean AMPortSelect { get; set; }
        private Int32 CurrentOscMode { get; set; }
        #endregion

        #region SDRPlay Enums

        public enum sdrplay_api_AgcControlT
        {
            sdrplay_api_AGC_DISABLE,
            sdrplay_api_AGC_100HZ,
            sdrplay_api_AGC_50HZ,
            sdrplay_api_AGC_5HZ
        }

        /// <summary>
        /// Members are numbered in kHz, so BW_1_536 is 1536 and BW_8_000 is 8000, and that integer
        /// is what the library receives.
        /// </summary>
        public enum sdrplay_api_Bw_MHzT
        {
            sdrplay_api_BW_Undefined = 0,
            sdrplay_api_BW_0_200 = 200,
            sdrplay_api_BW_0_300 = 300,
            sdrplay_api_BW_0_600 = 600,
            sdrplay_api_BW_1_536 = 1536,
            sdrplay_api_BW_5_000 = 5000,
            sdrplay_api_BW_6_000 = 6000,
            sdrplay_api_BW_7_000 = 7000,
            sdrplay_api_BW_8_000 = 8000
        }

        /// <summary>
        /// Also numbered in kHz, with IF_Zero as 0 and Undefined as -1; RSPdx_HDREnable switches
        /// between IF_1_620 and IF_Zero.
        /// </summary>
        public enum sdrplay_api_If_kHzT
        {
            sdrplay_api_IF_Undefined = -1,
            sdrplay_api_IF_Zero = 0,
            sdrplay_api_IF_0_450 = 450,
            sdrplay_api_IF_1_620 = 1620,
            sdrplay_api_IF_2_048 = 2048
        }

        public enum sdrplay_api_LoModeT
        {
            sdrplay_api_LO_Undefined = 0,
            sdrplay_api_LO_Auto = 1,
            sdrplay_api_LO_120MHz = 2,
            sdrplay_api_LO_144MHz = 3,
            sdrplay_api_LO_168MHz = 4
        }

        public enum sdrplay_api_MinGainReductionT
        {
            sdrplay_api_EXTENDED_MIN_GR = 0,
            sdrplay_api_NORMAL_MIN_GR = 20
        }



        /// <summary>
        /// A second, separate bit word for RSPdx changes. UpdateParameters passes it as the
        /// extension argument only when ExtensionUpdateRequired is set.
        /// </summary>
        public enum sdrplay_api_ReasonForUpdateExtension1T : uint
        {
            sdrplay_api_Update_Ext1_None = 0,
            sdrplay_api_Update_RspDx_HdrEnable = 0x00000001,
            sdrplay_api_Update_RspDx_BiasTControl = 0x00000002,
            sdrplay_api_Update_RspDx_AntennaControl = 0x00000004,
            sdrplay_api_Update_RspDx_RfNotchControl = 0x00000008,
            sdrplay_api_Update_RspDx_RfDabNotchControl = 0x00000010,
            sdrplay_api_Update_RspDx_HdrBw = 0x00000020
        }

        /// <summary>
        /// Each member is a single bit, so reasons combine with OR and are tested with AND, as
        /// UpdateParameters does. The uint base lets the top bit, 0x80000000, fit.
        /// </summary>
        public enum sdrplay_api_ReasonForUpdateT : uint
        {
            sdrplay_api_Update_None = 0,
            sdrplay_api_Update_Dev_Fs = 0x00000001,
            sdrplay_api_Update_Dev_Ppm = 0x00000002,
            sdrplay_api_Update_Dev_SyncUpdate = 0x00000004,
            sdrplay_api_Update_Dev_ResetFlags = 0x00000008,
            sdrplay_api_Update_Rsp1a_BiasTControl = 0x00000010,

            sdrplay_api_Update_Rsp1a_RfNotchControl = 0x00000020,
            sdrplay_api_Update_Rsp1a_RfDabNotchControl = 0x00000040,

            sdrplay_api_Update_Rsp2_BiasTControl = 0x00000080,
            sdrplay_api_Update_Rsp2_AmPortSelect = 0x00000100,
            sdrplay_api_Update_Rsp2_AntennaControl = 0x00000200,
            sdrplay_api_Update_Rsp2_RfNotchControl = 0x00000400,
            sdrplay_api_Update_Rsp2_ExtRefControl = 0x00000800,

            sdrplay_api_Update_RspDuo_ExtRefControl = 0x00001000,

            // for internal use only
            sdrplay_api_Update_Master_Spare_1 = 0x00002000,
            sdrplay_api_Update_Master_Spare_2 = 0x00004000,

            sdrplay_api_Update_Tuner_Gr = 0x00008000,
            sdrplay_api_Update_Tuner_GrLimits = 0x00010000,

            sdrplay_api_Update_Tuner_Frf = 0x00020000,

            sdrplay_api_Update_Tuner_BwType = 0x00040000,
            sdrplay_api_Update_Tuner_IfType = 0x00080000,
            sdrplay_api_Update_Tuner_DcOffset = 0x00100000,
            sdrplay_api_Update_Tuner_LoMode = 0x00200000,

            sdrplay_api_Update_Ctrl_DCoffsetIQimbalance = 0x00400000,
            sdrplay_api_Update_Ctrl_Decimation = 0x00800000,
            sdrplay_api_Update_Ctrl_Agc = 0x01000000,
            sdrplay_api_Update_Ctrl_AdsbMode = 0x02000000,
            sdrplay_api_Update_Ctrl_OverloadMsgAck = 0x04000000,

            sdrplay_api_Update_RspDuo_BiasTControl = 0x08000000,
            sdrplay_api_Update_RspDuo_AmPortSelect = 0x10000000,
            sdrplay_api_Update_RspDuo_Tuner1AmNotchControl = 0x20000000,
            sdrplay_api_Update_RspDuo_RfNotchControl = 0x40000000,
            sdrplay_api_Update_RspDuo_RfDabNotchControl = 0x80000000

        }

        /// <summary>
        /// Bit values let SelectDevice test the Master bit with AND even when other mode bits are
        /// set; the RSPduo_Operating_Mode checks compare whole values.
        /// </summary>
        public enum sdrplay_api_RspDuoModeT
        {
            sdrplay_api_RspDuoMode_Unknown = 0,
            sdrplay_api_RspDuoMode_Single_Tuner = 0x01,
            sdrplay_api_RspDuoMode_Dual_Tuner = 0x02,
            sdrplay_api_RspDuoMode_Master = 0x04,
            sdrplay_api_RspDuoMode_Slave = 0x08
        }

        /// <summary>
        /// AMPORT_1 is 1 and AMPORT_2 is 0, the reverse of declaration order, so integer casts must
        /// use these values.
        /// </summary>
        public enum sdrplay_api_RspDuo_AmPortSelectT
        {
            sdrplay_api_RspDuo_AMPORT_1 = 1,
            sdrplay_api_RspDuo_AMPORT_2 = 0
        }

        /* Rx Channel */
        public enum sdrplay_api_TunerSelectT
        {
            /// <summary>
            /// Neither is 0, A is 1, B is 2 and Both is 3, so Both equals A | B numerically, though
            /// the code here compares whole values.
            /// </summary>
            sdrplay_api_Tuner_Neither = 0,
            sdrplay_api_Tuner_A,
            sdrplay_api_Tuner_B,
            sdrplay_api_Tuner_Both
        }

        public enum sdrplay_api_TransferModeT
        {
            sdrplay_api_ISOCH,
            sdrplay_api_BULK
        }
        public enum sdrplay_api_AdsbModeT
        {
            sdrplay_api_ADSB_DECIMATION,
            sdrplay_api_ADSB_NO_DECIMATION_LOWPASS,
            sdrplay_api_ADSB_NO_DECIMATION_BANDPASS_2MHZ,
            sdrplay_api_ADSB_NO_DECIMATION_BANDPASS_3MHZ
        }
        /// <summary>
        /// Antennas A to C are 0 to 2, the values RSPdx_Antenna_Select casts from.
        /// </summary>
        public enum sdrplay_api_RspDx_AntennaSelectT
        {
            sdrplay_api_RspDx_ANTENNA_A,
            sdrplay_api_RspDx_ANTENNA_B,
            sdrplay_api_RspDx_ANTENNA_C
        }

        /// <summary>
        /// The HDR bandwidth members are 0 to 3 in the listed order.
        /// </summary>
        public enum sdrplay_api_RspDx_HdrModeBwT
        {
            sdrplay_api_RspDx_HDRMODE_BW_0_200,
            sdrplay_api_RspDx_HDRMODE_BW_0_500,
            sdrplay_api_RspDx_HDRMODE_BW_1_200,
            sdrplay_api_RspDx_HDRMODE_BW_1_700
        }

        /// <summary>
        /// Uses the same reversed numbering as the RSPduo AM port: port 1 is 1 and port 2 is 0.
        /// </summary>
        public enum sdrplay_api_Rsp2_AmPortSelectT
        {
            sdrplay_api_Rsp2_AMPORT_1 = 1,
            sdrplay_api_Rsp2_AMPORT_2 = 0
        }

        /// <summary>
        /// Numbering starts at 5, so RSP2_Antenna_Select needs 5 or 6; 0 or 1 would cast to an
        /// undefined member.
        /// </summary>
        public enum sdrplay_api_Rsp2_AntennaSelectT
        {
            sdrplay_api_Rsp2_ANTENNA_A = 5,
            sdrplay_api_Rsp2_ANTENNA_B = 6
        }
        #endregion

    }
}

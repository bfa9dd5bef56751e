using System;
using SDRplayNameSpace;

namespace Spectrum
{
    /// <summary>
    /// The analyser's receiver: wraps SDRPlay (sdrPlay), gathers the streamed I/Q samples into
    /// blocks of NFFT for the sweep, and sets the gains for the display's reference level from a
    /// table that the gains editor can change.
    /// </summary>
    public class RSPClass
    {
        // The hardware ids of SDRPlay's SDRPLAY_*_ID constants, so a device's hwVer casts to this.
        public enum mir_sdr_DeviceType_t { RSPnone = 0, RSP1 = 1, RSP2 = 2, RSPduo = 3, RSPdx = 4, RSP1A = 255 }
        // Same values as SDRPlay's sdrplay_api_Bw_MHzT and sdrplay_api_If_kHzT, which they are cast to.
        public enum mir_sdr_Bw_MHzT { mir_sdr_BW_0_200 = 200, mir_sdr_BW_0_300 = 300, mir_sdr_BW_0_600 = 600, mir_sdr_BW_1_536 = 1536, mir_sdr_BW_8_000 = 8000 }
        public enum mir_sdr_If_kHzT { mir_sdr_IF_Zero = 0, mir_sdr_IF_0_450 = 450, mir_sdr_IF_2_048 = 2048 }
        // Neither tuner is 0, so a device that is not an RSPduo has no tuner selected.
        public enum mir_sdr_rspDuo_TunerSelT { mir_sdr_rspDuo_Tuner_1 = 1, mir_sdr_rspDuo_Tuner_2 = 2 }
        public enum mir_sdr_DecimationFactorT { }
        public enum SDRplayErrorMessages { sdr_OK = 0, sdr_NotInitialised }

        public class SDRReceiveEventArgs : EventArgs
        {
            public double FreqMHz;
            public double[] IBuff;
            public double[] QBuff;
            public SDRReceiveEventArgs(double freqMHz, double[] iBuff, double[] qBuff)
            {
                FreqMHz = freqMHz;
                IBuff = iBuff;
                QBuff = qBuff;
            }
        }
        public class SDRerrorEventArgs : EventArgs
        {
            public string context;
            public string errorMessage;
            public SDRerrorEventArgs(string context, string errorMessage)
            {
                this.context = context;
                this.errorMessage = errorMessage;
            }
        }
        public class SDRgainChangeEventArgs : EventArgs
        {
            public uint gRdB;
            public uint lnaGRdB;
            public uint gRdBsystem;
            public SDRgainChangeEventArgs(uint gRdB, uint lnaGRdB, uint gRdBsystem)
            {
                this.gRdB = gRdB;
                this.lnaGRdB = lnaGRdB;
                this.gRdBsystem = gRdBsystem;
            }
        }
        public delegate void sdr_receiveEventHandler(object sender, SDRReceiveEventArgs e);
        public delegate void sdr_errorEventHandler(object sender, SDRerrorEventArgs e);
        public delegate void sdr_gainChangeEventHandler(object sender, SDRgainChangeEventArgs e);
        public event sdr_receiveEventHandler sdr_receiveEvent;
        public event sdr_errorEventHandler sdr_errorEvent;
        public event sdr_gainChangeEventHandler sdr_gainChangeEvent;

        // One row of the gain table: the LNA state and IF gain reduction used for a reference level.
        public struct GainTableEntry
        {
            public double referenceLevel;
            public int LNAstate;
            public int IFgainReduction;
            public GainTableEntry(double referenceLevel, int LNAstate, int IFgainReduction)
            {
                this.referenceLevel = referenceLevel;
                this.LNAstate = LNAstate;
                this.IFgainReduction = IFgainReduction;
            }
        }
        // One row for each level of the display's reference level list (20 to -100 dBm). The level
        // shown does not depend on these values (see m_gRdBsystem); they set how strong a signal
        // can be before the receiver overloads: the higher the reference level, the more gain
        // reduction. LNA states are an RSP1A's (0-9); sdr_SetReferenceLevelGains maps them to
        // the same share of the model's own range.
        public const int gainTableMaxLNAstate = 9;
        public GainTableEntry[] gainTable = new GainTableEntry[]
        {
            new GainTableEntry(20, 9, 40), new GainTableEntry(10, 9, 40), new GainTableEntry(0, 9, 40),
            new GainTableEntry(-10, 9, 40), new GainTableEntry(-20, 6, 50), new GainTableEntry(-30, 6, 40),
            new GainTableEntry(-40, 3, 50), new GainTableEntry(-50, 3, 50), new GainTableEntry(-60, 3, 50),
            new GainTableEntry(-70, 3, 50), new GainTableEntry(-80, 3, 50), new GainTableEntry(-90, 3, 50),
            new GainTableEntry(-100, 3, 50)
        };

        public SDRPlay sdrPlay;

        public volatile bool Streaming;
        public volatile bool pauseStreaming;
        public volatile bool initialised;
        public volatile bool ADC_Overload_flag;
        public object sdr_gainChangeLock = new object();
        public object streamBuffLock = new object();

        public mir_sdr_DeviceType_t sdr_RSPdeviceType;
        public mir_sdr_rspDuo_TunerSelT sdr_DuoTunerNumber;
        public double rfMHz;
        public int NFFT;
        public double m_referenceLevel;
        public int m_gRdB;
        public int m_lnaGRdB;
        // The receiver's gain in dB (the gain event's currGain): the sweep subtracts it from each
        // bin, so a signal's level reads in dBm whatever gains the reference level chose.
        public int m_gRdBsystem;

        // Per-tuner notch memory of the RSPduo, restored by frmMain when the tuner changes.
        public bool MWnotchEnable_Duo_Tuner_1;
        public bool BCFMnotchEnable_Duo_Tuner_1;
        public bool BCFMnotchEnable_Duo_Tuner_2;
        public bool DABnotchEnable_Duo_Tuner_1;
        public bool DABnotchEnable_Duo_Tuner_2;

        private double[] IBuff;
        private double[] QBuff;
        private int streamBuffCount;
        // The values of the last gain event
        private volatile int event_gRdB;
        private volatile int event_lnaGRdB;
        private volatile int event_currGain;
        private double m_fsMHz;
        private mir_sdr_Bw_MHzT m_bwType;
        private mir_sdr_If_kHzT m_IFtype;
        private bool m_MWnotchEnable;
        private bool m_BCFMnotchEnable;
        private bool m_DABnotchEnable;
        private bool m_BiasTenable;

        public RSPClass(int nfft, int maxFft, double centreFreqMHz)
        {
            NFFT = nfft;
            rfMHz = centreFreqMHz;
            IBuff = new double[maxFft];
            QBuff = new double[maxFft];
            sdrPlay = new SDRPlay();
            sdrPlay.SDRPlay_receiveEvent += new SDRPlay.sdr_receiveEventHandler(SDRPlay_receiveEventHandler);
            sdrPlay.SDRPlay_eventEvent += new SDRPlay.sdr_EventEventHandler(SDRPlay_eventEventHandler);
        }

        // The sweep takes NFFT samples at a time.
        public int streamBuffSize { get { return NFFT; } }

        public double fsMHz
        {
            get { return m_fsMHz; }
            set { m_fsMHz = value; sdrPlay.RSP_SampleRate = value * 1E6; updateDevice("fsMHz"); }
        }
        public mir_sdr_Bw_MHzT bwType
        {
            get { return m_bwType; }
            set { m_bwType = value; sdrPlay.RSP_IFBandwdith = (SDRPlay.sdrplay_api_Bw_MHzT)value; updateDevice("bwType"); }
        }
        public mir_sdr_If_kHzT IFtype
        {
            get { return m_IFtype; }
            set { m_IFtype = value; sdrPlay.RSP_IFMode = (SDRPlay.sdrplay_api_If_kHzT)value; updateDevice("IFtype"); }
        }

        // The RSPdx has a single RF notch, on when either the MW or the broadcast FM box is ticked.
        public bool MWnotchEnable
        {
            get { return m_MWnotchEnable; }
            set
            {
                m_MWnotchEnable = value;
                if (sdr_RSPdeviceType == mir_sdr_DeviceType_t.RSPdx)
                    sdrPlay.RSPdx_RF_Notch_Control = (m_MWnotchEnable || m_BCFMnotchEnable) ? 1 : 0;
                if (sdr_RSPdeviceType == mir_sdr_DeviceType_t.RSPduo)
                    sdrPlay.RSPduo_HighImpedence_Notch_Enable = value ? 1 : 0;
                updateDevice("MWnotchEnable");
            }
        }
        public bool BCFMnotchEnable
        {
            get { return m_BCFMnotchEnable; }
            set
            {
                m_BCFMnotchEnable = value;
                switch (sdr_RSPdeviceType)
                {
                    case mir_sdr_DeviceType_t.RSP1A: sdrPlay.RSP1A_RF_Notch_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSP2: sdrPlay.RSP2_RF_Notch_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSPduo: sdrPlay.RSPduo_RF_Notch_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSPdx: sdrPlay.RSPdx_RF_Notch_Control = (m_MWnotchEnable || m_BCFMnotchEnable) ? 1 : 0; break;
                }
                updateDevice("BCFMnotchEnable");
            }
        }
        public bool DABnotchEnable
        {
            get { return m_DABnotchEnable; }
            set
            {
                m_DABnotchEnable = value;
                switch (sdr_RSPdeviceType)
                {
                    case mir_sdr_DeviceType_t.RSP1A: sdrPlay.RSP1A_DAB_Notch_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSPduo: sdrPlay.RSPduo_DAB_Notch_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSPdx: sdrPlay.RSPdx_DAB_Notch_Control = value ? 1 : 0; break;
                }
                updateDevice("DABnotchEnable");
            }
        }
        public bool BiasTenable
        {
            get { return m_BiasTenable; }
            set
            {
                m_BiasTenable = value;
                switch (sdr_RSPdeviceType)
                {
                    case mir_sdr_DeviceType_t.RSP1A: sdrPlay.RSP1A_BiasT_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSP2: sdrPlay.RSP2_BiasT_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSPduo: sdrPlay.RSPduo_BiasT_Control = value ? 1 : 0; break;
                    case mir_sdr_DeviceType_t.RSPdx: sdrPlay.RSPdx_BiasT_Control = value ? 1 : 0; break;
                }
                updateDevice("BiasTenable");
            }
        }

        /// <summary>
        /// Fills the list with the receivers the API offers and returns how many there are.
        /// </summary>
        public int sdr_getDevices(ref frmMain.RSPList[] deviceList)
        {
            if (!sdrPlay.QueryDevices())
                return 0;
            for (int i = 0; i < sdrPlay.RSP_NumberOfDevices; i++)
            {
                deviceList[i].hardwareVersion = (int)sdrPlay.RSP_AttachedDevices[i];
                deviceList[i].deviceName = ((mir_sdr_DeviceType_t)deviceList[i].hardwareVersion).ToString();
                deviceList[i].strSerialNumber = sdrPlay.RSP_AttachedSerialNumbers[i];
                deviceList[i].deviceAvailable = 1;      // the API lists only receivers nobody has selected
            }
            return sdrPlay.RSP_NumberOfDevices;
        }

        // The device streams from InitaliseDevice to UninitaliseDevice; start and stop only let
        // its blocks through to the sweep or not.
        public SDRplayErrorMessages sdr_Start()
        {
            initialised = sdrPlay.running;
            Streaming = initialised;
            return initialised ? SDRplayErrorMessages.sdr_OK : SDRplayErrorMessages.sdr_NotInitialised;
        }

        public SDRplayErrorMessages sdr_Stop()
        {
            Streaming = false;
            initialised = false;
            return SDRplayErrorMessages.sdr_OK;
        }

        public SDRplayErrorMessages sdr_set_PPMcorrection(double ppm)
        {
            if (!sdrPlay.running)
                return SDRplayErrorMessages.sdr_NotInitialised;
            sdrPlay.RSP_PPM = ppm;
            updateDevice("sdr_set_PPMcorrection");
            return SDRplayErrorMessages.sdr_OK;
        }

        /// <summary>
        /// Antenna 0 is antenna A on every model. RSPdx: 1 is antenna B. RSP2: 2 is antenna B and
        /// 0 or 1 antenna A. RSPduo tuner 1: 0 is the high impedance port, 1 the 50 ohm port.
        /// </summary>
        public void sdr_selectAntenna(int antenna)
        {
            switch (sdr_RSPdeviceType)
            {
                case mir_sdr_DeviceType_t.RSPdx:
                    sdrPlay.RSPdx_Antenna_Select = antenna;
                    break;
                case mir_sdr_DeviceType_t.RSP2:
                    sdrPlay.RSP2_Antenna_Select = (int)((antenna == 2) ? SDRPlay.sdrplay_api_Rsp2_AntennaSelectT.sdrplay_api_Rsp2_ANTENNA_B : SDRPlay.sdrplay_api_Rsp2_AntennaSelectT.sdrplay_api_Rsp2_ANTENNA_A);
                    break;
                case mir_sdr_DeviceType_t.RSPduo:
                    sdrPlay.RSPduo_HighImpedenceAntenna_Select = (int)((antenna == 0) ? SDRPlay.sdrplay_api_RspDuo_AmPortSelectT.sdrplay_api_RspDuo_AMPORT_1 : SDRPlay.sdrplay_api_RspDuo_AmPortSelectT.sdrplay_api_RspDuo_AMPORT_2);
                    break;
                default:
                    return;
            }
            updateDevice("sdr_selectAntenna");
        }

        public void sdr_setRxFreqMHz(double freqMHz)
        {
            rfMHz = freqMHz;
            sdrPlay.RSP_RxFrequency = freqMHz;
            updateDevice("sdr_setRxFreqMHz");
        }

        /// <summary>
        /// Sends the gains of the table row nearest to refdBm, when they differ from the device's
        /// or force is set, and takes the gain values the receiver then reports.
        /// </summary>
        public void sdr_SetReferenceLevelGains(double refdBm, bool force)
        {
            GainTableEntry g = gainTable[sdr_getGainTableIndex(refdBm)];
            int lnaState = (int)Math.Round((double)g.LNAstate * sdr_maxLNAstate() / gainTableMaxLNAstate);

            if (force || (g.IFgainReduction != sdrPlay.RSP_IFGainReduction) || (lnaState != sdrPlay.RSP_LNAGainReduction))
            {
                sdrPlay.RSP_GainUpdate(g.IFgainReduction, lnaState);
                updateDevice("sdr_SetReferenceLevelGains");
            }
            m_referenceLevel = refdBm;
            sdr_getCurrentGainReduction();
        }

        public void sdr_getCurrentGainReduction()
        {
            m_gRdB = event_gRdB;
            m_lnaGRdB = event_lnaGRdB;
            m_gRdBsystem = event_currGain;
        }

        public int sdr_getGainTableIndex(double refdBm)
        {
            int idx = 0;
            for (int i = 1; i < gainTable.Length; i++)
                if (Math.Abs(gainTable[i].referenceLevel - refdBm) < Math.Abs(gainTable[idx].referenceLevel - refdBm))
                    idx = i;
            return idx;
        }

        // The highest LNA state of each model
        public int sdr_maxLNAstate()
        {
            switch (sdr_RSPdeviceType)
            {
                case mir_sdr_DeviceType_t.RSP1: return 3;
                case mir_sdr_DeviceType_t.RSP2: return 8;
                case mir_sdr_DeviceType_t.RSPdx: return 27;
                default: return 9;
            }
        }

        // Sends what the property writes above changed.
        private void updateDevice(string context)
        {
            if (!sdrPlay.UpdateParameters())
                sdr_errorEvent?.Invoke(this, new SDRerrorEventArgs(context, "Receiver update failed"));
        }

        /// <summary>
        /// Runs on the API's stream thread. The block's samples are valid only during the call, so
        /// they are copied, scaled to +-1.0 full scale, and sdr_receiveEvent is raised for every
        /// NFFT of them. While streaming is paused or stopped the blocks are dropped. Gathering
        /// starts again at the block where the receiver applied a new gain, frequency or sample
        /// rate, so no event mixes samples from before and after a change.
        /// </summary>
        private unsafe void SDRPlay_receiveEventHandler(object sender, SDRPlay.SDRPlayReceiveEventArgs e)
        {
            lock (streamBuffLock)
            {
                if (((*e.StreamParams).grChanged != 0) || ((*e.StreamParams).rfChanged != 0) || ((*e.StreamParams).fsChanged != 0))
                    streamBuffCount = 0;
                for (uint k = 0; k < e.NumSamples; k++)
                {
                    if (pauseStreaming || !Streaming)
                    {
                        streamBuffCount = 0;
                        return;
                    }
                    IBuff[streamBuffCount] = e.IBuff[k] / 32768.0;
                    QBuff[streamBuffCount] = e.QBuff[k] / 32768.0;
                    streamBuffCount++;
                    if (streamBuffCount >= NFFT)
                    {
                        streamBuffCount = 0;
                        sdr_receiveEvent?.Invoke(this, new SDRReceiveEventArgs(rfMHz, IBuff, QBuff));
                    }
                }
            }
        }

        private unsafe void SDRPlay_eventEventHandler(object sender, SDRPlay.SDRPLayEventEventArgs e)
        {
            switch (e.eventId)
            {
                case SDRPlay.sdrplay_api_EventT.sdrplay_api_GainChange:
                    event_gRdB = (int)(*e.EventParams).gainParams.gRdB;
                    event_lnaGRdB = (int)(*e.EventParams).gainParams.lnaGRdB;
                    event_currGain = (int)Math.Round((*e.EventParams).gainParams.currGain);
                    sdr_gainChangeEvent?.Invoke(this, new SDRgainChangeEventArgs((uint)event_gRdB, (uint)event_lnaGRdB, (uint)event_currGain));
                    break;
                case SDRPlay.sdrplay_api_EventT.sdrplay_api_PowerOverloadChange:
                    ADC_Overload_flag = ((*e.EventParams).powerOverloadParams.powerOverloadChangeType == SDRPlay.sdrplay_api_PowerOverloadCbEventIdT.sdrplay_api_Overload_Detected);
                    break;
                case SDRPlay.sdrplay_api_EventT.sdrplay_api_DeviceRemoved:
                    sdr_errorEvent?.Invoke(this, new SDRerrorEventArgs("SDRPlay event", "Device removed"));
                    break;
            }
        }
    }
}

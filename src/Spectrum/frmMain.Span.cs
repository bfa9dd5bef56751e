using System;
using System.Windows.Forms;



namespace Spectrum
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Idx selects one of twenty prebuilt SweepSettings presets, from 0 (1kHz span) up to 19
        /// (2GHz span). If Idx is outside 0 to 19, the switch leaves sweepSettings unchanged, but
        /// spanButtons[Idx] is still indexed further down.
        /// </summary>
        public void setSpan(int Idx)      // called when one of the span buttons are clicked, or when programmatically set
        {
            currentUserSettings.spanIdx = Idx;          // store user settings here
            sweepSettings.spanIdx = Idx;                // may not be needed but will be 'handy'.

            // the 20 span settings are created on application startup and contain all the required parameters FOR THAT PARTICULAR SPAN ONLY
            // This saves having to keep re-calculating settings all the time, particulary as we move the centre frequency around on the main screen
            // Basically, it's a look-up table

            switch (Idx)
            {
                case 19:    // 2Ghz Span clicked
                    // Assigning the preset replaces every field of sweepSettings, including the
                    // IF-mode flags and sampling rate, so any earlier per-span choices are reset
                    // to the preset's values.
                    sweepSettings = Span2GHz;  // this is a structure of type SweepSettings - full of all the sweep information for this frequency span
                    break;
                
                case 18:    // 1Ghz Span clicked
                    sweepSettings = Span1GHz;
                    break;
                
                case 17:    // 500MHz Span clicked
                    sweepSettings = Span500MHz;
                    break;


                case 16:    // 200MHz Span clicked
                    sweepSettings = Span200MHz;
                    break;


                case 15:    // 100MHz Span clicked
                    sweepSettings = Span100MHz;
                    break;

                case 14:    // 50 MHz Span clicked
                    sweepSettings = Span50MHz;
                    break;


                case 13:    // 20MHz Span clicked
                    sweepSettings = Span20MHz;
                    break;

                case 12:    // 10MHz Span clicked
                    sweepSettings = Span10MHz;
                    break;

                case 11:    // 5MHz Span clicked
                    sweepSettings = Span5MHz;
                    break;

                case 10:    // 2MHz Span clicked
                    sweepSettings = Span2MHz;
                    break;


                case 9:     // 1MHz Span clicked
                    sweepSettings = Span1MHz;
                    break;


                case 8:     //  500kHz Span clicked
                    sweepSettings = Span500kHz;
                    break;


                case 7:     // 200kHz Span clicked
                    sweepSettings = Span200kHz;
                    break;

                case 6:     // 100kHz Span clicked
                    sweepSettings = Span100kHz;
                    break;

                case 5:     // 50kHz Span clicked
                    sweepSettings = Span50kHz;
                    break;


                case 4:     // 20kHz Span clicked
                    sweepSettings = Span20kHz;
                    break;


                case 3:     // 10kHz Span clicked
                    sweepSettings = Span10kHz;
                    break;

                case 2:     // 5kHz Span clicked
                    sweepSettings = Span5kHz;
                    break;

                case 1:     // 2kHz Span clicked
                    sweepSettings = Span2kHz;
                    break;

                case 0:     // 1kHz Span clicked
                    sweepSettings = Span1kHz;
                    break;


            }

            // Captured after the preset is copied in and before checkSpan and the IF and NFFT
            // helpers run, then written back into sweepSettings.spanFreqMHz below, so the preset
            // span survives whatever those steps change.
            double old_sweepFreqSpan = sweepSettings.spanFreqMHz;                   // store sweep freq span for IF freq button config below

            // checkSpan is called before the IF and sample-rate buttons are set, so the new centre
            // frequency is in place before the receiver is reconfigured.
            usrCentreFreqControl.Value = checkSpan();        // set new centre freq value

            // NFFT must be clamped for the new span before sweepSettings.sweepNFFT is copied from
            // NFFT further down and handed to sweepControl.
            check_NFFT();
            setIFfreqButtons(old_sweepFreqSpan);        // called so we can enable only valid IF freq buttons
            setSampleRateButtons(old_sweepFreqSpan);    // enable / disable Zero-IF sample rate buttons.
            // The IF buttons are set first so their checked state matches the use_ flags that
            // setIFparameters reads to choose IF, filter and sampling rate.
            setIFparameters();


            // The index is used straight into spanButtons, so it must stay within the twenty
            // presets, 0 to 19.
            spanButtons[currentUserSettings.spanIdx].Checked = true;

            updateSweepRangeDisplay();              // update screen to show new sweep range


            // selectively update the sweepSettings structure
            sweepSettings.spanFreqMHz = old_sweepFreqSpan;
            // Overwrites the preset's centre with the value from checkSpan, so the later sweep,
            // display and tracking generator updates all use the corrected centre.
            sweepSettings.centreFreqMHz = usrCentreFreqControl.Value;
            sweepSettings.sweepNFFT = NFFT;


            sweepControl.updateSweepSettings(sweepSettings);

            // Read back from the display panel after the span change, so setGainReduction below
            // works from the panel's current reference level.
            refLevel_dBm = displayControlPanel.refLevel_dBm;     // update system reference level after new span chosen, does not belong in 'sweepSettings'

            // Skipped during startup so gain reduction is not applied before the application is
            // initialised.
            if (appInitialised == true)       // don't run this bit at startup
            {
                setGainReduction(refLevel_dBm, false);
            }

            displayControlPanel.UpdateSweepSettings(sweepSettings);

            trackingGen.TrackStartFreq = sweepSettings.startFreqMHz;
            trackingGen.TrackStopFreq = sweepSettings.stopFreqMHz;
            trackingGen.TrackStepFreq = TrackGenFreqStepSize.Value;
            // Runs last, after the start, stop and step frequencies are set, so the generator
            // starts from the new span's values.
            initTrackgen();
        }

        private void rbSweepWidthClicked(object sender, EventArgs e)
        {
            // The button's Tag holds the span index 0 to 19 as text. Convert.ToInt32 throws if the
            // Tag is not numeric.
            int Idx = Convert.ToInt32((sender as RadioButton).Tag);   // get the index from the button Tag Property
            if (DebugVersion == true)
            {
                Console.WriteLine("");
                Console.WriteLine("Main: Span button = " + Idx.ToString());
            }
            setSpan(Idx);   // call the function which does all the real work
        }

        // Intermediate frequency / bandwidth settings

        private void rbIFfreqClicked(object sender, EventArgs e)
        {
            // Gets called whenever the user clicks on an IF frequency Radio button

            int Rq_IF_Freq_kHz = Convert.ToInt32((sender as RadioButton).Tag);   // The radio buttons store the IF frequency value in the TAG property, 
                                                                                 // so we retrieve it here and in a strongly typed fashion

            if (Rq_IF_Freq_kHz == 0)
            {
                sweepSettings.use_IF_Zero = true;
                sweepSettings.use_Low_IF = false;
                sweepSettings.use_IF_2048 = false;
                sweepSettings.use_IF_450 = false;
                // Entering Zero-IF always resets the sampling rate to 6 MHz, whatever rate was
                // chosen before.
                Zero_IF_SamplingRate = 6;
                sweepSettings.SamplingRateMHz = Zero_IF_SamplingRate;
            }

            if (Rq_IF_Freq_kHz == 2048)
            {
                sweepSettings.use_IF_Zero = false;
                // The 2048 kHz mode sets both use_Low_IF and use_IF_2048. setIFfreqButtons checks
                // either flag to tick rbIF_2048.
                sweepSettings.use_Low_IF = true;
                sweepSettings.use_IF_2048 = true;
                sweepSettings.use_IF_450 = false;
            }

            if (Rq_IF_Freq_kHz == 450)
            {
                sweepSettings.use_IF_Zero = false;
                sweepSettings.use_Low_IF = true;
                sweepSettings.use_IF_2048 = false;
                sweepSettings.use_IF_450 = true;
            }

            // Called before setIFparameters so the sample-rate radio buttons are shown or hidden,
            // and ticked, to match the new IF mode.
            setSampleRateButtons(sweepSettings.spanFreqMHz);    // This switches the visibility of the button for Zero IF sample rate selection.
            
            setIFparameters();     // setup all IF-based parameters
            sweepControl.updateSweepSettings(sweepSettings);
        }

        public void setIFfreqButtons(double sweepWidthMHz)     // called when a new sweep span is selected
        {
            // Enables & disables buttons relating IF mode selection, depends upon span

            if (sweepSettings.can_use_IF_2048||sweepSettings.can_use_LowIF)
            {
                rbIF_2048.Enabled = true;
            }
            else
            {
                rbIF_2048.Enabled = false;
            }

            if (sweepSettings.can_use_IF_450)
            {
                rbIF_450.Enabled = true;
            }
            else
            {
                rbIF_450.Enabled = false;
            }

            if (sweepSettings.can_use_IF_Zero)
            {
                rbIF_Zero.Enabled = true;
            }
            else
            {
                rbIF_Zero.Enabled = false;
            }

            
            // The checks run in this order, so if a preset has more than one use_ flag set, the
            // last matching button ticked wins.
            if (sweepSettings.use_Low_IF||sweepSettings.use_IF_2048)
            {
                rbIF_2048.Checked = true;
            }

            if (sweepSettings.use_IF_450)
            {
                rbIF_450.Checked = true;
            }

            if (sweepSettings.use_IF_Zero)
            {
                rbIF_Zero.Checked = true;
            }
        }


        public void setSampleRateButtons(double sweepWidthMHz)     // called when a new sweep span is selected, and also when a button for Zero IF is clicked
        {
            // Shows & hides the sample rate buttons, only used in Zero IF mode

            if (sweepSettings.use_IF_Zero == true)
            {
                rbSampleRate_6.Visible = true;
                rbSampleRate_8.Visible = true;

                // Exact comparison against 6 and 8. Any other rate leaves both buttons unticked
                // and Zero_IF_SamplingRate unchanged.
                if (sweepSettings.SamplingRateMHz == 6.00)
                {
                    rbSampleRate_6.Checked = true;
                    Zero_IF_SamplingRate = 6;
                }
                if (sweepSettings.SamplingRateMHz == 8.00)
                {
                    rbSampleRate_8.Checked = true;
                    Zero_IF_SamplingRate = 8;
                }

                lblIFbandWidth.Text = "Sampling rate-Ms/Sec";
                rbSampleRate_6.Text = "6 Ms/s";
                rbSampleRate_8.Text = "8 Ms/s";
            }
            else
            {
                rbSampleRate_6.Visible = false;
                rbSampleRate_8.Visible = false;

                lblIFbandWidth.Text = "";
                rbSampleRate_6.Text = "";
                rbSampleRate_8.Text = "";

            }
        }

        private void rbSampleRate_6_Click(object sender, EventArgs e)
        {
            if (rbSampleRate_6.Checked)
            {
                // Only the Zero_IF_SamplingRate field changes here. setIFparameters then copies it
                // into sweepSettings.SamplingRateMHz before the receiver is updated.
                Zero_IF_SamplingRate = 6.00;
                setIFparameters();
                sweepControl.updateSweepSettings(sweepSettings);
            }
        }

        private void rbSampleRate_8_Click(object sender, EventArgs e)
        {
            if (rbSampleRate_8.Checked)
            {
                Zero_IF_SamplingRate = 8.00;
                setIFparameters();
                sweepControl.updateSweepSettings(sweepSettings);
            }
        }
      


        public void setIFparameters()     // simplifies span change event handler by bundling all IF settings into one function
        {
   
            if (sweepSettings.use_IF_Zero == true)
            {
                sweepSettings.IFfreq = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_Zero;
                if (sweepSettings.SamplingRateMHz == 6)
                {
                    sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_8_000;
                }
                if (sweepSettings.SamplingRateMHz == 8)
                {
                    sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_8_000;
                }
                if (sweepSettings.SamplingRateMHz == 10)
                {
                    sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_8_000;
                }

                // Zero_IF_SamplingRate is copied in after the bandwidth checks, so those checks
                // read the previous sampling rate. All three branches choose an 8 MHz filter
                // anyway.
                sweepSettings.SamplingRateMHz = Zero_IF_SamplingRate;
                // Zero-IF reuses the 2048 magnitude factor.
                sweepSettings.MagFactor = sweepSettings.IF_2048_MagFactor;

            }

            if ( sweepSettings.use_IF_2048 == true)
            {
                sweepSettings.IFfreq = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_2_048;
                sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_1_536;
                sweepSettings.SamplingRateMHz = sweepSettings.IF_2048_SampRate;
                sweepSettings.MagFactor = sweepSettings.IF_2048_MagFactor;
            }
            
            if (sweepSettings.use_IF_450 == true)
            {
                // The span decides the filter width. Spans of 0.5 MHz and above use a 600 kHz
                // filter, exactly 0.2 MHz uses 300 kHz, and below 0.2 MHz uses 200 kHz. A span
                // between 0.2 and 0.5 MHz matches none of these branches, so the previous values
                // stay.
                if (sweepSettings.spanFreqMHz > 0.5)
                {
                    sweepSettings.IFfreq = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_0_450;
                    sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_600;
                    sweepSettings.SamplingRateMHz = sweepSettings.IF_450_600_SampRate;
                    sweepSettings.MagFactor = sweepSettings.IF_450_600_MagFactor;
                }

                if (sweepSettings.spanFreqMHz == 0.5)
                {
                    sweepSettings.IFfreq = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_0_450;
                    sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_600;
                    sweepSettings.SamplingRateMHz = sweepSettings.IF_450_600_SampRate;
                    sweepSettings.MagFactor = sweepSettings.IF_450_600_MagFactor;
                }

                // This is an exact floating-point comparison, so the preset must hold exactly 0.2.
                if (sweepSettings.spanFreqMHz == 0.2)
                {
                    sweepSettings.IFfreq = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_0_450;
                    sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_300;
                    sweepSettings.SamplingRateMHz = sweepSettings.IF_450_300_SampRate;
                    sweepSettings.MagFactor = sweepSettings.IF_450_300_MagFactor;
                }

                if (sweepSettings.spanFreqMHz < 0.2)
                {
                    sweepSettings.IFfreq = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_0_450;
                    sweepSettings.Filter_BandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_200;
                    sweepSettings.SamplingRateMHz = sweepSettings.IF_450_200_SampRate;
                    sweepSettings.MagFactor = sweepSettings.IF_450_200_MagFactor;
                }
                
            }

            // The values are cast between the two enum types, so this relies on the two enums
            // having matching underlying values.
            rsp.sdrPlay.RSP_IFMode = (SDRplayNameSpace.SDRPlay.sdrplay_api_If_kHzT)sweepSettings.IFfreq;
            rsp.sdrPlay.RSP_IFBandwdith = (SDRplayNameSpace.SDRPlay.sdrplay_api_Bw_MHzT)sweepSettings.Filter_BandwidthMHz;
            rsp.sdrPlay.RSP_SampleRate = sweepSettings.SamplingRateMHz * 1E6;

            // The new settings reach the receiver only when this call is made.
            rsp.sdrPlay.UpdateParameters();
        }

        private void check_NFFT()
        {
            // Convert.ToInt32 throws if the combo box text is not an integer. The SelectedIndex
            // values below assume the list is ordered so that index 2 is 8192, 3 is 16384, 4 is
            // 32768 and 7 is 262144.
            int newNFFT = Convert.ToInt32(cmbNFFT.Text);      // combobox value tied to NFFT! When we change sweep range, make sure we DON'T exceed bounds of new NFFT value
            double spanFreqMHz = sweepSettings.spanFreqMHz;

            // This caps NFFT for wide spans. For example, at a 2000 MHz span a choice of 16384 is
            // reduced to 8192. Spans not listed here have no cap.
            if (2000 == spanFreqMHz)
            {
                if (newNFFT > 8192)
                {
                    newNFFT = 8192;
                    // Setting SelectedIndex can raise cmbNFFT_SelectedIndexChanged, which calls
                    // check_NFFT again. By then the value is already within the cap, so it does
                    // not change again.
                    cmbNFFT.SelectedIndex = 2;
                }

            }

            if (1000 == spanFreqMHz || 500 == spanFreqMHz)
            {
                if (newNFFT > 16384)
                {
                    newNFFT = 16384;
                    cmbNFFT.SelectedIndex = 3;
                }
            }

            if (200 == spanFreqMHz || 100 == spanFreqMHz)
            {
                if (newNFFT > 32768)
                {
                    newNFFT = 32768;
                    cmbNFFT.SelectedIndex = 4;
                }
            }

            if (50 == spanFreqMHz)
            {
                if (newNFFT > 262144)
                {
                    newNFFT = 262144;
                    cmbNFFT.SelectedIndex = 7;
                }
            }

            // set NFFT to a legal value

            NFFT = newNFFT;
            rsp.NFFT = NFFT;
            sweepSettings.sweepNFFT = NFFT;
            sweepControl.updateNFFT(sweepSettings);
        }

        private void cmbNFFT_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored until initialisation is complete, so setting up the combo box at startup
            // does not push NFFT to the receiver early.
            if (appInitialised == false)
            {
                return;
            }
            check_NFFT();
        }

        public void updateSweepRangeDisplay()
        {

            // Frequencies of 1 MHz and above are shown in MHz with six decimals, and lower ones in
            // kHz with three decimals. For example, 0.5 MHz is shown as "500.000". The end
            // frequency is shown in MHz whenever it reaches 1 MHz, even if the start is below 1
            // MHz.
            if (sweepSettings.startFreqMHz >= 1)
            {
                lblSweepStartCaption.Text = "Start - MHz";
                lblStartFreq.Text = sweepSettings.startFreqMHz.ToString("0.000000");

                lblSweepEndCaption.Text = "End - MHz";
                lblEndFreq.Text = sweepSettings.stopFreqMHz.ToString("0.000000");
            }

            if (sweepSettings.startFreqMHz < 1)
            {
                lblSweepStartCaption.Text = "Start - kHz";
                lblStartFreq.Text = (sweepSettings.startFreqMHz * 1000).ToString("0.000");

                if (sweepSettings.stopFreqMHz < 1)
                {
                    lblSweepEndCaption.Text = "End - kHz";
                    lblEndFreq.Text = (sweepSettings.stopFreqMHz * 1000).ToString("0.000");
                }

                else
                {
                    lblSweepEndCaption.Text = "End - MHz";
                    lblEndFreq.Text = sweepSettings.stopFreqMHz.ToString("0.000000");
                }
            }
        }




    }
}

using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace Spectrum
{
    /// <summary>
    /// The tracking generator board's serial link: one text command per line, "name=value", with
    /// frequencies in MHz and times in ms. The board answers each line with one line, and sends
    /// "heartbeat" every half second while it runs.
    /// </summary>
    public partial class frmMain : Form
    {
        private Thread commsReadThread;
        private System.Windows.Forms.Timer tmrHeartbeat;

        /*** 
         *** ArduinoCommsSetup
         ***/
        private void ArduinoCommsSetup()
        {
            CommsLock = new object();
            Serial = new SerialPort();
            Serial.BaudRate = 115200;
            // Lets the reading thread look at commsPortOpened between lines.
            Serial.ReadTimeout = 200;
            cmbCommsPorts.Items.AddRange(SerialPort.GetPortNames());

            // The board counts as connected while a heartbeat came in the last second.
            tmrHeartbeat = new System.Windows.Forms.Timer();
            tmrHeartbeat.Tick += new EventHandler(tmrHeartbeat_Tick);
            tmrHeartbeat.Interval = 1000;
            tmrHeartbeat.Enabled = true;
        }

        private void tmrHeartbeat_Tick(object sender, EventArgs e)
        {
            TrackGenConnected = heartbeatReceived;
            heartbeatReceived = false;
        }

        private void cmbCommsPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            closeCommsPort();
            Serial.PortName = cmbCommsPorts.Text;
            try
            {
                Serial.Open();
            }
            catch (Exception ex)
            {
                txtArduinoReply.Text = ex.Message;
                return;
            }
            commsPortOpened = true;
            commsReadThread = new Thread(CommsReadLoop);
            commsReadThread.IsBackground = true;
            commsReadThread.Start();
        }

        /// <summary>
        /// Reads the board's lines on its own thread (Mono's SerialPort never raises DataReceived).
        /// Heartbeats are only noted; any other line is a reply, which the refresh timer shows.
        /// </summary>
        private void CommsReadLoop()
        {
            while (commsPortOpened)
            {
                string line;
                try
                {
                    line = Serial.ReadLine().Trim();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                if (line == "heartbeat")
                {
                    heartbeatReceived = true;
                    continue;
                }
                lock (CommsLock)
                {
                    commsMsgStr = line;
                    CommsMsgReadyFlag = true;
                }
            }
        }

        private void closeCommsPort()
        {
            commsPortOpened = false;
            if (commsReadThread != null)
                commsReadThread.Join();
            Serial.Close();
        }

        public void SendToArduino(string command)
        {
            if (commsPortOpened)
                Serial.WriteLine(command);
        }

        /*** 
         *** Tracking generator controls
         ***/
        private void chkEnableTrackingGenerator_Click(object sender, EventArgs e)
        {
            trackingGen.TrackGenEnabled = chkEnableTrackingGenerator.Checked;
            if (trackingGen.TrackGenEnabled)
            {
                chkEnableTrackingGenerator.Text = "RF On";
                SendToArduino("rf=1");
            }
            else
            {
                chkEnableTrackingGenerator.Text = "RF Off";
                SendToArduino("rf=0");
            }
            // RF off greys every control; RF on enables those of the chosen mode.
            rbTrackGenSpot.Enabled = trackingGen.TrackGenEnabled;
            rbTrackGenTrack.Enabled = trackingGen.TrackGenEnabled;
            nmDDS_PPMtrim.Enabled = trackingGen.TrackGenEnabled;
            btnDDSgetPins.Enabled = trackingGen.TrackGenEnabled;
            TrackGenSpotFreqControl.Enabled = trackingGen.TrackGenEnabled && rbTrackGenSpot.Checked;
            TrackGenFreqStepSize.Enabled = trackingGen.TrackGenEnabled && rbTrackGenTrack.Checked;
            TrackGenStepTime.Enabled = trackingGen.TrackGenEnabled && rbTrackGenTrack.Checked;
            btnStopStartSweep.Enabled = trackingGen.TrackGenEnabled && rbTrackGenTrack.Checked;
        }

        private void rbTrackGenSpot_CheckedChanged(object sender, EventArgs e)
        {
            // Raised for the button unchecked too: only the checked one acts.
            if (rbTrackGenSpot.Checked)
            {
                trackingGen.CurrentMode = TrackingMode_t.Spot;
                trackingGen.TrackingRunning = false;
                btnStopStartSweep.Text = "Start";
                TrackGenSpotFreqControl.Enabled = true;
                TrackGenFreqStepSize.Enabled = false;
                TrackGenStepTime.Enabled = false;
                btnStopStartSweep.Enabled = false;
                SendToArduino("mode=" + ((int)trackingGen.CurrentMode).ToString());
                SendToArduino("spotfreq=" + trackingGen.SpotFreq.ToString());
            }
        }

        private void rbTrackGenTrack_CheckedChanged(object sender, EventArgs e)
        {
            if (rbTrackGenTrack.Checked)
            {
                trackingGen.CurrentMode = TrackingMode_t.Tracking;
                TrackGenSpotFreqControl.Enabled = false;
                TrackGenFreqStepSize.Enabled = true;
                TrackGenStepTime.Enabled = true;
                btnStopStartSweep.Enabled = true;
                SendToArduino("mode=" + ((int)trackingGen.CurrentMode).ToString());
                initTrackgen();
            }
        }

        private void SpotFreqBoxHandler(object sender, NumericTextBoxEventArgs e)
        {
            trackingGen.SpotFreq = e.value;
            SendToArduino("spotfreq=" + trackingGen.SpotFreq.ToString());
        }

        private void StepFreqBoxHandler(object sender, NumericTextBoxEventArgs e)
        {
            trackingGen.TrackStepFreq = e.value;
            SendToArduino("stepfreq=" + trackingGen.TrackStepFreq.ToString());
        }

        private void StepTimeBoxHandler(object sender, NumericTextBoxEventArgs e)
        {
            trackingGen.TrackStepTime = e.value;
            SendToArduino("steptime=" + trackingGen.TrackStepTime.ToString());
        }

        /// <summary>
        /// Sends the track (the sweep's start and stop, the step and the step time) when tracking.
        /// </summary>
        private void initTrackgen()
        {
            if (trackingGen.CurrentMode == TrackingMode_t.Tracking)
            {
                SendToArduino("startfreq=" + trackingGen.TrackStartFreq.ToString());
                SendToArduino("stopfreq=" + trackingGen.TrackStopFreq.ToString());
                SendToArduino("stepfreq=" + trackingGen.TrackStepFreq.ToString());
                SendToArduino("steptime=" + trackingGen.TrackStepTime.ToString());
            }
        }

        private void btnStopStartSweep_Click(object sender, EventArgs e)
        {
            trackingGen.TrackingRunning = !trackingGen.TrackingRunning;
            if (trackingGen.TrackingRunning)
            {
                btnStopStartSweep.Text = "Stop";
                SendToArduino("sweep=1");
            }
            else
            {
                btnStopStartSweep.Text = "Start";
                SendToArduino("sweep=0");
            }
        }

        private void nmDDS_PPMtrim_ValueChanged(object sender, EventArgs e)
        {
            trackingGen.PPMcorrection = (double)nmDDS_PPMtrim.Value;
            SendToArduino("ppmtrim=" + trackingGen.PPMcorrection.ToString());
        }

        private void btnDDSgetPins_Click(object sender, EventArgs e)
        {
            // The board's answer arrives as a reply and the refresh timer shows it.
            SendToArduino("pins");
        }
    }
}

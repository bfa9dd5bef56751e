/*
 * Shows a frequency as ten digit boxes, four whole and six fractional, that the user changes with
 * the mouse wheel, arrow keys or typed digits, and keeps two stored frequencies behind the A and B
 * buttons. Every change goes into mValue and is clamped to MinValue..MaxValue; UpdateDisplay then
 * formats mValue, and stringToDecades splits it back into per-digit values and box texts.
 * currentDecade, set by hovering over or clicking a digit, picks which power of ten a step or
 * typed digit affects. Digit boxes hand focus to txtDummy so its KeyDown and wheel handlers get
 * the input, and a 250 ms timer blinks the selected digit while editMode is on. Steps, typed
 * digits and A/B switches raise FreqChangeEvent; setting Value does not.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZalteBex
{
    public partial class CentreFreqUserControl : UserControl
    {
        public enum CentreFreq_VFO_T { VFO_A, VFO_B };

        /// <summary>
        /// Says which stored frequency, VFO_A_Freq or VFO_B_Freq, the displayed value belongs to.
        /// </summary>
        private CentreFreq_VFO_T current_VFO;

        /// <summary>
        /// Saved frequency for each button; the active one is refreshed from mValue when Value is
        /// set or when the other button is chosen.
        /// </summary>
        private double VFO_A_Freq;
        private double VFO_B_Freq;
        /// <summary>
        /// False until B is first selected, when B starts as a copy of A.
        /// </summary>
        private bool VFO_B_IsSet;

        public delegate void CentreFreqEventHandler(Object sender, CentreFreqEventArgs e);
        public event CentreFreqEventHandler FreqChangeEvent;

        /// <summary>
        /// One displayed digit: value is its digit 0 to 9 as last parsed from mValue, multiplier is
        /// 10^(d-1) for index d, and textBox is the box showing it.
        /// </summary>
        public class Decade
        {
            public double value;
            public double multiplier;
            public TextBox textBox;
        }

        /// <summary>
        /// Indexed 1 to 10, with 10 the most significant digit; index 0 is a placeholder whose
        /// multiplier stays 0 and whose box is never added to the control.
        /// </summary>
        private Decade[] decade;

        public double MaxValue { get; set; }
        public double MinValue { get; set; }

        /// <summary>
        /// One step of decade d changes this by multiplier × 0.000001, so decade 7 steps by 1 and
        /// decade 1 by 0.000001.
        /// </summary>
        private double mValue;
        /// <summary>
        /// While true, keys edit the digit at currentDecade, the wheel is ignored and the A/B
        /// buttons are disabled.
        /// </summary>
        public bool editMode;

        /// <summary>
        /// Starts at 0, so a wheel turn before any digit has been hovered changes mValue by 0.
        /// </summary>
        private int currentDecade;
        private int numDecades;

        private Timer tmrFlashTimer;
        private bool tickState;

        public CentreFreqUserControl()
        {
            InitializeComponent();

            int x, y, boxWidth, boxHeight, ptWidth;

            MinValue = 0.0;
            MaxValue = 2000.0;

            current_VFO = CentreFreq_VFO_T.VFO_A;

            numDecades = 11;
            decade = new Decade[numDecades];
            currentDecade = 0;
            editMode = false;
            
            // Every slot gets a Decade first so that index 0 exists; slots 1 to 10 are then
            // rebound to the designer's boxes.
            for (Int32 d = 0; d < numDecades; d++)
            {
                decade[d] = new Decade();
                decade[d].textBox = new TextBox();
            }

            decade[1].textBox = txtD1;
            decade[2].textBox = txtD2;
            decade[3].textBox = txtD3;
            decade[4].textBox = txtD4;
            decade[5].textBox = txtD5;
            decade[6].textBox = txtD6;
            decade[7].textBox = txtD7;
            decade[8].textBox = txtD8;
            decade[9].textBox = txtD9;
            decade[10].textBox = txtD10;

            x = 3; y = 3; boxWidth = 16; boxHeight = 20; ptWidth = 10;
           
            pnlBackground.Height = boxHeight + 20;
            pnlBackground.BackColor = Color.Black;

            // Places the boxes left to right from decade 10 down to 1 in 16-pixel steps,
            // overriding the designer positions, and wires each box's mouse handlers.
            for (Int32 d = 10; d > 0; d--)
            {
                // Together with the next line this gives 10^(d-1): decade 1 gets 1, decade 7 gets
                // 1,000,000 and decade 10 gets 1,000,000,000.
                decade[d].multiplier = Math.Pow(10.0, d);
                decade[d].multiplier = decade[d].multiplier / 10.0;

                decade[d].textBox.Left = x;
                decade[d].textBox.Top = y;
                decade[d].textBox.Width = boxWidth;
                decade[d].textBox.Height = boxHeight;
                decade[d].textBox.Cursor = Cursors.Arrow;

                decade[d].textBox.MouseDown += Decade_MouseDown;
                decade[d].textBox.MouseEnter += Decade_MouseEnter;
                decade[d].textBox.MouseLeave += Decade_MouseLeave;
                decade[d].textBox.MouseWheel += Decade_MouseWheel;
                decade[d].textBox.MouseHover += Decade_MouseHover;

                // The decimal point goes after decade 7, so decades 10 to 7 are whole units and 6
                // to 1 are fractions.
                if (d == 7)
                {
                    x = x + boxWidth;

                    txtDecimalPoint.Left = x;
                    txtDecimalPoint.Top = y;
                    txtDecimalPoint.Width = ptWidth;
                    txtDecimalPoint.Cursor = Cursors.Arrow;
                    x = x + ptWidth;
                }
                else
                {
                    x = x + boxWidth;
                }
            }

            y = y + 5;
            x = x + 10;

            rbVFO_A.Top = y;
            rbVFO_A.Left = x;

            x = x + rbVFO_A.Width + 2;

            rbVFO_B.Top = y;
            rbVFO_B.Left = x;

            // Key and wheel input are read from txtDummy, which the digit boxes give focus to.
            txtDummy.KeyDown += new KeyEventHandler(KeyDown_Event);
            txtDummy.MouseWheel += new MouseEventHandler(Dummy_MouseWheel);

            tmrFlashTimer = new Timer();
            tmrFlashTimer.Tick += new EventHandler(tmrFlashTimer_Tick);
            // Each tick flips tickState, so a selected digit is lit for 250 ms and dark for 250
            // ms.
            tmrFlashTimer.Interval = 250;
            tmrFlashTimer.Enabled = true;
        }

        /// <summary>
        /// Fills decade values from 10 downward, skipping the decimal point, so the string must
        /// hold ten digits for slots 10 to 1. On a minus sign it shows a message and returns,
        /// leaving the decade values unchanged.
        /// </summary>
        void stringToDecades(String freqStr)
        {
            String oneChar;

            int n = 10;
            int strLen;

            strLen = freqStr.Length;

            for (Int32 inputPos = 0; inputPos < strLen; inputPos++)
            {
                oneChar = freqStr.Substring(inputPos, 1);

                if ((oneChar == "-"))
                {
                    MessageBox.Show("Debug: Negative number for centre frequency is not valid");

                    return;
                }

                if (oneChar != ".")
                {
                    decade[n].value = Convert.ToDouble(oneChar);

                    n--;
                }
            }
        }

        /// <summary>
        /// Rebuilds every digit box from mValue; box colours are left to the mouse, key and timer
        /// handlers.
        /// </summary>
        public void UpdateDisplay()
        {
            Boolean suppress0s = true;
            Boolean numStart = false;

            if (editMode)
            {
                // Switching between A and B is blocked during an edit, so any change to editMode
                // needs this method called to refresh the buttons.
                rbVFO_A.Enabled = false;
                rbVFO_B.Enabled = false;
            }
            else
            {
                rbVFO_A.Enabled = true;
                rbVFO_B.Enabled = true;
            }

            // Formats four whole and six decimal digits, rounded to six places; the invariant
            // culture keeps the separator a '.', which stringToDecades skips.
            String valStr = mValue.ToString("0000.000000", System.Globalization.CultureInfo.InvariantCulture);

            stringToDecades(valStr);

            // Blanks leading zeros among the whole digits 10 to 7 until the first nonzero one; for
            // example 14.2 formats as 0014.200000, so decades 10 and 9 are blank and 8 and 7 show
            // 1 and 4.
            for (Int32 n = 10; n > 0; n--)
            {
                decade[n].textBox.Text = decade[n].value.ToString("0");

                if (suppress0s == true)
                {
                    if ((n > 6) && (decade[n].value == 0.0) && (numStart == false))
                    {
                        decade[n].textBox.Text = " ";
                    }
                    else
                    {
                        numStart = true;
                    }

                    // A value below 1 would blank all four whole digits, so decade 7 is forced to
                    // 0; for example 0.5 shows as 0.500000.
                    if (n == 7 && mValue < 1.0)
                    {
                        decade[n].textBox.Text = "0";
                    }
                }
            }
        }

        public void KeyDown_Event(Object sender, KeyEventArgs e)
        {
            Boolean handled = false;

            CentreFreqEventArgs args;

            if (editMode == true)
            {
                switch (e.KeyCode)
                {
                    // Left selects a more significant digit and Right a less significant one,
                    // clamped to 1 to 10; the old box is reset to black so the blink does not stay
                    // on it.
                    case Keys.Left:
                        decade[currentDecade].textBox.BackColor = Color.Black;
                        currentDecade++;
                        if (currentDecade > 10) currentDecade = 10;

                        handled = true;
                        UpdateDisplay();
                        break;

                    case Keys.Right:
                        decade[currentDecade].textBox.BackColor = Color.Black;
                        currentDecade--;
                        if (currentDecade < 1) currentDecade = 1;

                        handled = true;
                        UpdateDisplay();
                        break;

                    case Keys.Down:
                        // Moves by one unit of the selected digit; at decade 7, 145 becomes 144,
                        // with the result clamped at MinValue.
                        mValue = mValue - (decade[currentDecade].multiplier * 0.000001);

                        if (mValue < MinValue) mValue = MinValue;

                        handled = true;
                        UpdateDisplay();

                        args = new CentreFreqEventArgs(mValue);

                        if (FreqChangeEvent != null)
                            FreqChangeEvent(this, args);
                        break;

                    case Keys.Up:
                        mValue = mValue + (decade[currentDecade].multiplier * 0.000001);

                        if (mValue > MaxValue) mValue = MaxValue;

                        handled = true;
                        UpdateDisplay();

                        args = new CentreFreqEventArgs(mValue);

                        if (FreqChangeEvent != null)
                            FreqChangeEvent(this, args);
                        break;


                    // Both keys leave edit mode and keep the value edited so far.
                    case Keys.Enter:
                    case Keys.Escape:
                        decade[currentDecade].textBox.BackColor = Color.Black;

                        editMode = false;

                        handled = true;
                        UpdateDisplay();
                        break;

                    // Keypad digits and top-row digits both overwrite the selected digit.
                    case Keys.NumPad0:
                        processNumericInput(0);
                        handled = true;
                        break;

                    case Keys.NumPad1:
                        processNumericInput(1);
                        handled = true;
                        break;

                    case Keys.NumPad2:
                        processNumericInput(2);
                        handled = true;
                        break;

                    case Keys.NumPad3:
                        processNumericInput(3);
                        handled = true;
                        break;

                    case Keys.NumPad4:
                        processNumericInput(4);
                        handled = true;
                        break;

                    case Keys.NumPad5:
                        processNumericInput(5);
                        handled = true;
                        break;

                    case Keys.NumPad6:
                        processNumericInput(6);
                        handled = true;
                        break;

                    case Keys.NumPad7:
                        processNumericInput(7);
                        handled = true;
                        break;

                    case Keys.NumPad8:
                        processNumericInput(8);
                        handled = true;
                        break;

                    case Keys.NumPad9:
                        processNumericInput(9);
                        handled = true;
                        break;

                    case Keys.D0:
                        processNumericInput(0);
                        handled = true;
                        break;

                    case Keys.D1:
                        processNumericInput(1);
                        handled = true;
                        break;

                    case Keys.D2:
                        processNumericInput(2);
                        handled = true;
                        break;

                    case Keys.D3:
                        processNumericInput(3);
                        handled = true;
                        break;

                    case Keys.D4:
                        processNumericInput(4);
                        handled = true;
                        break;

                    case Keys.D5:
                        processNumericInput(5);
                        handled = true;
                        break;

                    case Keys.D6:
                        processNumericInput(6);
                        handled = true;
                        break;
                    case Keys.D7:
                        processNumericInput(7);
                        handled = true;
                        break;

                    case Keys.D8:
                        processNumericInput(8);
                        handled = true;
                        break;

                    case Keys.D9:
                        processNumericInput(9);
                        handled = true;
                        break;
                }
            }

            e.Handled = handled;
        }

        /// <summary>
        /// Replaces the selected digit by removing its old contribution and adding the new one. For
        /// example, at 145 with decade 8 (step 10) selected, old digit 4 gives 40 and typing 7
        /// gives 70, so mValue becomes 175. The selection then moves one digit right, so digits can
        /// be typed left to right.
        /// </summary>
        private void processNumericInput(int num)
        {
            var decadeShift = decade[currentDecade].value * decade[currentDecade].multiplier * 0.000001;                        
            var proposedShift = num * decade[currentDecade].multiplier * 0.000001;

            // This stored digit is replaced when UpdateDisplay reparses mValue, so a clamped
            // result shows the clamped digits; typing 9 at decade 10 yields 2000 with the default
            // MaxValue.
            decade[currentDecade].value = num;
            mValue = mValue - decadeShift;
            mValue = mValue + proposedShift;
                
            if (mValue > MaxValue) mValue = MaxValue;
            if (mValue < MinValue) mValue = MinValue;

            decade[currentDecade].textBox.BackColor = Color.Black;
            currentDecade--;
            if (currentDecade < 1) currentDecade = 1;

            UpdateDisplay();
            FreqChangeEvent?.Invoke(this, new CentreFreqEventArgs(mValue));
        }

        /// <summary>
        /// Lets the wheel work while focus sits in txtDummy rather than on a digit box.
        /// </summary>
        private void Dummy_MouseWheel(Object sender, MouseEventArgs e)
        {
            Decade_MouseWheel(sender, e);
        }

        /// <summary>
        /// Outside edit mode, each wheel event moves mValue by one step of the selected digit,
        /// whatever the size of Delta, and raises FreqChangeEvent.
        /// </summary>
        private void Decade_MouseWheel(Object sender, MouseEventArgs e)
        {
            CentreFreqEventArgs args;

            if (editMode == false)
            {
                if (e.Delta > 0)
                {
                    mValue = mValue + (decade[currentDecade].multiplier * 0.000001);

                    if (mValue > MaxValue) mValue = MaxValue;
                }

                if (e.Delta < 0)
                {
                    mValue = mValue - (decade[currentDecade].multiplier * 0.000001);

                    if (mValue < MinValue) mValue = MinValue;
                }

                UpdateDisplay();

                args = new CentreFreqEventArgs(mValue);

                if (FreqChangeEvent != null)
                    FreqChangeEvent(this, args);
            }
        }
        /// <summary>
        /// Any mouse button selects the clicked digit from its Tag, but only a left click toggles
        /// edit mode and highlights the digit on entry. Focus then returns to txtDummy so the key
        /// handler gets the following keys.
        /// </summary>
        private void Decade_MouseDown(Object sender, MouseEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            currentDecade = Convert.ToInt32(textBox.Tag);

            if (e.Button == MouseButtons.Left)
            {
                editMode = !editMode;

                if (editMode)
                {
                    textBox.BackColor = Color.FromArgb(180, 180, 180);
                }

                UpdateDisplay();
            }
            txtDummy.Focus();
        }

        void Decade_MouseHover(Object sender, EventArgs e)
        {
            txtDummy.Focus();
        }

        /// <summary>
        /// Restores black when the pointer leaves; in edit mode the timer brings back the blink on
        /// the selected digit.
        /// </summary>
        private void Decade_MouseLeave(Object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            textBox.BackColor = Color.FromArgb(0, 0, 0);
            UpdateDisplay();
            txtDummy.Focus();
        }

        private void Decade_MouseEnter(Object sender, EventArgs e)
        {
            // Outside edit mode, hovering selects the digit the wheel acts on; in edit mode the
            // selection changes only by click or arrow keys.
            if (editMode == false)
            {
                TextBox textBox = (TextBox)sender;

                textBox.BackColor = Color.FromArgb(180, 180, 180);

                txtDummy.Focus();

                currentDecade = Convert.ToInt32(textBox.Tag);
            }
        }
        private void tmrFlashTimer_Tick(Object sender, EventArgs e)
        {
            tickState = !tickState;

            // tickState flips on every tick, but the selected digit blinks only while editMode is
            // on.
            if (editMode == true)
            {
                if (tickState == true)
                {
                    decade[currentDecade].textBox.BackColor = Color.FromArgb(180, 180, 180);
                }
                else
                {
                    decade[currentDecade].textBox.BackColor = Color.FromArgb(0, 0, 0);
                }

                UpdateDisplay();
            }
        }

        public double Value
        {
            get => mValue;
            // Stores the value as given, without MinValue or MaxValue clamping, in the active
            // button's slot, and refreshes the display without raising FreqChangeEvent.
            set
            {
                mValue = value;

                if (current_VFO == CentreFreq_VFO_T.VFO_A)
                {
                    VFO_A_Freq = mValue;
                }
                else
                {
                    VFO_B_Freq = mValue;
                }

                UpdateDisplay();
            }
        }

        /// <summary>
        /// CheckedChanged also fires on the button losing its check, so each handler acts only when
        /// its own button becomes checked. Choosing A saves mValue as B's frequency, since B was
        /// active, then loads A and reports it.
        /// </summary>
        private void rbVFO_A_CheckedChanged(Object sender, EventArgs e)
        {
            if (rbVFO_A.Checked == true)
            {
                VFO_B_Freq = mValue;
                current_VFO = CentreFreq_VFO_T.VFO_A;
                mValue = VFO_A_Freq;

                UpdateDisplay();

                FreqChangeEvent?.Invoke(this, new CentreFreqEventArgs(mValue));
            }
        }

        private void rbVFO_B_CheckedChanged(Object sender, EventArgs e)
        {
            if (rbVFO_B.Checked == true)
            {
                VFO_A_Freq = mValue;
                current_VFO = CentreFreq_VFO_T.VFO_B;


                // The first selection of B starts from A's frequency instead of the initial 0.
                if (VFO_B_IsSet == false)
                {
                    VFO_B_Freq = VFO_A_Freq;
                    VFO_B_IsSet = true;
                }

                mValue = VFO_B_Freq;

                UpdateDisplay();

                FreqChangeEvent?.Invoke(this, new CentreFreqEventArgs(mValue));
            }
        }
    }
}

/*
 * Wraps an existing WinForms TextBox so that it holds a double: typed keys are filtered, Enter
 * parses and clamps the text, and the mouse wheel steps the value by ScrollDeltaValue. mValue and
 * mText are kept in step through updateTextBox (value to formatted text) and updateValue (text to
 * value). After Enter, a wheel step or leaving the box, subscribers get NumericTextBoxEvent with
 * the current text and value. An optional context menu of seven step sizes sets the wheel step.
 * MenuItems exists only while MenuEnabled is true, so CurrentMenuIndex may only be set after that.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;


namespace Spectrum
{
    /// <summary>
    /// Carries the formatted text and the numeric value as they stood when the event was raised.
    /// </summary>
    public class NumericTextBoxEventArgs : EventArgs
    {
        public string text { get; set; }
        public double value { get; set; }

        public NumericTextBoxEventArgs(string txt, double val)
        {
            text = txt;
            value = val;
        }
    }
    public class NumericTextBox
    {

        private TextBox txtBox;
        private bool mEnabled;
        private double mValue;
        private string mText;
        /// <summary>
        /// Both bounds start at zero, so until they are set, every clamp in Enter or wheel handling
        /// forces the value to 0.
        /// </summary>
        private double mMinVal, mMaxVal;
        private double mScrollDeltaValue;
        private int mDecimalPaces;
        private string formatString;
        /// <summary>
        /// Null until the menu is enabled, and nulled again when it is turned off.
        /// </summary>
        private MenuItem[] MenuItems;
        /// <summary>
        /// One ContextMenu instance per wrapper, emptied and refilled as the menu is switched off
        /// and on.
        /// </summary>
        public ContextMenu menu = new ContextMenu();
        private bool mMenuEnabled;
        /// <summary>
        /// Starts at 1, matching the default step of 1 and the item that is checked when the menu
        /// is built.
        /// </summary>
        private int mCurrentMenuIndex;
        private string mCurrentMenuText;

        public delegate void NumericTextBoxEventHandler(object sender, NumericTextBoxEventArgs e);
        public event NumericTextBoxEventHandler NumericTextBoxEvent;


        public NumericTextBox(TextBox textBox, double val)
        {
            mValue = val;
            this.txtBox = textBox;
            initTextControl();
        }
        public NumericTextBox(TextBox textBox)
        {
            mValue = 0;
            this.txtBox = textBox;
            initTextControl();
        }

        /// <summary>
        /// The decimal places and format string are set before any formatting, because
        /// updateTextBox depends on formatString. Text already in the box takes precedence over the
        /// constructor value; an empty box is filled from mValue instead.
        /// </summary>
        private void initTextControl()
        {
            txtBox.KeyPress += new KeyPressEventHandler(txtBox_KeyPress);
            txtBox.Leave += new EventHandler(txtBox_Leave);
            txtBox.MouseWheel += new MouseEventHandler(txtBoxMouseWheel);
            mDecimalPaces = 1;
            mEnabled = txtBox.Enabled;
            setFormatString();
            

            //default scroll delta value
            mScrollDeltaValue = 1;

            mCurrentMenuIndex = 1;

            if (txtBox.Text != "")
            {
                mText = txtBox.Text;
                updateValue();
            }
            else
            {
                updateTextBox();
            }
        }

        /// <summary>
        /// Turning the menu off clears the shared menu, so turning it on again builds the same
        /// seven items afresh.
        /// </summary>
        private void setMenu()
        {
            if(!mMenuEnabled)
            {
                if (txtBox.ContextMenu != null)
                {
                    MenuItems = null;
                    menu.MenuItems.Clear();
                    txtBox.ContextMenu = null;
                    // A new delegate with the same target and method compares equal to the
                    // attached one, so this removes the handler added when the menu was enabled.
                    menu.Popup -= new EventHandler(MenuPopup);
                }
            }
            else
            {
                MenuItems = new MenuItem[7];
                txtBox.ContextMenu = menu;
                menu.Popup += new EventHandler(MenuPopup);
                MakeContextMenu();
                MenuItems[1].Checked = true;
            }
        }

        public bool Enabled
        {
            get { return mEnabled; }
            set
            {
                mEnabled = value;
                txtBox.Enabled = mEnabled;
            }
        }

        public bool MenuEnabled
        {
            get { return mMenuEnabled; }
            set
            {
                mMenuEnabled = value;
                setMenu();
            }
        }

        /// <summary>
        /// Setting Value reformats the box but does not clamp the value or raise
        /// NumericTextBoxEvent.
        /// </summary>
        public double Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                updateTextBox();
            }
        }
        public double MinVal
        {
            get { return mMinVal; }
            set { mMinVal = value; }
        }
        public double MaxVal
        {
            get { return mMaxVal; }
            set { mMaxVal = value; }
        }
        public double ScrollDeltaValue
        {
            get { return mScrollDeltaValue; }
            set
            {
                mScrollDeltaValue = value;
            }
        }
        /// <summary>
        /// The current value is reformatted at once; for example, 2 places turns 14.5 into "14.50".
        /// </summary>
        public int DecimalPaces
        {
            get { return mDecimalPaces; }
            set
            {
                mDecimalPaces = value;
                setFormatString();
                updateTextBox();
            }
        }
        /// <summary>
        /// The setter only stores the string and neither updates the TextBox nor reparses mValue.
        /// </summary>
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }
        public string CurrentMenuText
        {
            get { return mCurrentMenuText; }
            set { mCurrentMenuText = value; }
        }
        /// <summary>
        /// Marks the item as checked but leaves the wheel step unchanged; MenuPopup clears the
        /// other marks the next time the menu opens.
        /// </summary>
        public int CurrentMenuIndex
        {
            get { return mCurrentMenuIndex; }
            set
            {
                mCurrentMenuIndex = value;
                MenuItems[mCurrentMenuIndex].Checked = true;
            }
        }

        /// <summary>
        /// The invariant culture always writes a dot as the separator, which matches the only
        /// separator the key filter accepts.
        /// </summary>
        private void updateTextBox()
        {
            mText = mValue.ToString(formatString, CultureInfo.InvariantCulture);
            txtBox.Text = mText;
        }
        /// <summary>
        /// If parsing fails, mValue keeps its previous value and only a message box is shown.
        /// </summary>
        private void updateValue()
        {
            try
            {
                mValue = Convert.ToDouble(mText, CultureInfo.InvariantCulture);
            }
            catch
            {
                MessageBox.Show("Error: Cannot convert text to value");
            }
        }

        void txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is Enter; an empty box is ignored and raises no event.
            if (e.KeyChar == 13)
            {
                e.Handled = false;
                if (txtBox.Text != "")
                {
                    mText = txtBox.Text;
                    updateValue();
                    // The maximum is applied first and then the minimum, so if MinVal exceeds
                    // MaxVal the result is MinVal.
                    if (mValue > mMaxVal)
                    {
                        mValue = mMaxVal;
                    }
                    if (mValue < mMinVal)
                    {
                        mValue = mMinVal;
                    }
                    updateTextBox();

                    NumericTextBoxEventArgs args = new NumericTextBoxEventArgs(mText, mValue);
                    NumericTextBoxEvent?.Invoke(this, args);
                }

                return;
            }

            // Only digits, a dot and backspace (character 8) get through, so a minus sign cannot
            // be typed.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == '.' || e.KeyChar == (char)8)
            {
                // The dot check looks at the whole current text, so a second dot is refused even
                // when the existing one is selected for replacement.
                if (e.KeyChar == '.' && txtBox.Text.Contains("."))
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            } 
        }

        /// <summary>
        /// Clears every radio mark and then checks only the item at mCurrentMenuIndex, so the menu
        /// always shows the stored choice.
        /// </summary>
        void MenuPopup(object sender, EventArgs e)
        {
            for (int i = 0; i < 7; i++)
            {
                MenuItems[i].Checked = false;
            }
            MenuItems[mCurrentMenuIndex].Checked = true;
        }
        /// <summary>
        /// Going by the labels, the steps are in MHz, so the 100kHz item maps to 0.1 in
        /// MenuClickHandler.
        /// </summary>
        void MakeContextMenu()
        {
            
            MenuItems[0] = new MenuItem("10MHz  per step");
            MenuItems[1] = new MenuItem("1MHz   per step");
            MenuItems[2] = new MenuItem("100kHz per step");
            MenuItems[3] = new MenuItem("10kHz  per step");
            MenuItems[4] = new MenuItem("1kHz   per step");
            MenuItems[5] = new MenuItem("100Hz  per step");
            MenuItems[6] = new MenuItem("10Hz   per step");
            
            for (int i = 0; i < 7; i++)
            {
                MenuItems[i].Click += new EventHandler(MenuClickHandler);
                menu.MenuItems.Add(MenuItems[i]);
                MenuItems[i].RadioCheck = true;
            }
            MenuItems[1].Checked = true;
            // Resets the step to match item 1, which is checked by default.
            mScrollDeltaValue = 1.0;
        }

        void MenuClickHandler(object sender, EventArgs e)
        {
            // Index is the item's position in the menu; it equals the array index because the
            // items are added in order to a menu that was emptied first.
            int idx = (sender as MenuItem).Index;
            mCurrentMenuIndex = idx;
            switch (idx)
            {
                case 0://10MHz per step
                    mScrollDeltaValue = 10.0;
                    break;
                
                case 1://1MHz per step
                    mScrollDeltaValue = 1;
                    break;

                case 2: //100kHz per step
                    mScrollDeltaValue = 0.1;
                    break;

                case 3://10kHz per step
                    mScrollDeltaValue = 0.01;
                    break;
                case 4://1000Hz per step
                    mScrollDeltaValue = 0.001;
                    break;
                case 5://100Hz per click
                    mScrollDeltaValue = 0.0001;
                    break;
                case 6://10Hz per click
                    mScrollDeltaValue = 0.00001;
                    break;
            }
            mCurrentMenuText = MenuItems[idx].Text;

            MenuItems[idx].Checked = true;
        }

        /// <summary>
        /// Only the sign of Delta counts, so each wheel event moves the value by exactly one step.
        /// For example, 5.0 with a step of 0.1 becomes 5.1, which is then clamped and reformatted.
        /// </summary>
        void txtBoxMouseWheel(object sender, MouseEventArgs e)
        {
            if(e.Delta > 0)
            {
                mValue += mScrollDeltaValue;
            }
            if(e.Delta < 0)
            {
                mValue -= mScrollDeltaValue;
            }
            if (mValue > mMaxVal)
            {
                mValue = mMaxVal;
            }
            if (mValue < mMinVal)
            {
                mValue = mMinVal;
            }
            updateTextBox();

            // The event is raised even when clamping left the value unchanged.
            NumericTextBoxEventArgs args = new NumericTextBoxEventArgs(mText, mValue);
            if(NumericTextBoxEvent != null)
            {
                NumericTextBoxEvent(this, args);
            }
            
        }
        void txtBox_Leave(object sender, EventArgs e)
        {
            // An empty box shows a message and takes the focus back, so the user cannot leave
            // without entering something.
            if(txtBox.Text == "")
            {
                MessageBox.Show("Input error: Numeric entry only");
                txtBox.Focus();
            }
            else
            {
               // The text is rebuilt from mValue, not parsed, so digits typed without pressing
               // Enter are replaced by the last accepted value.
               updateTextBox();
               NumericTextBoxEventArgs args = new NumericTextBoxEventArgs(mText, mValue);
               NumericTextBoxEvent?.Invoke(this, args); 
            }
        }

        /// <summary>
        /// Builds one zero per decimal place after "0."; for example, 3 places gives "0.000", and 0
        /// places gives "0" with no dot.
        /// </summary>
        private void setFormatString()
        {
            if (mDecimalPaces == 0)
            {
                formatString = "0";
                return;
            }
            formatString = "0.";
            for (int i = 0; i < mDecimalPaces; i++)
            {
                formatString = formatString + "0";
            }
        }
  }
}

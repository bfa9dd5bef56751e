/*
 * Edits a working copy of the user settings held by frmMain: display colours, tracking generator
 * DDS type and pins, screenshot name and number, spelling and the startup flag. The constructor
 * copies each value from the global settings into a public field, fills the controls, then
 * switches Apply and Cancel off. Every control handler writes its field back and enables Apply.
 * setDefaultColours and restoreDefaults pull values from the defaults settings instead. Besides
 * the dialog's own handlers, frmMain handlers are attached to Apply, Cancel, Close and form
 * closing, and the edited values stay in the public fields.
 */
using System;
using System.Runtime;
using System.Windows.Forms;
using System.Drawing;

namespace Spectrum
{
	public partial class frmOptionsDialogue : Form
	{
		ColorDialog colourDialogue;	
		Color returnedDialogueColour;				// used for colour identification
		/// <summary>
		/// Colours are packed ARGB integers as produced by Color.ToArgb and unpacked by
		/// Color.FromArgb, e.g. opaque pure red is 0xFFFF0000, stored as -65536.
		/// </summary>
		public int Trace_M_Colour;					// the following are values relating to user selectable colours
		public int Trace_1_Colour;
		public int Trace_2_Colour;
		public int Trace_3_Colour;
		public int Trace_4_Colour;
		public int Active_Marker_Colour;
		public int Marker_A_Colour;
		public int Marker_B_Colour;
		public int Marker_C_Colour;
		public int Marker_D_Colour;
		public int Marker_F_Colour;
		public int Peak_Marker_Colour;
		public int Graticule_Colour;
		public int Screen_Colour;

		/// <summary>
		/// Not loaded from the settings: cmbDDStype_SelectedIndexChanged fills it with the selected
		/// item's text when the constructor sets the combo index.
		/// </summary>
		public string DDSname;						// the name of the chip used to generate the tracking generator
        public int DDSresetPin;						// pin usage and name of chip
        public int DDSdataPin;
        public int DDSupdatePin;
        public int DDSclockPin;
        public int DDSsyncOutPin;
		public bool USAspelling;					// ticked if user wants USA spelling for responses
        public string screenShotName;				// file name of screenshot
        public int screenShotNumber;				// screenshot number appended to file name
		public bool useDefaultSettingsAtStartup;	// ticked if user wants to use ALL these settings at startup
		
		/// <summary>
		/// The shown code only reads global and defaults; edits go into this form's own fields.
		/// </summary>
		frmMain frmParent;							// need access to frmMain settings
		frmMain.GlobalUserSettings global;			// current global settings
		frmMain.GlobalUserSettings defaults;		// default global settings

		/// <summary>
		/// InitializeComponent must run first, as it creates the controls and attaches the designer
		/// handlers that the later steps rely on.
		/// </summary>
		public frmOptionsDialogue(frmMain frm, ref frmMain.GlobalUserSettings gs, ref frmMain.GlobalUserSettings def)
		{
			InitializeComponent();
			frmParent = frm;
			global = gs;
			defaults = def;	

			// display tracking generator version or warning that TG is absent
			if (frmParent.TrackGenConnected == true)
			{
				lblTrackingGenStatus.Text = gs.TrackgenVersion;
			}
			else
			{
				// The DDS combos are disabled but still filled below, so they keep showing the
				// stored type and pins.
				lblTrackingGenStatus.Text = "Tracking generator not connected";
				cmbClockPin.Enabled = false;
				cmbDataPin.Enabled = false;
				cmbDDStype.Enabled = false;
				cmbResetPin.Enabled = false;
				cmbSyncPin.Enabled = false;
				cmbUpdatePin.Enabled = false;
			}
			
			// These are added after the designer's btnApply_Click, and a multicast event calls
			// handlers in subscription order, so the dialog's own Apply step runs before
			// frm.OptionsApply.
			btnCancel.Click += new EventHandler(frm.OptionsCancel);
			btnApply.Click += new EventHandler(frm.OptionsApply);
			btnClose.Click += new EventHandler(frm.OptionsClose);
			this.FormClosing+=new System.Windows.Forms.FormClosingEventHandler(frm.OptionsFormClosing);
			txtScreenShotName.Focus();
			// GetColour and every swatch handler use this instance, not the designer's dlgColour.
			colourDialogue = new ColorDialog();		// for selecting display colours
			colourDialogue.AllowFullOpen = true;
			

			// load all the global into local variables
			Trace_M_Colour = global.Trace_M_Colour;
			Trace_1_Colour = global.Trace_1_Colour;
			Trace_2_Colour = global.Trace_2_Colour;
			Trace_3_Colour = global.Trace_3_Colour;
			Trace_4_Colour = global.Trace_4_Colour;
			Marker_A_Colour = global.Marker_A_Colour;
			Marker_B_Colour = global.Marker_B_Colour;
			Marker_C_Colour = global.Marker_C_Colour;
			Marker_D_Colour = global.Marker_D_Colour;
			Marker_F_Colour = global.Marker_F_Colour;
			Peak_Marker_Colour = global.Peak_Marker_Colour;
			Graticule_Colour = global.Graticule_Colour;
			Screen_Colour = global.Screen_Colour;

            // Setting the index raises cmbDDStype_SelectedIndexChanged, which sets DDSname and
            // enables Apply; indices 0, 1 and 2 are AD9850, AD9851 and Custom.
            cmbDDStype.SelectedIndex = global.DDStype;      // choice of AD9850/AD9851/custom
            DDSresetPin = global.DDSresetPin;               // read presets
            DDSdataPin = global.DDSdataPin;
            DDSupdatePin = global.DDSupdatePin;
            DDSclockPin = global.DDSclockPin;
            DDSsyncOutPin = global.DDSsyncOutPin;

            // The combos list "2" to "13", so index = pin - 2: pin 7 gives index 5 and text "7". A
            // stored pin of 1 gives -1, which clears the selection, and anything below 1 or above
            // 13 makes the assignment throw. Each assignment raises the pin handler, which parses
            // the same value back and enables Apply and Cancel.
            cmbResetPin.SelectedIndex = global.DDSresetPin - 2; // select combo boxes accordingly
            cmbDataPin.SelectedIndex = global.DDSdataPin - 2;
            cmbUpdatePin.SelectedIndex = global.DDSupdatePin - 2;
            cmbClockPin.SelectedIndex = global.DDSclockPin - 2;
            cmbSyncPin.SelectedIndex = global.DDSsyncOutPin - 2;

			USAspelling = global.USAspelling;
			if (USAspelling == true)
				chkUSAspelling.Checked = true;
			else
				chkUSAspelling.Checked = false;

			useDefaultSettingsAtStartup = global.UseDefaultSettingsAtStartup;

			screenShotNumber = global.ScreenshotNumber;
			screenShotName = global.ScreenShotFileName;

			// Setting the text boxes and the startup check box here raises their change handlers
			// too, each rewriting the same value and enabling Apply.
			populateControls();						// set up the display colours, screenshot name, number

			updateControlSpellings();
			// This must stay last: the loading steps above fire handlers that enable Apply and
			// Cancel, so both are switched off to show an unchanged form.
			btnApply.Enabled = false;
			btnCancel.Enabled = false;
		}

		// update all the controls with the correct spelling (USA or UK)
		void updateControlSpellings()
		{
			// Only the title, the colour caption and the default-colours button change. This runs
			// from the constructor, Apply and restoreDefaults, so ticking the spelling box alone
			// changes none of these captions.
			if (USAspelling==true)
			{
                this.Text = "RSP Spectrum Analyzer - Options";
				lblDiplayColoursCaption.Text = "Colors";
				btnSetDefaultColours.Text = "Default colors";
			}
			else
			{
                this.Text = "RSP Spectrum Analyser - Options";
				lblDiplayColoursCaption.Text = "Colours";
				btnSetDefaultColours.Text = "Default colours";
			}
		}

		// restore global variables to the default configuration (most are defined in frmMain)
		void restoreDefaults()
		{
			// Resets colours, pins, screenshot name and number, spelling and the startup flag from
			// the defaults; the DDS type combo is left as it is. Each control assignment below
			// raises its change handler.
			setDefaultColours();

            DDSresetPin = defaults.DDSresetPin;
            DDSdataPin = defaults.DDSdataPin;
            DDSupdatePin = defaults.DDSupdatePin;
            DDSclockPin = defaults.DDSclockPin;
            DDSsyncOutPin = defaults.DDSsyncOutPin;
            // Same pin-to-index mapping as the constructor, e.g. a default pin of 2 selects index
            // 0.
            cmbResetPin.SelectedIndex = DDSresetPin - 2;
            cmbDataPin.SelectedIndex = DDSdataPin - 2;
            cmbUpdatePin.SelectedIndex = DDSupdatePin - 2;
            cmbClockPin.SelectedIndex = DDSclockPin - 2;
            cmbSyncPin.SelectedIndex = DDSsyncOutPin - 2;

            screenShotName = defaults.ScreenShotFileName;
            screenShotNumber = defaults.ScreenshotNumber;
            USAspelling = defaults.USAspelling;
            chkUSAspelling.Checked = USAspelling;
			useDefaultSettingsAtStartup = defaults.UseDefaultSettingsAtStartup;

			// Runs after the fields are reset so the boxes and startup check box show the default
			// values, and the captions are then redone for the restored spelling.
			populateControls();
			updateControlSpellings();
		}

		/// <summary>
		/// Copies fields into the colour swatches, screenshot boxes and startup check box; the pin
		/// combos and spelling box are set by the callers themselves.
		/// </summary>
		void populateControls()
		{
			// set display colours
			pnl_Trace_M_Colour.BackColor = Color.FromArgb(Trace_M_Colour);
			pnl_Trace_1_Colour.BackColor = Color.FromArgb(Trace_1_Colour);
			pnl_Trace_2_Colour.BackColor = Color.FromArgb(Trace_2_Colour);
			pnl_Trace_3_Colour.BackColor = Color.FromArgb(Trace_3_Colour);
			pnl_Trace_4_Colour.BackColor = Color.FromArgb(Trace_4_Colour);
			pnl_Marker_A_Colour.BackColor = Color.FromArgb(Marker_A_Colour);
			pnl_Marker_B_Colour.BackColor = Color.FromArgb(Marker_B_Colour);
			pnl_Marker_C_Colour.BackColor = Color.FromArgb(Marker_C_Colour);
			pnl_Marker_D_Colour.BackColor = Color.FromArgb(Marker_D_Colour);
			pnl_Marker_F_Colour.BackColor = Color.FromArgb(Marker_F_Colour);
			pnl_Peak_Marker_Colour.BackColor = Color.FromArgb(Peak_Marker_Colour);
			pnl_Graticule_Colour.BackColor = Color.FromArgb(Graticule_Colour);
			pnl_Screen_Colour.BackColor = Color.FromArgb(Screen_Colour);

			// sets text boxes for screen-shots
			txtScreenShotName.Text = screenShotName;
			// e.g. 42 becomes "42", which fits the five-digit mask; the TextChanged handler then
			// parses it back into the same field.
			mtxtScreenShotNumber.Text = screenShotNumber.ToString();

			if (useDefaultSettingsAtStartup == true)
				chkUseDefaultSettingsAtStartup.Checked = true;
			else
				chkUseDefaultSettingsAtStartup.Checked = false;
		}

		// handler for Apply button. Update the spelling as a precaution. Disable the Apply button until something changes
		void btnApply_Click(object sender, EventArgs e)
		{
			// Runs before frm.OptionsApply because the designer subscribed it first.
			updateControlSpellings();


			// Apply stays off until a handler reports another change, and Cancel becomes available
			// once something has been applied.
			btnApply.Enabled = false;
			btnCancel.Enabled = true;
		}
		
		// act on the selection of user colours
		DialogResult GetColour()
		{
			// Any result other than Cancel counts as a pick: the chosen colour is kept and Apply
			// enabled. Callers test the same result and read colourDialogue.Color themselves, so a
			// cancelled dialog leaves both the field and the swatch unchanged.
			DialogResult result;
			result = colourDialogue.ShowDialog();
			if (result != DialogResult.Cancel)
			{
				returnedDialogueColour = colourDialogue.Color;
				btnApply.Enabled = true;
			}

			return result;
		}

		// go back to the factory defaults
		void btnSetDefaultColours_Click(object sender, EventArgs e)
		{
			setDefaultColours();
			btnApply.Enabled = true;
		}

		/// <summary>
		/// Copies all thirteen colour fields from the defaults and repaints the swatches. It does
		/// not enable Apply; btnSetDefaultColours_Click and btnRestoreDefaults_Click do that after
		/// calling it.
		/// </summary>
		void setDefaultColours()
		{
			Trace_M_Colour = defaults.Trace_M_Colour;
			Trace_1_Colour = defaults.Trace_1_Colour;
			Trace_2_Colour = defaults.Trace_2_Colour;
			Trace_3_Colour = defaults.Trace_3_Colour;
			Trace_4_Colour = defaults.Trace_4_Colour;
			Marker_A_Colour = defaults.Marker_A_Colour;
			Marker_B_Colour = defaults.Marker_B_Colour;
			Marker_C_Colour = defaults.Marker_C_Colour;
			Marker_D_Colour = defaults.Marker_D_Colour;
			Marker_F_Colour = defaults.Marker_F_Colour;
			Peak_Marker_Colour = defaults.Peak_Marker_Colour;
			Graticule_Colour = defaults.Graticule_Colour;
			Screen_Colour = defaults.Screen_Colour;

			pnl_Trace_M_Colour.BackColor = Color.FromArgb(Trace_M_Colour);
			pnl_Trace_1_Colour.BackColor = Color.FromArgb(Trace_1_Colour);
			pnl_Trace_2_Colour.BackColor = Color.FromArgb(Trace_2_Colour);
			pnl_Trace_3_Colour.BackColor = Color.FromArgb(Trace_3_Colour);
			pnl_Trace_4_Colour.BackColor = Color.FromArgb(Trace_4_Colour);
			pnl_Marker_A_Colour.BackColor = Color.FromArgb(Marker_A_Colour);
			pnl_Marker_B_Colour.BackColor = Color.FromArgb(Marker_B_Colour);
			pnl_Marker_C_Colour.BackColor = Color.FromArgb(Marker_C_Colour);
			pnl_Marker_D_Colour.BackColor = Color.FromArgb(Marker_D_Colour);
			pnl_Marker_F_Colour.BackColor = Color.FromArgb(Marker_F_Colour);
			pnl_Peak_Marker_Colour.BackColor = Color.FromArgb(Peak_Marker_Colour);
			pnl_Graticule_Colour.BackColor = Color.FromArgb(Graticule_Colour);
			pnl_Screen_Colour.BackColor = Color.FromArgb(Screen_Colour);
		}

        // tracking generator set up
        void cmbClockPin_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The text is one of the fixed items "2" to "13", so the conversion cannot fail, e.g.
            // "9" gives 9. Besides Apply, only the pin handlers and Apply itself enable Cancel.
            DDSclockPin = Convert.ToUInt16(cmbClockPin.Text);
            btnCancel.Enabled = true;
            btnApply.Enabled = true;
        }

        void cmbDataPin_SelectedIndexChanged(object sender, EventArgs e)
        {
            DDSdataPin = Convert.ToUInt16(cmbDataPin.Text);
            btnCancel.Enabled = true;
            btnApply.Enabled = true;
        }

        void cmbUpdatePin_SelectedIndexChanged(object sender, EventArgs e)
        {
            DDSupdatePin = Convert.ToUInt16(cmbUpdatePin.Text);
            btnCancel.Enabled = true;
            btnApply.Enabled = true;
        }

        void cmbResetPin_SelectedIndexChanged(object sender, EventArgs e)
        {
            DDSresetPin = Convert.ToUInt16(cmbResetPin.Text);
            btnCancel.Enabled = true;
            btnApply.Enabled = true;
        }

        void cmbSyncPin_SelectedIndexChanged(object sender, EventArgs e)
        {
            DDSsyncOutPin = Convert.ToUInt16(cmbSyncPin.Text);
            btnCancel.Enabled = true;
            btnApply.Enabled = true;
        }

        void txtScreenShotName_TextChanged(object sender, EventArgs e)
		{
            // Fires on every keystroke, so the field always matches the box; an emptied box stores
            // an empty name.
            screenShotName = txtScreenShotName.Text;
			btnApply.Enabled = true;
		}

		void mtxtScreenShotNumber_TextChanged(object sender, EventArgs e)
		{
			btnApply.Enabled = true;

			try
			{
				// The "00000" mask allows up to 99999, which ToInt32 takes. An emptied box gives "",
				// which throws a format error and lands in the catch.
				screenShotNumber = Convert.ToInt32(mtxtScreenShotNumber.Text);
			}
			catch
			{
				// screenShotNumber keeps its last parsed value, and Apply stays disabled until an
				// edit parses again. The message box title follows the current spelling choice.
				if (USAspelling == true)
					MessageBox.Show("Numeric input only", "RSP Spectrum Analyzer");
				else
					MessageBox.Show("Numeric input only", "RSP Spectrum Analyser");
				btnApply.Enabled = false;
			}
		}

		void chkUSAspelling_CheckedChanged(object sender, EventArgs e)
		{
			// Only the flag changes here; the captions follow it at the next Apply or restore.
			if (chkUSAspelling.Checked == true)
				USAspelling = true;
			else
				USAspelling = false;

			btnApply.Enabled = true;
		}

		void btnRestoreDefaults_Click(object sender, EventArgs e)
		{
			restoreDefaults();
			btnApply.Enabled = true;
		}

		void chkUseDefaultSettingsAtStartup_CheckedChanged(object sender, EventArgs e)
		{
			if (chkUseDefaultSettingsAtStartup.Checked == true)
				useDefaultSettingsAtStartup = true;
			else
				useDefaultSettingsAtStartup = false;

			btnApply.Enabled = true;
		}

        private void cmbDDStype_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the visible item text, e.g. "AD9851", not the index.
            DDSname = cmbDDStype.Text;
            btnApply.Enabled = true;
        }

		// set the user colours - these are passed to the graphics routines via global variables
		void pnl_Trace_M_Colour_Click(object sender, EventArgs e)
		{
			// Same pattern for every swatch: if the dialog was not cancelled, the colour is stored
			// packed with ToArgb and the swatch repainted with it.
			if (GetColour() != DialogResult.Cancel)
			{
				Trace_M_Colour = colourDialogue.Color.ToArgb();
				pnl_Trace_M_Colour.BackColor = colourDialogue.Color;
			}
		}

		void pnl_Trace_1_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Trace_1_Colour = colourDialogue.Color.ToArgb();
				pnl_Trace_1_Colour.BackColor = colourDialogue.Color;
			}
		}

		void pnl_Trace_2_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Trace_2_Colour = colourDialogue.Color.ToArgb();
				pnl_Trace_2_Colour.BackColor = colourDialogue.Color;
			}
		}

		void pnl_Trace_3_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Trace_3_Colour = colourDialogue.Color.ToArgb();
				pnl_Trace_3_Colour.BackColor = colourDialogue.Color;
			}
		}

		void pnl_Trace_4_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Trace_4_Colour = colourDialogue.Color.ToArgb();
				pnl_Trace_4_Colour.BackColor = colourDialogue.Color;
			}
		}

		
		
		void pnl_Marker_A_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Marker_A_Colour = colourDialogue.Color.ToArgb();
				pnl_Marker_A_Colour.BackColor = colourDialogue.Color;
			}			
		}
		
		void pnl_Marker_B_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Marker_B_Colour = colourDialogue.Color.ToArgb();
				pnl_Marker_B_Colour.BackColor = colourDialogue.Color;
			}			
		}
		
		void pnl_Marker_C_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Marker_C_Colour = colourDialogue.Color.ToArgb();
				pnl_Marker_C_Colour.BackColor = colourDialogue.Color;
			}			
		}
		
		void pnl_Marker_D_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Marker_D_Colour = colourDialogue.Color.ToArgb();
				pnl_Marker_D_Colour.BackColor = colourDialogue.Color;
			}			
		}
		
		void pnl_Marker_F_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Marker_F_Colour = colourDialogue.Color.ToArgb();
				pnl_Marker_F_Colour.BackColor = colourDialogue.Color;
			}
		}

		void pnl_Peak_Marker_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Peak_Marker_Colour = colourDialogue.Color.ToArgb();
				pnl_Peak_Marker_Colour.BackColor = colourDialogue.Color;
			}			
		}
		
		void pnl_Graticule_Colour_Click(object sender, EventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Graticule_Colour = colourDialogue.Color.ToArgb();
				pnl_Graticule_Colour.BackColor = colourDialogue.Color;
			}			
		}

		/// <summary>
		/// The other swatches are child panels with their own Click handlers, so only clicks on
		/// this panel's own background, around them, reach here and set the screen colour.
		/// </summary>
		void pnl_Screen_Colour_MouseClick(object sender, MouseEventArgs e)
		{
			if (GetColour() != DialogResult.Cancel)
			{
				Screen_Colour = colourDialogue.Color.ToArgb();
				pnl_Screen_Colour.BackColor = colourDialogue.Color;
			}
		}
	}
}

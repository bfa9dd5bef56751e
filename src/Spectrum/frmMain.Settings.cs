/*
 * Holds every user setting in one plain class and fills it from a settings file written as
 * Key=Value lines. loadSettings first settles the path, through a file dialog or under the
 * SpecSettings folder, and then reads the whole file. It walks the lines in order and copies each
 * recognised value into the matching field of gs. A field whose key is absent from the file keeps
 * whatever value gs already held, so callers start from a filled-in object.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Spectrum
{
	public partial class frmMain : Form
	{
		//########################################################
		// The user's settings, as makeDefaultUserSettings, copySettings, saveSettings and loadSettings use them
		public class GlobalUserSettings
		{
			public string UserFileName;
			public string ScreenShotFileName;
			public int ScreenshotNumber;
			public bool USAspelling;
			public bool UseDefaultSettingsAtStartup;
			public string TrackgenVersion;
			//Colours
			public int Trace_M_Colour;
			public int Trace_1_Colour;
			public int Trace_2_Colour;
			public int Trace_3_Colour;
			public int Trace_4_Colour;
			public int Marker_A_Colour;
			public int Marker_B_Colour;
			public int Marker_C_Colour;
			public int Marker_D_Colour;
			public int Marker_F_Colour;
			public int Peak_Marker_Colour;
			public int Graticule_Colour;
			public int Screen_Colour;
			//Tracking generator
			public int DDStype;
			public int DDSresetPin;
			public int DDSdataPin;
			public int DDSupdatePin;
			public int DDSclockPin;
			public int DDSsyncOutPin;
			public double DDSppmCorrection;
			//Receiver and levels
			public double sdr_PPM_Correction;
			public double dBmInputTrim;
			public bool dBmInputTrimEnable;
			public double dBmInputOffset;
			public bool dBmInputOffsetEnable;
			public double displayOffsetDbm;
			public int displayOffsetDbmIdx;
			public bool displayOffsetEnable;
			public double refrenceLeveldBm;
			public int refrenceLevelIdx;
			public double rangeDbm;
			public int rangeDbmIdx;
			//Sweep
			public bool use_Low_IF;
			public bool use_IF_2048;
			public bool use_IF_450;
			public bool use_IF_Zero;
			public double samplingRateMHz;
			public double spanFreqMHz;
			public double centreFreqMHz;
			public double startFreqMHz;
			public double stopFreqMHz;
			public int spanIdx;
			//CSV
			public string CSV_FileName;
			public int CSV_FileNumber;
			public bool CSV_ScreenOutputMode;
			public bool CSV_IncludeFrequency;
			public bool CSV_IncludeIndex;
			/// <summary>
			/// Read together with CSV_DelimString, which the file stores under the key
			/// CSV_DelimOther.
			/// </summary>
			public int CSV_DelimType;
			public string CSV_DelimString;
			public double CSV_ResolutionBandwidth;
		}

		public partial class AnalyserSettingsControl
		{
			/// <summary>
			/// Joined to the Personal folder by plain concatenation, so it must carry its own path
			/// separators at both ends.
			/// </summary>
			public string RootSettingsFolder;

			// Reads back the Key=Value lines that saveSettings writes. An empty name opens a dialog, a given
			// name is relative to SpecSettings. Returns true when no file could be read.
			public bool loadSettings(ref GlobalUserSettings gs, ref SweepSettings sweepSettings, string fname)
			{
				// No separator is added here; "SpecSettings" is appended straight to this string
				// further down.
				string tFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + RootSettingsFolder;

				if (fname == "")
				{
					OpenFileDialog fileDlg = new OpenFileDialog();
					fileDlg.Filter = "ini files (*.ini) | *.ini";
					fileDlg.Title = "Load spectrum analyser settings";
					fileDlg.InitialDirectory = tFolder + "SpecSettings";
					// Cancelling the dialog returns true before anything in gs has changed.
					if (fileDlg.ShowDialog() != DialogResult.OK)
						return true;
					fname = fileDlg.FileName;
				}
				else
					fname = tFolder + "SpecSettings\\" + fname;

				string[] lines;
				// Any failure to read the file returns true with gs untouched; only the read
				// itself is guarded.
				try
				{
					lines = File.ReadAllLines(fname);
				}
				catch (Exception)
				{
					return true;
				}

				foreach (string line in lines)
				{
					// Only the first '=' splits the line, so a value may contain '=' itself:
					// "CSV_DelimOther==" gives the value "=". Lines with no '=' are skipped.
					int eq = line.IndexOf('=');
					if (eq < 0)
						continue;
					// A value that Convert cannot parse throws out of this method. Fields set from
					// earlier lines keep their new values.
					string v = line.Substring(eq + 1);
					// The key must match exactly and in case, with no trimming, so "SpanIdx = 3"
					// is skipped; unknown keys are ignored as well.
					switch (line.Substring(0, eq))
					{
						case "UserFileName": gs.UserFileName = v; break;
						case "ScreenShotFileName": gs.ScreenShotFileName = v; break;
						// The key is "ScreenShotNumber", spelled unlike the field.
						case "ScreenShotNumber": gs.ScreenshotNumber = Convert.ToInt32(v); break;
						case "USAspelling": gs.USAspelling = Convert.ToBoolean(v); break;
						case "UseDefaultSettingsAtStartup": gs.UseDefaultSettingsAtStartup = Convert.ToBoolean(v); break;
						case "Trace_M_Colour": gs.Trace_M_Colour = Convert.ToInt32(v); break;
						case "Trace_1_Colour": gs.Trace_1_Colour = Convert.ToInt32(v); break;
						case "Trace_2_Colour": gs.Trace_2_Colour = Convert.ToInt32(v); break;
						case "Trace_3_Colour": gs.Trace_3_Colour = Convert.ToInt32(v); break;
						case "Trace_4_Colour": gs.Trace_4_Colour = Convert.ToInt32(v); break;
						case "Marker_A_Colour": gs.Marker_A_Colour = Convert.ToInt32(v); break;
						case "Marker_B_Colour": gs.Marker_B_Colour = Convert.ToInt32(v); break;
						case "Marker_C_Colour": gs.Marker_C_Colour = Convert.ToInt32(v); break;
						case "Marker_D_Colour": gs.Marker_D_Colour = Convert.ToInt32(v); break;
						case "Marker_F_Colour": gs.Marker_F_Colour = Convert.ToInt32(v); break;
						case "Peak_Marker_Colour": gs.Peak_Marker_Colour = Convert.ToInt32(v); break;
						case "Graticule_Colour": gs.Graticule_Colour = Convert.ToInt32(v); break;
						case "Screen_Colour": gs.Screen_Colour = Convert.ToInt32(v); break;
						case "DDStype": gs.DDStype = Convert.ToInt32(v); break;
						case "DDSresetPin": gs.DDSresetPin = Convert.ToInt32(v); break;
						case "DDSdataPin": gs.DDSdataPin = Convert.ToInt32(v); break;
						case "DDSupdatePin": gs.DDSupdatePin = Convert.ToInt32(v); break;
						case "DDSclockPin": gs.DDSclockPin = Convert.ToInt32(v); break;
						case "DDSsyncOutPin": gs.DDSsyncOutPin = Convert.ToInt32(v); break;
						case "CentreFreq": gs.centreFreqMHz = Convert.ToDouble(v); break;
						case "StartFreq": gs.startFreqMHz = Convert.ToDouble(v); break;
						case "StopFreq": gs.stopFreqMHz = Convert.ToDouble(v); break;
						case "SpanFreq": gs.spanFreqMHz = Convert.ToDouble(v); break;
						case "SpanIdx": gs.spanIdx = Convert.ToInt32(v); break;
						case "UseLowIF": gs.use_Low_IF = Convert.ToBoolean(v); break;
						case "UseIF2048": gs.use_IF_2048 = Convert.ToBoolean(v); break;
						case "UseIF450": gs.use_IF_450 = Convert.ToBoolean(v); break;
						case "UseIFzero": gs.use_IF_Zero = Convert.ToBoolean(v); break;
						case "SamplingRate": gs.samplingRateMHz = Convert.ToDouble(v); break;
						case "SDR_PPM_Correction": gs.sdr_PPM_Correction = Convert.ToDouble(v); break;
						case "InputTrim_dBm": gs.dBmInputTrim = Convert.ToDouble(v); break;
						case "InputTrim_dBm_Enabled": gs.dBmInputTrimEnable = Convert.ToBoolean(v); break;
						case "InputOffset_dBm": gs.dBmInputOffset = Convert.ToDouble(v); break;
						case "InputOffset_dBm_Enabled": gs.dBmInputOffsetEnable = Convert.ToBoolean(v); break;
						case "ReferenceLevel_dBm": gs.refrenceLeveldBm = Convert.ToDouble(v); break;
						case "ReferenceLevel_Idx": gs.refrenceLevelIdx = Convert.ToInt32(v); break;
						case "Range_dBm": gs.rangeDbm = Convert.ToDouble(v); break;
						case "Range_Idx": gs.rangeDbmIdx = Convert.ToInt32(v); break;
						case "DisplayOffset_dBm": gs.displayOffsetDbm = Convert.ToDouble(v); break;
						case "DisplayOffset_Idx": gs.displayOffsetDbmIdx = Convert.ToInt32(v); break;
						case "DisplayOffset_Enable": gs.displayOffsetEnable = Convert.ToBoolean(v); break;
						case "CSV_FileName": gs.CSV_FileName = v; break;
						case "CSV_FileNumber": gs.CSV_FileNumber = Convert.ToInt32(v); break;
						case "CSV_UseScreenData": gs.CSV_ScreenOutputMode = Convert.ToBoolean(v); break;
						case "CSV_IncludeIndex": gs.CSV_IncludeIndex = Convert.ToBoolean(v); break;
						case "CSV_IncludeFrequency": gs.CSV_IncludeFrequency = Convert.ToBoolean(v); break;
						case "CSV_DelimType": gs.CSV_DelimType = Convert.ToInt32(v); break;
						// The delimiter string is taken as it stands, so spaces after '=' become
						// part of it.
						case "CSV_DelimOther": gs.CSV_DelimString = v; break;
					}
				}
				// Returns false once the file is read, even when it matched no key, as with an
				// empty file.
				return false;
			}
		}
	}
}

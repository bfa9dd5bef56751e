using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spectrum
{
    // The trace numbers: 0 is the maths trace M, 1 to 4 the others
    public enum TraceInfo { THETRACE_M = 0, THETRACE_1 = 1, THETRACE_2 = 2, THETRACE_3 = 3, THETRACE_4 = 4, NumTraces = 5 };

    public enum MarkerStyleT { Circle, TriangleDown, FilledTriangleDown };

    /// <summary>
    /// One trace of the display. The raw, average and peak buffers hold whole sweeps (up to the
    /// display panel's 8388608 points); DisplayBuff holds one value per display pixel.
    /// </summary>
    public class TraceClass
    {
        public struct PeakInfo
        {
            public double Frequency;    // MHz
            public double Level;        // dBm
        }

        public double[] DisplayBuff = new double[65536];
        public double[] localRawBuff = new double[8388608];
        public double[] AverageBuff = new double[8388608];
        public double[] PeakBuff = new double[8388608];
        public PeakInfo[] Peaks = new PeakInfo[500];

        public int peaksCurrentPeak;
        public int peakNumPeaksFound;
        public int CurrentPeakIdx;
        public int DisplayBuffItems;
        public int RawBuffItems;
        public int CurrentMouseRealX;
        public int CurrentMouseRealY;

        public double currentAvgCount = 1;     // The first average pass takes the raw data as it is
        public double MinX;
        public double MaxX;
        public double MinY;
        public double MaxY;
        public double NumGraticuleCols;
        public double NumGraticuleRows;
        public double CurrentMouseVirtX;
        public double CurrentMouseVirtY;

        public bool IsSetToPeak;
        public bool Enabled;
        public bool IsSelectedTrace;
        public bool Visible;
        public bool Hold;
        public bool DisplayRawTrace;
        public bool DisplayAverageTrace;
        public bool DisplayPeakTrace;
        public bool IsDifferentialMode;
        public bool AddDifferentialOffset;
        public bool IsDifferentialReference;

        public Color TraceColour;

        public TraceClass(Color colour)
        {
            TraceColour = colour;
        }
    }

    public class MarkerClass
    {
        public bool AllocatedToTrace;
        public bool MagnitudeTrack;
        public bool Visible;
        public int CurrentPeakNumber;
        public int AllocatedTraceNumber = -1;  // -1 when not allocated to a trace
        public double Frequency;                // MHz
        public double Level;                    // dBm
        public double XReal;                    // Pixel coordinates
        public double YReal;
        public double Xvirtual;
        public double Yvirtual;
        public Color MarkerColour = Color.White;
        public MarkerStyleT Markerstyle;
        public string tag = "";
    }

    /// <summary>
    /// The controls of one trace on the display panel
    /// </summary>
    public class TraceControlsClass
    {
        public Label lblSelectedTrace;
        public CheckBox chkHide;
        public CheckBox chkHold;
        public CheckBox chkDifferentialMode;
        public CheckBox chkDifferentialModeOffset;
        public RadioButton rbRaw;
        public RadioButton rbPeak;
        public RadioButton rbAverage;
    }
}

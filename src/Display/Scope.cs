using System;
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
    /// <summary>
    /// Draws the spectrum display into an off-screen bitmap (plotBitmap): graticule, traces,
    /// markers and the sweep parameters. X runs from MinX to MaxX MHz across the bitmap width, one
    /// pixel per plotted point; Y from MaxY dBm at the top to MinY dBm at the bottom. Drawing is
    /// done under resizeLock, which the display panel holds for each update; ShowBitmap hands a
    /// copy of the finished bitmap to the picture box on the UI thread.
    /// </summary>
    public class Scope
    {
        public object resizeLock = new object();
        public PictureBox PicBox;
        public Bitmap plotBitmap;

        public Color ScreenColour = Color.Black;
        public Color GraticuleColour = Color.DimGray;
        public Color TextColour = Color.Yellow;

        public bool mouseCursorOnScreen;
        public bool LbuttonDown;
        public bool LbuttonUp;
        public bool OnSreenCursorDataDisplay;

        public double MaxX;
        public double MinX;
        public double MaxY;
        public double MinY;
        public double SweepWidth;
        public double CentreFrequency;
        public double mHzPerDivision;
        public double NumGraticuleCols = 10;
        public double NumGraticuleRows = 10;

        // The bitmap size, kept apart so that other threads never query the bitmap while it is drawn on
        private int plotWidth;
        private int plotHeight;
        private Font textFont = new Font("Arial", 8.25F);

        // The latest finished frame waiting for the UI thread, and whether a hand-over is queued
        private Bitmap pendingFrame;
        private bool framePosted;
        private object frameLock = new object();

        public Scope(PictureBox picBox)
        {
            PicBox = picBox;
            Resize(picBox.Width, picBox.Height);
            // Frames finished before the window exists are shown when it appears
            PicBox.HandleCreated += new EventHandler(PicBox_HandleCreated);
        }

        private void PicBox_HandleCreated(object sender, EventArgs e)
        {
            PresentFrame();
        }

        public void Resize(int width, int height)
        {
            lock (resizeLock)
            {
                if (plotBitmap != null)
                    plotBitmap.Dispose();
                plotWidth = Math.Max(width, 1);
                plotHeight = Math.Max(height, 1);
                plotBitmap = new Bitmap(plotWidth, plotHeight);
                ClearDisplay();
            }
        }

        public void ClearDisplay()
        {
            using (Graphics g = Graphics.FromImage(plotBitmap))
            {
                g.Clear(ScreenColour);
            }
        }

        public void DrawGraticule()
        {
            using (Graphics g = Graphics.FromImage(plotBitmap))
            using (Pen pen = new Pen(GraticuleColour))
            {
                for (double c = 0; c <= NumGraticuleCols; c++)
                {
                    int x = (int)(c * (plotWidth - 1) / NumGraticuleCols);
                    g.DrawLine(pen, x, 0, x, plotHeight - 1);
                }
                // The rows need not be whole (e.g. a 45 dB range at 10 dB per division); lines are drawn down from the top
                for (double r = 0; NumGraticuleRows > 0 && r <= NumGraticuleRows; r++)
                {
                    int y = (int)(r * (plotHeight - 1) / NumGraticuleRows);
                    g.DrawLine(pen, 0, y, plotWidth - 1, y);
                }
            }
        }

        /// <summary>
        /// Draws trace.DisplayBuff[0..DisplayBuffItems) in the trace colour, scaled between the
        /// trace's MinY and MaxY and spread across the bitmap width (a trace resampled for another
        /// width, e.g. just before a resize, is stretched to fit).
        /// </summary>
        public void DrawTraceToBitmap(Spectrum.TraceClass trace, bool resized)
        {
            int items = trace.DisplayBuffItems;
            if (items < 2)
                return;

            PointF[] points = new PointF[items];
            double xScale = (double)plotWidth / items;
            for (int i = 0; i < items; i++)
            {
                points[i] = new PointF((float)(i * xScale), LevelToPixel(trace.DisplayBuff[i], trace.MinY, trace.MaxY));
            }
            using (Graphics g = Graphics.FromImage(plotBitmap))
            using (Pen pen = new Pen(trace.TraceColour))
            {
                g.DrawLines(pen, points);
            }
        }

        /// <summary>
        /// Draws a marker at its frequency and level. With showTag the marker's tag and readings are
        /// written beside it.
        /// </summary>
        public void DrawMarker(Spectrum.MarkerClass marker, Spectrum.MarkerStyleT style, bool showTag)
        {
            float x = (float)XVirtToReal(marker.Frequency);
            // An off-scale marker sits on the edge, its triangle still on the screen
            float y = Math.Max(9, Math.Min(plotHeight - 1, LevelToPixel(marker.Level, MinY, MaxY)));
            marker.XReal = x;
            marker.YReal = y;

            using (Graphics g = Graphics.FromImage(plotBitmap))
            using (Pen pen = new Pen(marker.MarkerColour))
            using (SolidBrush brush = new SolidBrush(marker.MarkerColour))
            {
                PointF[] triangle = { new PointF(x, y), new PointF(x - 5, y - 9), new PointF(x + 5, y - 9) };
                switch (style)
                {
                    case Spectrum.MarkerStyleT.Circle:
                        g.DrawEllipse(pen, x - 4, y - 4, 8, 8);
                        break;
                    case Spectrum.MarkerStyleT.TriangleDown:
                        g.DrawPolygon(pen, triangle);
                        break;
                    case Spectrum.MarkerStyleT.FilledTriangleDown:
                        g.FillPolygon(brush, triangle);
                        break;
                }

                if (showTag)
                {
                    string text = marker.tag + " " + marker.Frequency.ToString("0.000000") + " MHz " + marker.Level.ToString("0.0") + " dBm";
                    SizeF size = g.MeasureString(text, textFont);
                    // Keep the text on the screen: left of the marker near the right edge, below it near the top
                    float tx = Math.Max(0, Math.Min(x + 6, plotWidth - size.Width));
                    float ty = (y - 9 - size.Height < 0) ? y + 4 : y - 9 - size.Height;
                    g.DrawString(text, textFont, brush, tx, ty);
                }
            }
        }

        /// <summary>
        /// Writes the reference level and dB per division at the top, and the centre frequency,
        /// span and MHz per division at the bottom.
        /// </summary>
        public void DrawOnscreenSweepParams(double refLevel_dBm)
        {
            string top = "Ref " + refLevel_dBm.ToString("0.0") + " dBm   " + ((MaxY - MinY) / NumGraticuleRows).ToString("0.##") + " dB/div";
            string bottom = "Centre " + CentreFrequency.ToString("0.000000") + " MHz   Span " + SweepWidth.ToString("0.######") + " MHz   "
                + mHzPerDivision.ToString("0.######") + " MHz/div";
            using (Graphics g = Graphics.FromImage(plotBitmap))
            using (SolidBrush brush = new SolidBrush(TextColour))
            {
                g.DrawString(top, textFont, brush, 4, 2);
                g.DrawString(bottom, textFont, brush, 4, plotHeight - 16);
            }
        }

        /// <summary>
        /// Hands a copy of the finished bitmap to the picture box. The panel's draw thread and the
        /// UI thread both call this; the copy is shown on the UI thread by BeginInvoke, which never
        /// waits. Frames finished before the previous one was shown replace it.
        /// </summary>
        public void ShowBitmap()
        {
            Bitmap frame;
            lock (resizeLock)
            {
                frame = (Bitmap)plotBitmap.Clone();
            }
            lock (frameLock)
            {
                if (pendingFrame != null)
                    pendingFrame.Dispose();
                pendingFrame = frame;
                if (framePosted || !PicBox.IsHandleCreated)
                    return;
                framePosted = true;
            }
            try
            {
                PicBox.BeginInvoke(new MethodInvoker(PresentFrame));
            }
            catch (InvalidOperationException)
            {
                // The window has closed meanwhile
            }
        }

        private void PresentFrame()
        {
            Bitmap frame;
            lock (frameLock)
            {
                frame = pendingFrame;
                pendingFrame = null;
                framePosted = false;
            }
            if (frame == null)
                return;
            Image old = PicBox.Image;
            PicBox.Image = frame;
            if (old != null)
                old.Dispose();
        }

        // Pixel column to MHz, one plotted point per pixel
        public double XRealToVirt(int px)
        {
            return MinX + px * (MaxX - MinX) / plotWidth;
        }

        // MHz to the nearest pixel column, so that a frequency read from a column maps back to it
        public double XVirtToReal(double freqMHz)
        {
            return Math.Round((freqMHz - MinX) * plotWidth / (MaxX - MinX));
        }

        // Pixel row to dBm
        public double YRealToVirt(int py)
        {
            return MaxY - py * (MaxY - MinY) / (plotHeight - 1);
        }

        // dBm to pixel row, held just inside the bitmap so off-scale levels sit on the edge
        private float LevelToPixel(double level, double minY, double maxY)
        {
            double y = (maxY - level) * (plotHeight - 1) / (maxY - minY);
            return (float)Math.Max(-1, Math.Min(plotHeight, y));
        }
    }
}

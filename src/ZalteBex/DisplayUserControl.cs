using System;
using System.Drawing;
using System.Windows.Forms;
using Display;

namespace ZalteBex
{
    /// <summary>
    /// The spectrum display: a picture box showing the bitmap that ScopeDisp draws. Mouse moves,
    /// button presses and entering or leaving the plot are passed on through the static events,
    /// with the cursor position in pixels and in MHz/dBm.
    /// </summary>
    public partial class DisplayUserControl : UserControl
    {
        public class CursorEventArgs : EventArgs
        {
            public int CurX { get; set; }                   // Pixel coordinates on the plot
            public int CurY { get; set; }
            public double CurXvirtual { get; set; }         // MHz
            public double CurYvirtual { get; set; }         // dBm

            public CursorEventArgs(int curX, int curY, double curXvirtual, double curYvirtual)
            {
                CurX = curX;
                CurY = curY;
                CurXvirtual = curXvirtual;
                CurYvirtual = curYvirtual;
            }
        }

        public delegate void CursorEventHandler(object sender, CursorEventArgs e);
        public delegate void MouseButtonDownEventHandler(object sender, MouseEventArgs e);
        public delegate void MouseButtonUpEventHandler(object sender, MouseEventArgs e);
        public delegate void MouseEnterScreenEventHandler(object sender, EventArgs e);
        public delegate void MouseLeaveScreenEventHandler(object sender, EventArgs e);

        public static event CursorEventHandler CursorRaiseEvent;
        public static event MouseButtonDownEventHandler MouseButtonDownEvent;
        public static event MouseButtonUpEventHandler MouseButtonUpEvent;
        public static event MouseEnterScreenEventHandler MouseEnterScreenEvent;
        public static event MouseLeaveScreenEventHandler MouseLeaveScreenEvent;

        public Scope ScopeDisp;                 // Draws the display
        public bool MouseIsOnScreen;

        // The display area, as last set by ResizeEventHandler
        public int bottom { get; set; }
        public int height { get; set; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int width { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }
        public double MinX { get; set; }
        public double MinY { get; set; }

        public DisplayUserControl()
        {
            InitializeComponent();
            ScopeDisp = new Scope(pbDisplay);
        }

        /// <summary>
        /// The plot and its bitmap take the size of the area the main form gives the display.
        /// </summary>
        public void ResizeEventHandler(object sender, Spectrum.frmMain.ResizeEventArgs args)
        {
            lock (ScopeDisp.resizeLock)
            {
                width = args.Width;
                height = args.Height;
                right = left + width;
                bottom = top + height;
                this.Size = new Size(args.Width, args.Height);
                pbDisplay.Size = new Size(args.Width, args.Height);
                ScopeDisp.Resize(pbDisplay.Width, pbDisplay.Height);
            }
        }

        private void pbDisplay_MouseMove(object sender, MouseEventArgs e)
        {
            // While a button is held the mouse is reported beyond the plot too; keep it on the plot
            int x = Math.Max(0, Math.Min(e.X, pbDisplay.Width - 1));
            int y = Math.Max(0, Math.Min(e.Y, pbDisplay.Height - 1));
            CursorRaiseEvent?.Invoke(this, new CursorEventArgs(x, y, ScopeDisp.XRealToVirt(x), ScopeDisp.YRealToVirt(y)));
        }

        private void pbDisplay_MouseDown(object sender, MouseEventArgs e)
        {
            MouseButtonDownEvent?.Invoke(this, e);
        }

        private void pbDisplay_MouseUp(object sender, MouseEventArgs e)
        {
            MouseButtonUpEvent?.Invoke(this, e);
        }

        private void pbDisplay_MouseEnter(object sender, EventArgs e)
        {
            MouseIsOnScreen = true;
            MouseEnterScreenEvent?.Invoke(this, e);
        }

        private void pbDisplay_MouseLeave(object sender, EventArgs e)
        {
            MouseIsOnScreen = false;
            MouseLeaveScreenEvent?.Invoke(this, e);
        }
    }
}

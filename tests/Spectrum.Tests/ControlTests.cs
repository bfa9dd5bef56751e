using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Spectrum;
using Xunit;
using static Spectrum.Tests.TestHost;
using ZalteBex;

namespace Spectrum.Tests
{
    // The centre-frequency control and the numeric box, driven through the events a user's keys and wheel raise.
    public class ControlTests
    {
        [Fact]
        public void CentreFreqControl_TypedDigitsAndWheelChangeValueWithinLimits()
        {
            var ctl = new CentreFreqUserControl();
            var seen = new List<double>();
            ctl.FreqChangeEvent += (s, e) => seen.Add(e.value);
            ctl.Value = 10.0;
            TextBox tens = Get<TextBox>(ctl, "txtD8");
            TextBox thousands = Get<TextBox>(ctl, "txtD10");

            // A left click on the tens digit enters edit mode; typing 4 replaces the 1 of 10.
            Raise(tens, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            ctl.KeyDown_Event(null, new KeyEventArgs(Keys.D4));
            Assert.Equal(40.0, ctl.Value, 6);

            // Typing 9 in the thousands digit goes past MaxValue and is clamped.
            Raise(thousands, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            ctl.KeyDown_Event(null, new KeyEventArgs(Keys.D9));
            Assert.Equal(2000.0, ctl.Value, 6);

            // Enter leaves edit mode; then the wheel steps the hovered digit, clamped at MinValue.
            ctl.KeyDown_Event(null, new KeyEventArgs(Keys.Enter));
            ctl.Value = 15.0;
            Raise(tens, "OnMouseEnter", System.EventArgs.Empty);
            Raise(tens, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.Equal(5.0, ctl.Value, 6);
            Raise(tens, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.Equal(0.0, ctl.Value, 6);

            Assert.Equal(new[] { 40.0, 2000.0, 5.0, 0.0 }, seen);

            // Under a locale with a decimal comma the digits show as before
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                ctl.Value = 12.5;
                Assert.Equal("5", Get<TextBox>(ctl, "txtD6").Text);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void NumericBox_EnterRaisesClampedValue_AndRejectsLetters()
        {
            // a box that already shows a number takes it as its value
            Assert.Equal(12.5, new NumericTextBox(new TextBox { Text = "12.5" }).Value);
            var tb = new TextBox();
            var box = new NumericTextBox(tb, 40.0);
            box.DecimalPaces = 6;
            box.MinVal = 0.001;
            box.MaxVal = 90.0;
            box.ScrollDeltaValue = 1.0;
            var seen = new List<double>();
            box.NumericTextBoxEvent += (s, e) => seen.Add(e.value);

            // typed under a comma locale: the box still reads and shows the dot its keys take
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            tb.Text = "50.5";
            Raise(tb, "OnKeyPress", new KeyPressEventArgs((char)13));
            tb.Text = "120";
            Raise(tb, "OnKeyPress", new KeyPressEventArgs((char)13));
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            Assert.Equal("90.000000", tb.Text);
            Raise(tb, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.Equal(new[] { 50.5, 90.0, 89.0 }, seen);

            var letter = new KeyPressEventArgs('a');
            Raise(tb, "OnKeyPress", letter);
            Assert.True(letter.Handled);
            tb.Text = "1.5";
            var secondPoint = new KeyPressEventArgs('.');
            Raise(tb, "OnKeyPress", secondPoint);
            Assert.True(secondPoint.Handled);

            // the step menu turned off and on again: its last item is still the 10 Hz step
            box.MenuEnabled = true;
            box.MenuEnabled = false;
            box.MenuEnabled = true;
            box.menu.MenuItems[box.menu.MenuItems.Count - 1].PerformClick();
            Assert.Equal(0.00001, box.ScrollDeltaValue);
        }
    }
}

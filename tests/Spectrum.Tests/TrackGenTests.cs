/*
 * Tests for the tracking generator's serial link, driven through the shared frmMain's controls.
 * Each test starts the Python board program on its own serial device path. The board records what
 * it holds and what it has received in a JSON state file, and Board.Value reads single numbers
 * from it. A test connects (port chosen, status green, RF on), acts through clicks and key presses
 * raised by reflection, and polls the state file. Disconnect then runs in finally, so the next
 * test in the collection finds the port closed, RF off and the status red. The separate port names
 * keep each test's state file apart.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Spectrum.Tests.TestHost;

namespace Spectrum.Tests
{
    // The tracking generator's serial link, through frmMain's controls, against the board stand-in
    // (stubs/trackgen/trackgen.py). Under Mono the test process opens the stand-in's port only with
    // its preload: LD_PRELOAD=$(python3 stubs/trackgen/trackgen.py --shim).
    [Collection("MainForm")]
    public class TrackGenTests
    {
        /// <summary>
        /// The form is shared by the whole collection, so whatever a test changes persists unless
        /// Disconnect undoes it.
        /// </summary>
        readonly frmMain form;

        public TrackGenTests(MainFormFixture fx)
        {
            form = fx.frm;
        }

        // The board stand-in on its own port; what it holds and has received is in its state file.
        sealed class Board : IDisposable
        {
            public readonly string Port;
            readonly string stateFile;
            readonly Process process;

            public Board(string port)
            {
                Port = port;
                // For example, "/dev/ttyUSB91" gives "trackgen-test-ttyUSB91.json" in the temp
                // directory.
                stateFile = Path.Combine(Path.GetTempPath(), "trackgen-test-" + Path.GetFileName(port) + ".json");
                // Removes a file left by an earlier run, so the wait below sees only this
                // process's file. File.Delete does not throw when the file is absent.
                File.Delete(stateFile);
                // The script path is quoted so that a path with spaces reaches python3 as one
                // argument.
                process = Process.Start(new ProcessStartInfo("python3", "\"" + Script() + "\" --port " + port + " --state " + stateFile)
                    { UseShellExecute = false });
                // The state file appearing is the only readiness signal; TestHost.WaitFor allows 5
                // s with messages pumped.
                Assert.True(WaitFor(() => File.Exists(stateFile)));
            }

            // The stand-in in the tree these tests were built from.
            static string Script([CallerFilePath] string testFile = "")
            {
                // CallerFilePath fills in this source file's path at compile time, and the script
                // is found two directories above it.
                return Path.Combine(Path.GetDirectoryName(testFile), "../../stubs/trackgen/trackgen.py");
            }

            public string State { get { return File.ReadAllText(stateFile); } }

            public double Value(string name)
            {
                // Matches "name": followed by a number and parses it with the invariant culture,
                // so "\"rf\": 1" gives 1. If the name is missing, the empty group makes
                // double.Parse throw.
                return double.Parse(Regex.Match(State, "\"" + name + "\": ([-0-9.e]+)").Groups[1].Value, CultureInfo.InvariantCulture);
            }

            public void Dispose()
            {
                // The heartbeat test disposes the board early, so the using block's second Dispose
                // returns here.
                if (process.HasExited) return;
                // Kill terminates the process, and the wait that follows makes sure it is gone
                // before the next board starts.
                Process.Start("kill", process.Id.ToString()).WaitForExit();
                process.WaitForExit();
            }
        }

        void Call(string method, params object[] args)
        {
            typeof(frmMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        Color Status { get { return Get<Panel>(form, "pnlArduinoStatus").BackColor; } }

        // Chooses the board's port as a user does, waits for the green status and turns RF on. The
        // form lists the ports once, at its start, before this board was there: its port is added.
        void Connect(Board board)
        {
            // Without this step the item could not be selected, because the list was filled before
            // the board existed.
            ComboBox ports = Get<ComboBox>(form, "cmbCommsPorts");
            if (!ports.Items.Contains(board.Port))
                ports.Items.Add(board.Port);
            ports.SelectedItem = board.Port;
            // Selecting the item opens the port; green status needs the board's replies, so the
            // check waits instead of asserting at once.
            Assert.True(WaitFor(() => Status == Color.Green));
            CheckBox rf = Get<CheckBox>(form, "chkEnableTrackingGenerator");
            Assert.True(rf.Enabled);
            Click(rf);
            // RF counts as on only once the board's state file records it.
            Assert.True(WaitFor(() => board.Value("rf") == 1));
        }

        // Back to the state the form starts in: the port closed, and RF off as the constructor sets it.
        void Disconnect()
        {
            // The close method and the click handler are called directly; the handler gets null
            // arguments and acts on the checkbox's new unchecked state.
            Call("closeCommsPort");
            Get<CheckBox>(form, "chkEnableTrackingGenerator").Checked = false;
            Call("chkEnableTrackingGenerator_Click", null, null);
            Assert.True(WaitFor(() => Status == Color.Red));
        }

        [Fact]
        public void ChoosingTheBoardsPort_TurnsStatusGreen_UntilItsHeartbeatsStop()
        {
            using (Board board = new Board("/dev/ttyUSB91"))
            {
                try
                {
                    Connect(board);
                    Assert.Equal("RF On", Get<CheckBox>(form, "chkEnableTrackingGenerator").Text);

                    // Killing the board stops its heartbeats, and the form must then turn red and
                    // disable the RF checkbox.
                    board.Dispose();
                    Assert.True(WaitFor(() => Status == Color.Red));
                    Assert.False(Get<CheckBox>(form, "chkEnableTrackingGenerator").Enabled);
                }
                finally { Disconnect(); }
            }
        }

        [Fact]
        public void PinsAppliedInTheOptionsDialog_ComeBackFromGetPins()
        {
            using (Board board = new Board("/dev/ttyUSB92"))
            {
                try
                {
                    Connect(board);
                    // The dialog is modal: a timer picks the pins in it, then applies and closes it.
                    System.Windows.Forms.Timer inDialog = new System.Windows.Forms.Timer { Interval = 100 };
                    // Stops first so it fires only once. It runs inside the modal dialog's message
                    // loop, because Click on btnOptions does not return until the dialog closes.
                    inDialog.Tick += (s, e) =>
                    {
                        inDialog.Stop();
                        frmOptionsDialogue dialog = form.optionsDialogue;
                        Get<ComboBox>(dialog, "cmbClockPin").SelectedItem = "5";
                        Get<ComboBox>(dialog, "cmbDataPin").SelectedItem = "6";
                        Get<ComboBox>(dialog, "cmbResetPin").SelectedItem = "7";
                        Get<ComboBox>(dialog, "cmbUpdatePin").SelectedItem = "12";
                        Get<ComboBox>(dialog, "cmbSyncPin").SelectedItem = "13";
                        Click(Get<Button>(dialog, "btnApply"));
                        Click(Get<Button>(dialog, "btnClose"));
                    };
                    // Started before the click, since the click blocks until the dialog is closed.
                    inDialog.Start();
                    Click(form.btnOptions);

                    Click(Get<Button>(form, "btnDDSgetPins"));
                    // The reply proves the applied pins reached the board and were read back from
                    // it.
                    Assert.True(WaitFor(() => Get<TextBox>(form, "txtArduinoReply").Text == "clk=5 data=6 rst=7 upd=12 sync=13"));
                }
                finally { Disconnect(); }
            }
        }

        [Fact]
        public void SpotFrequency_AndTrackStartStop_ReachTheBoard()
        {
            using (Board board = new Board("/dev/ttyUSB93"))
            {
                try
                {
                    Connect(board);
                    Click(Get<RadioButton>(form, "rbTrackGenSpot"));
                    TextBox spot = Get<TextBox>(form, "txtTrackgenSpotFreq");
                    spot.Text = "12.5";
                    // Raises Enter (character 13) as a key press, which is what sends the spot
                    // frequency.
                    typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(spot, new object[] { new KeyPressEventArgs((char)13) });
                    Assert.True(WaitFor(() => board.Value("output") == 12.5));
                    Assert.Equal(2, board.Value("mode"));

                    // Track mode sends the sweep's own range, in MHz like the spot frequency.
                    Click(Get<RadioButton>(form, "rbTrackGenTrack"));
                    Button startStop = Get<Button>(form, "btnStopStartSweep");
                    Assert.True(startStop.Enabled);
                    Click(startStop);
                    // A sweep value of 1 shows that the start command arrived; the board's start
                    // and stop must then equal the form's sweep range to 6 places.
                    Assert.True(WaitFor(() => board.Value("sweep") == 1));
                    Assert.Equal(4, board.Value("mode"));
                    Assert.Equal(form.sweepSettings.startFreqMHz, board.Value("startfreq"), 6);
                    Assert.Equal(form.sweepSettings.stopFreqMHz, board.Value("stopfreq"), 6);
                    Assert.Equal("Stop", startStop.Text);
                    Click(startStop);
                    // The second click on the same button stops the sweep.
                    Assert.True(WaitFor(() => board.Value("sweep") == 0));
                }
                finally { Disconnect(); }
            }
        }

        [Fact]
        public void WithNoPortOpen_ControlsStayDisabled_AndNothingIsSent()
        {
            using (Board board = new Board("/dev/ttyUSB94"))
            {
                // Changing the trim with no port chosen must neither connect nor send anything to
                // the board.
                Get<NumericUpDown>(form, "nmDDS_PPMtrim").Value += 500;
                // False is expected here: the status must stay not green for the whole 1.5 s.
                Assert.False(WaitFor(() => Status == Color.Green, 1500));
                foreach (string name in new[] { "chkEnableTrackingGenerator", "rbTrackGenSpot", "rbTrackGenTrack", "btnStopStartSweep", "btnDDSgetPins", "nmDDS_PPMtrim", "txtTrackgenSpotFreq" })
                    Assert.False(Get<Control>(form, name).Enabled, name);
                // An empty received list in the state file shows the board got no bytes at all.
                Assert.Contains("\"received\": []", board.State);
            }
        }
    }
}

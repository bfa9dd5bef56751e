/*
 * Checks that a custom CSV delimiter chosen in the options dialog is used in the snapshot file. A
 * timer fills in and confirms the options dialog and answers message boxes, so the modal dialogs
 * the button clicks open return without a user. The sweep runs for a second first so the snapshot
 * has data, and the finally block stops the timer and the sweep even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Spectrum.Tests.TestHost;

namespace Spectrum.Tests
{
    // frmMain's dialogs, opened through its buttons; the modal ones are answered by a timer that
    // runs inside their message loops.
    [Collection("MainForm")]
    public class DialogTests
    {
        readonly frmMain form;

        public DialogTests(MainFormFixture fx)
        {
            form = fx.frm;
        }

        [Fact]
        public void DelimiterChosenInCsvOptions_SeparatesTheSnapshotFile()
        {
            // FileDataDump's own path (MONO_IOMAP=all maps its backslashes)
            string file = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\RSP Spectrum Analyser\\DataDump\\DialogTest_1.csv";
            // Deleting first means the read below can only see a file written by this run.
            File.Delete(file);
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 100 };
            user.Tick += (s, e) =>
            {
                // The array copy keeps the loop from enumerating OpenForms while a closing dialog
                // changes it.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (open is frmCSVoptions)
                    {
                        Get<TextBox>(open, "txtFileName").Text = "DialogTest";
                        Get<NumericUpDown>(open, "nmFileNumber").Value = 1;
                        Get<RadioButton>(open, "rbCustom").Checked = true;
                        Get<TextBox>(open, "txtCustomDelim").Text = "|";
                        Click(Get<Button>(open, "btnOK"));
                    }
                    else if (open.GetType().Name == "MessageBoxForm")
                    {
                        // Setting DialogResult ends that form's modal loop, so the click that
                        // showed it can return.
                        open.DialogResult = DialogResult.OK;
                    }
                }
            };
            user.Start();
            try
            {
                Click(Get<Button>(form, "btnStart"));
                // a second of sweeping, with the form's messages pumped
                Stopwatch watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 1000)
                {
                    // Pumping messages keeps the form and the timer running while this thread
                    // waits.
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Click(Get<Button>(form, "btnCSVoptions"));
                Assert.Equal(5, form.currentUserSettings.CSV_DelimType);
                Click(Get<Button>(form, "btnDataSnapshot"));

                string[] lines = File.ReadAllLines(file);
                Assert.StartsWith("Start MHz|Stop MHz|Span MHz|", lines[2]);
                Assert.Equal("Freq MHz|Level dBm", lines[5]);
                // The first data row has a frequency with six decimals and a level with three,
                // joined by the chosen delimiter.
                Assert.Matches(@"^\d+\.\d{6}\|-?\d+\.\d{3}$", lines[6]);
            }
            finally
            {
                user.Stop();
                Click(Get<Button>(form, "btnStop"));
            }
        }
    }
}

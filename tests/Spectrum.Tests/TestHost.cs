using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// One receiver stand-in and the program's static state are shared by the whole test process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Spectrum.Tests
{
    // What frmMain's start-up needs inside the test process: the receiver API's registry key
    // (getRegistryInfo), in a Mono registry store of the test output's own. Call before creating frmMain.
    public static class TestHost
    {
        static readonly object initLock = new object();

        // A private field of a form or control, as the program's own code sees it
        public static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        // Raises a control's event as the user's input does (OnClick, OnMouseDown, OnKeyPress...)
        public static void Raise(Control c, string method, object args)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new[] { args });
        }

        public static void Click(Control c)
        {
            Raise(c, "OnClick", EventArgs.Empty);
        }

        // Waits with the form's messages pumped, so its timers run.
        public static bool WaitFor(Func<bool> done, int ms = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }
        static bool initialised;

        public static void Init()
        {
            lock (initLock)
            {
                if (initialised) return;
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\SDRplay\\Service\\API"))
                {
                    key.SetValue("Install_Dir", dir);
                    key.SetValue("VERSION", "3.07");
                }
                initialised = true;
            }
        }
    }

    // One frmMain, as Program creates it, shared by every test that needs the program: the program
    // keeps static state and the stand-in has one receiver. Closing it releases the receiver.
    public class MainFormFixture : IDisposable
    {
        public frmMain frm;

        public MainFormFixture()
        {
            TestHost.Init();
            frm = new frmMain();
            frm.Show();
        }

        public void Dispose()
        {
            frm.Close();
        }
    }

    [CollectionDefinition("MainForm")]
    public class MainFormCollection : ICollectionFixture<MainFormFixture> { }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The drivers' WinForms timers and the one X display don't mix with tests running side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// A tester stand-in (stubs/Tester) playing a script on a pty, started as example/run.sh starts
    /// it: socat joins the pty to the stand-in, the driver gets Port as its port name.
    /// </summary>
    internal sealed class TesterLine : IDisposable
    {
        public static readonly string Root = Path.GetDirectoryName(Path.GetDirectoryName(SourceFile()));
        private readonly string dir = Path.Combine(Path.GetTempPath(), "testerline-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat;

        public TesterLine(string script)
        {
            Directory.CreateDirectory(dir);
            string tester = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tester.exe");
            socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,link={0},raw,echo=0 \"EXEC:mono {1} {2} {3}\"", Port, tester, Script(script), Path.Combine(dir, "received"))) { UseShellExecute = false, RedirectStandardError = true });
            socat.ErrorDataReceived += (s, e) => { };
            socat.BeginErrorReadLine();
            for (int i = 0; i < 200 && !File.Exists(Port); i++)
                Thread.Sleep(50);
        }

        public string Port { get { return Path.Combine(dir, "tty"); } }

        /// <summary>What the driver sent to the stand-in.</summary>
        public string Received
        {
            get
            {
                string path = Path.Combine(dir, "received");
                return File.Exists(path) ? File.ReadAllText(path, Encoding.GetEncoding(28591)) : "";
            }
        }

        /// <summary>A script of stubs/testers.</summary>
        public static string Script(string name)
        {
            return Path.Combine(Root, "stubs", "testers", name);
        }

        /// <summary>A file of tests/data.</summary>
        public static string Data(string name)
        {
            return Path.Combine(Root, "tests", "data", name);
        }

        /// <summary>Pumps WinForms messages on this thread (the driver's timers tick here) until done.</summary>
        public static bool Pump(Func<bool> done, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return done();
        }

        public void Dispose()
        {
            try
            {
                if (!socat.HasExited)
                    socat.Kill();
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static string SourceFile([CallerFilePath] string path = "")
        {
            return path;
        }
    }
}

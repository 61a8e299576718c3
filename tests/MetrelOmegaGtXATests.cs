using System;
using System.IO;
using System.Linq;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// Metrel OmegaGT XA and DeltaGT, both through the outside SDK's replacement (stubs/Ion.Sdk):
    /// workspace files (tests/data/omegagtxa-*.padfx) and workspaces downloaded over a pty from the
    /// tester stand-in (stubs/testers/metrel-omegagtxa.txt).
    /// </summary>
    public class MetrelOmegaGtXATests
    {
        private const string Ohm = "\u03a9";

        /// <summary>"question=value unit lower..upper group" of each value of a measurement.</summary>
        private static string[] Values(Measurement m)
        {
            return m.Values.Select(v => v.Question + "=" + v.Value + " " + v.Unit + " " + v.LowerLimitValue + ".." + v.UpperLimitValue + " " + v.Group).ToArray();
        }

        private static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "omegagtxa-" + Guid.NewGuid().ToString("N"));
        }

        [Theory]
        [InlineData(typeof(MetrelOmegaGTXA), "MI 3360")]
        [InlineData(typeof(MetrelDeltaGT), "MI 3309 BT")]
        public void DownloadFileReadsTestedObjects(Type model, string deviceType)
        {
            var driver = (MetrelOmegaGTXA)Activator.CreateInstance(model);
            driver.DownloadFile(TesterLine.Data("omegagtxa-workshop.padfx"));
            Assert.Equal(new object[] { 2, deviceType }, new object[] { driver.MeasurementCount, driver.DeviceInfo.DeviceType });
            Measurement drill = driver.Measurements[0], kettle = driver.Measurements[1];
            var o = (MeasurementObject02)drill.Object;
            Assert.Equal(new object[] { 1, "A-0101", "Drill 18V", "Workshop", "12.03.2024", "Bench 2" }, new object[] { drill.Result, o.ObjectID, o.ObjectDescription, o.L0, drill.Date, drill.Note });
            Assert.Equal(new[] { "R=0.08 " + Ohm + " ..0.3 Earth bond", "Visual - Cable=Passed  .. Visual", "Visual - Plug=Failed  .. Visual" }, Values(drill));
            // A failed top-level test fails the object; a ">" limit is the lower one, in the limit's unit.
            Assert.Equal(new object[] { 2, "A-0102" }, new object[] { kettle.Result, ((MeasurementObject02)kettle.Object).ObjectID });
            // The second result keeps its own unit and no limits.
            Assert.Equal(new[] { "Riso=0.25 M" + Ohm + " 1.. Insulation", "Utest=500 V .. Insulation" }, Values(kettle));
        }

        [Theory]
        [InlineData(typeof(MetrelOmegaGTXA))]
        [InlineData(typeof(MetrelDeltaGT))]
        public void DownloadToPathWritesEachWorkspace(Type model)
        {
            var driver = (MetrelOmegaGTXA)Activator.CreateInstance(model);
            string dir = NewFolder();
            using (var line = new TesterLine("metrel-omegagtxa.txt"))
            {
                driver.DownloadToPath(dir, line.Port);
                Assert.True(driver.IsBusy);
                Assert.True(TesterLine.Pump(() => !driver.IsBusy));
                Assert.Equal("PING\nLIST\nGET Workshop\nGET Office\n", line.Received);
            }
            Assert.Equal(new[] { "Office.padfx", "Workshop.padfx" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f));
            driver.DownloadFile(Path.Combine(dir, "Office.padfx"));
            Measurement monitor = driver.Measurements[0];
            Assert.Equal(new object[] { 1, 2, "O-0001" }, new object[] { driver.MeasurementCount, monitor.Result, ((MeasurementObject02)monitor.Object).ObjectID });
            Assert.Equal(new[] { "I=0.92 mA ..0.75 Leakage" }, Values(monitor));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DownloadToPathFromSilentTesterEndsWithoutFiles()
        {
            var driver = new MetrelOmegaGTXA();
            string dir = NewFolder();
            using (var line = new TesterLine("silent.txt"))
            {
                driver.DownloadToPath(dir, line.Port);
                // Three PINGs, each waiting the 10 s read timeout, then the driver is no longer busy.
                Assert.True(TesterLine.Pump(() => !driver.IsBusy, 45));
                Assert.Equal("PING\nPING\nPING\n", line.Received);
            }
            // A port that cannot be opened ends the job too, with the failure kept for the caller.
            driver.DownloadToPath(dir, Path.Combine(dir, "no-such-port"));
            Assert.True(TesterLine.Pump(() => !driver.IsBusy, 10));
            Assert.IsType<IOException>(driver.LastException);
            Assert.Empty(Directory.GetFiles(dir));
            Directory.Delete(dir, true);
        }
    }
}

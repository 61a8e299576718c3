using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// Metrel OmegaPAT Plus and Multiservicer XA: the jobs over a pty to the tester stand-in
    /// (stubs/testers/metrel-omegapat*.txt, metrel-msxa*.txt), and the test-code tree.
    /// </summary>
    public class MetrelOmegaMsxaTests
    {
        private static MetrelBetaGT Driver(string name)
        {
            return name == "omega" ? (MetrelBetaGT)new MetrelOmagePATPlus() : new MetrelMultiservicerXA();
        }

        private static string Value(Measurement m, int code)
        {
            return m.Values.TakeWhile(v => v != null).First(v => v.Code == code).Value;
        }

        [Theory]
        [InlineData("omega", "metrel-omegapat.txt", "OmegaPAT-Plus")]
        [InlineData("msxa", "metrel-msxa.txt", "Multiservicer XA")]
        public void DetectReadsTypeAndSerial(string name, string script, string type)
        {
            var driver = Driver(name);
            using (var line = new TesterLine(script))
            {
                Assert.True(driver.Detect(line.Port));
                Assert.Equal(type, driver.DeviceInfo.DeviceName);
                Assert.Equal("23110457", driver.DeviceInfo.DeviceSerialNo);
            }
        }

        [Fact]
        public void DetectRefusesAnotherTesterType()
        {
            var driver = new MetrelOmagePATPlus();
            using (var line = new TesterLine("metrel-msxa.txt"))
            {
                Assert.False(driver.Detect(line.Port));
                Assert.Equal("A OmegaPAT-Plus was expected, but a Multiservicer XA is connected.", driver.LastException.Message);
            }
        }

        [Fact]
        public void OmegaDownloadParsesRecordsAndTestCode()
        {
            var driver = new MetrelOmagePATPlus();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("metrel-omegapat.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.NotNull(processed);
            Assert.True(processed.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement first = driver.Measurements[0], second = driver.Measurements[1];
            Assert.Equal(new object[] { 1, "09:41", "14-02-2023", "Plug renewed", "0.08", ">299", "Yes" },
                new object[] { first.Result, first.Time, first.Date, first.Note, Value(first, 802), Value(first, 803), Value(first, 801) });
            var device = (MeasurementObject02)first.Object;
            Assert.Equal(new[] { "PAT-0101", "Bosch", "TWK 3A", Value(first, 821) }, new[] { device.ObjectID, device.ObjectBrand, device.ObjectType, device.Testcode });
            // From the test code K...: VT and PT enabled (846, 847), 230 V (848), earth bond single (853).
            Assert.Equal(new[] { "Yes", "Yes", "230", "Single" }, new[] { 846, 847, 848, 853 }.Select(c => Value(first, c)));
            Assert.Equal(new object[] { 2, "0.42", "No" }, new object[] { second.Result, Value(second, 803), Value(second, 801) });
        }

        [Fact]
        public void MsxaDownloadParsesSingleLineRecords()
        {
            var driver = new MetrelMultiservicerXA();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("metrel-msxa.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.NotNull(processed);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement first = driver.Measurements[0], second = driver.Measurements[1];
            Assert.Equal(new object[] { 1, "08:30", "21-09-2024", "note A", "0.21", "250", "Yes", "Yes" },
                new object[] { first.Result, first.Time, first.Date, first.Note, Value(first, 802), Value(first, 803), Value(first, 801), Value(first, 846) });
            Assert.Equal("XA-0001", ((MeasurementObject02)first.Object).ObjectID);
            Assert.Equal(new object[] { 2, "1.74", "No" }, new object[] { second.Result, Value(second, 802), Value(second, 801) });
        }

        [Fact]
        public void MsxaDownloadParsesHeaderPlusLines()
        {
            var driver = new MetrelMultiservicerXA();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("metrel-msxa-lines.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.NotNull(processed);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement first = driver.Measurements[0], second = driver.Measurements[1];
            Assert.Equal(new object[] { 1, "14:10", "all good", "Socket", "0.38", "Yes" },
                new object[] { first.Result, first.Time, first.Note, Value(first, 916), Value(first, 805), Value(first, 801) });
            Assert.Equal(new object[] { 2, "check RCD", "2.90", "No", ">999" },
                new object[] { second.Result, second.Note, Value(second, 805), Value(second, 801), Value(second, 803) });
        }

        [Theory]
        [InlineData("omega", "omega-pat-download.bin", 818, "PAT-0102")]
        [InlineData("msxa", "omega-msxa-lines.bin", 917, "C-13")]
        public void ParseSavedDownload(string name, string file, int code, string second)
        {
            var driver = Driver(name);
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data(file), driver.TextEncoding)));
            Assert.Equal(2, driver.MeasurementCount);
            Assert.Equal(second, Value(driver.Measurements[1], code));
        }

        [Theory]
        [InlineData("omega", "metrel-omegapat-testcodes.txt", "PAT class I", "K030000012Q111121000443011112000001201011")]
        [InlineData("msxa", "metrel-msxa-testcodes.txt", "Ring final", "K030000012Q111121000443011112002001201011")]
        public void DownloadTestCodes(string name, string script, string descr, string code)
        {
            var driver = Driver(name);
            InstrumentEventArgs done = null;
            driver.DownloadMeasurementsComplete += (s, e) => done = e;
            using (var line = new TesterLine(script))
                driver.DownloadTestCodes(line.Port);
            Assert.True(done.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Assert.Equal(new[] { descr, code }, driver.Measurements[0].Values.Take(2).Select(v => v.Value));
            Assert.Equal("Default", driver.Measurements[1].Values[0].Value);
        }

        [Theory]
        [InlineData("omega")]
        [InlineData("msxa")]
        public void TestCodeFromTreeAndTreeFromCode(string name)
        {
            var driver = Driver(name);
            // The default tree: polarity test in mode "Normal" gives position 24 "0".
            Assert.Equal('0', driver.GetTestCode(driver.GetTestFunctions())[24]);
            List<ITestFunction> tree = driver.GetTestFunctions();
            ITestFunction pt = tree.Find(f => f.ID == "PT"), eb = tree.Find(f => f.ID == "EB"), rc = tree.Find(f => f.ID == "RC");
            pt.SetITestModeWithSpecifiedIDToActive("EN");
            pt.TestModes.Find(m => m.ID == "EN").TestModeFunctions.Find(f => f.ID == "TM").SetITestModeFunctionValueWithSpecifiedIDToActive("1");
            eb.SetITestModeWithSpecifiedIDToActive("SI");
            eb.TestModes.Find(m => m.ID == "SI").TestModeFunctions.Find(f => f.ID == "TT").SetITestModeFunctionValueWithSpecifiedIDToActive("2");
            rc.SetITestModeWithSpecifiedIDToActive("AU");
            string code = driver.GetTestCode(tree);
            Assert.Equal(41, code.Length);
            Assert.Equal("J1", "" + code[0] + code[24]);
            Assert.Equal("312", "" + code[8] + code[14] + code[31]);

            var other = Driver(name);
            other.SetValuesForTestCode(code);
            Assert.Equal(code, other.GetTestCode(other.GetTestFunctions()));
        }

        [Fact]
        public void MsxaParserReadsTheCodeGetTestCodeWrites()
        {
            var driver = new MetrelMultiservicerXA();
            string code = driver.GetTestCode(driver.GetTestFunctions());
            var fields = new[] { "L0", "L1", "XA-9", "Loc", "M9", "07:00 01.01.2025", code }.Concat(Enumerable.Repeat("", 11)).Concat(new[] { "R\x02x0.5" });
            driver.ProcessDownloadedData("SRE\0\0\x01\0\0" + string.Join("\0", fields) + "\r\n");
            Assert.Equal(1, driver.MeasurementCount);
            Assert.Equal(new[] { code, "0.5", "No", "No" }, new[] { 821, 802, 846, 847 }.Select(c => Value(driver.Measurements[0], c)));
        }

        [Theory]
        [InlineData("omega", "metrel-omegapat-upload.txt")]
        [InlineData("msxa", "metrel-msxa-upload.txt")]
        public void UploadResults(string name, string script)
        {
            var driver = Driver(name);
            DeviceUploadingFinishedEventArgs finished = null;
            driver.DeviceUploadingFinished += (s, e) => finished = e;
            var results = File.ReadAllLines(TesterLine.Data("omega-upload.txt")).Select(l => (object)l.Split(';')).ToList();
            using (var line = new TesterLine(script))
            {
                driver.UploadResults(line.Port, results);
                Assert.True(finished.Successful);
                Assert.Equal(2, finished.TotalCount);
                Assert.Contains("\x01\0\0\0UP-0002\0Contractor\0", line.Received);
            }
        }

        [Theory]
        [InlineData("omega", "metrel-omegapat-delete.txt")]
        [InlineData("msxa", "metrel-msxa-delete.txt")]
        public void DeleteMeasurements(string name, string script)
        {
            var driver = Driver(name);
            using (var line = new TesterLine(script))
            {
                Assert.True(driver.DeleteMeasurements(line.Port));
                Assert.Contains("MWHMcl", line.Received);
            }
        }

        [Fact]
        public void SilentTesterEndsDownloadWithStateCode()
        {
            var driver = new MetrelOmagePATPlus();
            InstrumentEventArgs done = null;
            driver.DownloadMeasurementsComplete += (s, e) => done = e;
            using (var line = new TesterLine("silent.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.False(done.DownloadSuccessFull);
            Assert.Equal("2104", done.StateMessage);
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// Metrel BetaGT and SigmaGT: the jobs over a pty to the tester stand-in
    /// (stubs/testers/metrel-betagt*.txt, metrel-sigmagt*.txt), saved downloads and the test-code tree.
    /// </summary>
    public class MetrelBetaSigmaTests
    {
        private static MetrelBetaGT Driver(string model)
        {
            return model == "BetaGT" ? new MetrelBetaGT() : new MetrelSigmaGT();
        }

        private static string Value(Measurement m, int code)
        {
            return m.Values.TakeWhile(v => v != null).First(v => v.Code == code).Value;
        }

        [Theory]
        [InlineData("BetaGT", "BG1234")]
        [InlineData("SigmaGT", "SG5678")]
        public void DetectFallsBackToTheRateTheTesterAnswers(string model, string serial)
        {
            var driver = Driver(model);
            var rates = new List<string>();
            var found = new List<ScanningDeviceFinishedEventArgs>();
            driver.ScanningDevice += (s, e) => rates.Add(e.BaudRate);
            driver.ScanningDeviceFinished += (s, e) => found.Add(e);
            using (var line = new TesterLine("metrel-" + model.ToLower() + "-38400.txt"))
                Assert.True(driver.Detect(line.Port));
            Assert.Equal(new[] { "115200", "38400" }, rates);
            Assert.Equal("38400", found.Single().BaudRate);
            Assert.Equal(serial, driver.DeviceInfo.DeviceSerialNo);
            // ToString prints the type the tester reported.
            Assert.Equal(model, driver.ToString().Split('\r')[2]);
        }

        [Fact]
        public void DetectRefusesAnotherModel()
        {
            var driver = new MetrelBetaGT();
            using (var line = new TesterLine("metrel-sigmagt.txt"))
                Assert.False(driver.Detect(line.Port));
            Assert.Equal("A BetaGT was expected, but a SigmaGT is connected.", driver.LastException.Message);
        }

        [Theory]
        [InlineData("BetaGT", "09:41", "14-03-2024", "0.08", "0.45")]
        [InlineData("SigmaGT", "10:15", "03-04-2024", "0.12", "1.35")]
        public void DownloadParsesRecords(string model, string time, string date, string first802, string second802)
        {
            var driver = Driver(model);
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("metrel-" + model.ToLower() + ".txt"))
            {
                driver.DownloadMeasurements(line.Port);
                Assert.Contains("MRDMWHMRDMNUMREMREMREMEX", line.Received);
            }
            Assert.True(processed.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement first = driver.Measurements[0], second = driver.Measurements[1];
            Assert.Equal(new object[] { 1, time, date, "ok", first802, "Yes" },
                new object[] { first.Result, first.Time, first.Date, first.Note, Value(first, 802), Value(first, 801) });
            Assert.Equal(new object[] { 2, second802, "No" }, new object[] { second.Result, Value(second, 802), Value(second, 801) });
            if (model == "BetaGT")
                Assert.Equal(new[] { "DRL-42", "Bosch", "GSB18" }, new[] { ((MeasurementObject02)first.Object).ObjectID, ((MeasurementObject02)first.Object).ObjectBrand, ((MeasurementObject02)first.Object).ObjectType });
        }

        [Fact]
        public void ParseSavedBetaDownloadDecodesTestCode()
        {
            var driver = new MetrelBetaGT();
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("beta-betagt-download.dat"), driver.TextEncoding)));
            Assert.Equal(2, driver.MeasurementCount);
            // K2C4...: VT and PT on, 230 V, earth bond single, 10 s, 0.3; RC single, 30 mA, x1.
            Assert.Equal(new[] { "Yes", "Yes", "230", "Single", "10", "0.3", "Single", "30", "X 1" },
                new[] { 846, 847, 848, 853, 852, 850, 882, 879, 880 }.Select(c => Value(driver.Measurements[0], c)));
            Assert.Equal(new[] { "Continuous", "Autotest" }, new[] { 853, 882 }.Select(c => Value(driver.Measurements[1], c)));
            Assert.False(driver.ProcessDownloadedData(""));
        }

        [Fact]
        public void ParseSavedSigmaDownloadDecodesTestCode()
        {
            var driver = new MetrelSigmaGT();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("beta-sigmagt-download.dat"), driver.TextEncoding)));
            Assert.Equal(2, processed.MeasurementCount);
            // K3BC...: RC single (position 31 "1"), 30 mA, test name RCD (position 32 "1"); functional test on.
            Assert.Equal(new[] { "Yes", "Yes", "230", "Single", "30", "RCD", "Enabled" },
                new[] { 846, 847, 848, 882, 879, 893, 895 }.Select(c => Value(driver.Measurements[0], c)));
            // H020...: RC auto (position 31 "2"), PRCD (position 32 "0").
            Assert.Equal(new[] { "Autotest", "PRCD", "Disabled" }, new[] { 882, 893, 895 }.Select(c => Value(driver.Measurements[1], c)));
        }

        [Theory]
        [InlineData("BetaGT", "Drill", "K2C430522311411120100310010010212101")]
        [InlineData("SigmaGT", "Welder", "K3BC502123S121111011443012312121101001041")]
        public void DownloadTestCodes(string model, string descr, string code)
        {
            var driver = Driver(model);
            InstrumentEventArgs done = null;
            driver.DownloadMeasurementsComplete += (s, e) => done = e;
            using (var line = new TesterLine("metrel-" + model.ToLower() + "-testcodes.txt"))
                driver.DownloadTestCodes(line.Port);
            Assert.True(done.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Assert.Equal(new[] { descr, code }, new[] { driver.Measurements[0].TestCodeDescr, driver.Measurements[0].TestCodeValue });
        }

        [Theory]
        [InlineData("BetaGT", "I02000001111110000000010010010112001", "I0F000001111110000000010010010112001")]
        [InlineData("SigmaGT", "I020000011Q111000000443000102001101001011", "I020000011Q111000000443000102001101001011")]
        public void TestCodeFromTreeAndTreeFromCode(string model, string expected, string withCurrentF)
        {
            var driver = Driver(model);
            List<ITestFunction> tree = driver.GetTestFunctions();
            tree.Find(f => f.ID == "VT").SetITestModeWithSpecifiedIDToActive("EN");
            ITestFunction rc = tree.Find(f => f.ID == "RC");
            rc.SetITestModeWithSpecifiedIDToActive("SI");
            ITestMode single = rc.TestModes.Find(m => m.ID == "SI");
            single.TestModeFunctions.Find(f => f.ID == "IN").SetITestModeFunctionValueWithSpecifiedIDToActive("2");
            if (model == "SigmaGT")
            {
                single.TestModeFunctions.Find(f => f.ID == "TN").SetITestModeFunctionValueWithSpecifiedIDToActive("1");
                tree.Find(f => f.ID == "FU").SetITestModeWithSpecifiedIDToActive("SI");
            }
            else
                tree.Find(f => f.ID == "PO").SetITestModeWithSpecifiedIDToActive("SI");
            driver.SetITestFunctionWithSpecifiedIDToActive("RC");
            Assert.Equal(new[] { "RC" }, driver.GetActiveITestFunctions().Select(f => f.ID));
            Assert.Equal(expected, driver.GetTestCode(tree));

            var other = Driver(model);
            other.SetValuesForTestCode(expected);
            Assert.Equal(expected, other.GetTestCode(other.GetTestFunctions()));
            Assert.Equal("SI", other.GetTestFunctions().Find(f => f.ID == "RC").GetActiveITestModes()[0].ID);
            // 'F' in slot 2 names a current that SigmaGT's catalogue lacks; that setting stays as it is.
            other.SetValuesForTestCode(expected.Remove(2, 1).Insert(2, "F"));
            Assert.Equal(withCurrentF, other.GetTestCode(other.GetTestFunctions()));
        }

        [Theory]
        [InlineData("BetaGT", "SRE\0]\x01\0BetaGT\02.1\0DRL-42\0ACME\0\0\0K2C430522311411120100310010010212101\014-03-2024\0\0Shop\0\0\0\0\0JS\0\0\0\0\xEF\x8E")]
        [InlineData("SigmaGT", "SRE\0b\x01\0SigmaGT\02.1\0WLD-9\0ACME\0\0\0K3BC502123S121111011443012312121101001041\003-04-2024\0\0Shop\0\0\0\0\0JS\0\0\0\0\xEE\x12")]
        public void UploadResults(string model, string frame)
        {
            var driver = Driver(model);
            DeviceUploadingFinishedEventArgs finished = null;
            driver.DeviceUploadingFinished += (s, e) => finished = e;
            var results = File.ReadAllLines(TesterLine.Data("beta-upload-" + model.ToLower() + ".txt"), driver.TextEncoding).Select(l => (object)l.Split(';')).ToList();
            using (var line = new TesterLine("metrel-" + model.ToLower() + "-upload.txt"))
            {
                driver.UploadResults(line.Port, results);
                Assert.Contains("MWHMnu\x02\0\x02" + frame + "SRE", line.Received);
            }
            Assert.True(finished.Successful);
            Assert.Equal(2, finished.TotalCount);
            // Rejected before sending: object ID over 13 characters, a non-ASCII field, 19 fields.
            Assert.Equal(new[] { results[2], results[3], results[4] }, finished.Skipped.Select(r => r.Source));
            Assert.StartsWith("The object ID is longer than 13", finished.Skipped[0].Reason);
        }

        [Theory]
        [InlineData("BetaGT")]
        [InlineData("SigmaGT")]
        public void DeleteMeasurements(string model)
        {
            var driver = Driver(model);
            using (var line = new TesterLine("metrel-" + model.ToLower() + "-delete.txt"))
            {
                Assert.True(driver.DeleteMeasurements(line.Port));
                Assert.Contains("MWHMclMEX", line.Received);
            }
        }

        [Fact]
        public void SilentTesterEndsDetectAndDownloadWithStateCode()
        {
            var driver = new MetrelSigmaGT();
            InstrumentEventArgs done = null;
            driver.DownloadMeasurementsComplete += (s, e) => done = e;
            using (var line = new TesterLine("silent.txt"))
            {
                Assert.False(driver.Detect(line.Port));
                Assert.Equal("No tester was found.", driver.LastException.Message);
                driver.DownloadMeasurements(line.Port);
            }
            Assert.False(done.DownloadSuccessFull);
            Assert.Equal("2104", done.StateMessage);
        }
    }
}

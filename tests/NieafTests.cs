using System.IO;
using System.Linq;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// The Nieaf Smitt serial drivers against the stand-in scripts stubs/testers/nieaf-*.txt, whose
    /// records give the values asserted here.
    /// </summary>
    public class NieafTests
    {
        private static InstrumentEventArgs state;

        /// <summary>Downloads from the stand-in playing script, as the host does.</summary>
        private static T Download<T>(string script, Measurement.ObjectTypes type = Measurement.ObjectTypes.FM_Device, string fieldSpecs = "") where T : Instrument, new()
        {
            T driver = new T();
            state = null;
            driver.DownloadMeasurementsComplete += (s, e) => state = e;
            using (var line = new TesterLine(script))
                driver.DownloadMeasurements(type, line.Port, fieldSpecs, Instrument.DownloadTypes.Measurements);
            return driver;
        }

        /// <summary>Every value stored under code, '|' between repeats.</summary>
        private static string V(Measurement m, int code)
        {
            return string.Join("|", m.Values.TakeWhile(v => v != null).Where(v => v.Code == code).Select(v => v.Value));
        }

        private static string Field(Measurement m, string id)
        {
            return m.MeasurementDeviceTypeFieldValues.Single(f => f.ID == id).Value;
        }

        [Fact]
        public void DetectTakesNameAndSerialFromTheLinesTheTesterSends()
        {
            var driver = new NieafMultiPatPlus();
            using (var line = new TesterLine("nieaf-multipatplus-detect.txt"))
            {
                Assert.True(driver.Detect(line.Port));
                Assert.Equal(line.Port, driver.DeviceInfo.DevicePortNo);
            }
            Assert.Equal("NIEAF SMITT MULTI PAT PLUS", driver.DeviceInfo.DeviceName);
            Assert.Equal("90158", driver.DeviceInfo.DeviceSerialNo);
            Assert.Equal("MULTI PAT", driver.DeviceInfo.DeviceType);
        }

        [Fact]
        public void EltsDownloadKeepsTheWorstReadingAndTheNLoopReadingsApart()
        {
            var driver = Download<NieafELTS>("nieaf-elts.txt", Measurement.ObjectTypes.E_Install, "1234;56");
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("2101", m1.Reference);
            Assert.Equal("14", ((MeasurementObject01)m1.Object).Relation);
            Assert.Equal("R-S-T", V(m1, 283));
            Assert.Equal("442", V(m1, 286));
            Assert.Equal("2102", m2.Reference);
            Assert.Equal("0.38", V(m2, 284));
            Assert.Equal("0.71", V(m2, 288));
            Assert.Equal("0.64", V(m2, 289));
            Assert.Equal("323", V(m2, 290));
            Assert.Equal("351", V(m2, 291));
            Assert.Equal("0.95", V(m2, 292));
        }

        [Fact]
        public void ErtsDownloadFilesElevenToNineteenMetresUnderTheirOwnCodes()
        {
            var driver = Download<NieafERTS>("nieaf-erts.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("12.5", V(m1, 304));
            Assert.Equal("8.2", V(m1, 309));
            Assert.Equal("9.6", V(m1, 319));
            Assert.Equal("3.3", V(m2, 325));
            Assert.Equal("4.1", V(m2, 305));
            Assert.Equal("6.0", V(m2, 315));
        }

        [Fact]
        public void IrtsDownloadKeepsTheLowestInsulationAndTheHighestContinuity()
        {
            var driver = Download<NieafIRTS>("nieaf-irts.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("228.4", V(m1, 295));
            Assert.Equal("8.7", V(m1, 300));
            Assert.Equal("0.26", V(m2, 297));
            Assert.Equal("49.9", V(m2, 296));
            Assert.Equal("55.0", V(m2, 301));
        }

        [Fact]
        public void RctsDownloadReadsCurrentsAndTimesAndTheHighestTestCurrent()
        {
            var driver = Download<NieafRCTS>("nieaf-rcts.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("229", V(m1, 263));
            Assert.Equal("21.5", V(m1, 267));
            Assert.Equal("11.8", V(m1, 265));
            Assert.Equal("31", V(m1, 269));
            Assert.Equal("30", V(m1, 266));
            Assert.Equal("24.0", V(m2, 268));
            Assert.Equal("28", V(m2, 270));
            Assert.Equal("300", V(m2, 266));
        }

        [Fact]
        public void CmbsDownloadKeepsOneFrequencyWhenUfIsMeasuredTwice()
        {
            var driver = Download<NieafCMBS>("nieaf-cmbs.txt", Measurement.ObjectTypes.E_Install, "89AB");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("3301", m1.Reference);
            Assert.Equal("231", V(m1, 328));
            Assert.Equal("49.9", V(m1, 329));
            Assert.Equal("0.42", V(m1, 390));
            Assert.Equal("547.6", V(m1, 391));
            Assert.Equal("3.15", V(m1, 394));
            Assert.Equal("500", V(m1, 395));
            Assert.Equal("30", V(m1, 397));
            Assert.Equal("19.5mA", V(m1, 364));
            Assert.Equal("233", V(m2, 328));
            Assert.Equal("50.1", V(m2, 329));
            Assert.Equal("0.44", V(m2, 396));
            Assert.Equal(new[] { "100", "41.2mA" }, new[] { V(m2, 397), V(m2, 367) });
        }

        [Fact]
        public void Pat3140SDownloadFailsARecordWithAnFLine()
        {
            var driver = Download<NieafPAT3140S>("nieaf-pat3140s.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("000451", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal(1, m1.Result);
            Assert.Equal("05/02/2016", m1.Date);
            Assert.Equal("25A", V(m1, 124));
            Assert.Equal("0.21", V(m1, 125));
            Assert.Equal(">19.9", V(m1, 126));
            Assert.Equal("0.42", V(m1, 127));
            Assert.Equal("JAN", Field(m1, "2"));
            Assert.Equal(0, m2.Result);
            Assert.Equal("OK", V(m2, 471));
            Assert.Equal("0.85 F", V(m2, 126));
            Assert.Equal("0.12", V(m2, 128));
        }

        [Fact]
        public void Pat3140SV2DownloadDropsLeadingZerosOfTheApplianceNumber()
        {
            var driver = Download<NieafPAT3140S_v2>("nieaf-pat3140s.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Assert.Equal("451", ((MeasurementObject02)driver.Measurements[0].Object).ObjectID);
            Assert.Equal("452", Field(driver.Measurements[1], "1"));
        }

        [Fact]
        public void EazyPatDownloadPutsTheTextLinesInTheDeviceFields()
        {
            var driver = Download<NieafEazyPAT>("nieaf-eazypat.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("77", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("STOFZUIGER", Field(m1, "3"));
            Assert.Equal("KANTOOR 2", Field(m1, "4"));
            Assert.Equal("10A", V(m1, 124));
            Assert.Equal("0.09", V(m1, 125));
            Assert.Equal(0, m2.Result);
            Assert.Equal("0.35 F", V(m2, 125));
            Assert.Equal("2.4", V(m2, 126));
        }

        [Fact]
        public void Mt624SDownloadReadsItsOwnLabels()
        {
            var driver = Download<NieafMT624S>("nieaf-mt624s.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("3021", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("08/09/2018", m1.Date);
            Assert.Equal("10A", V(m1, 110));
            Assert.Equal("0.14", V(m1, 112));
            Assert.Equal("9.8", V(m1, 113));
            Assert.Equal("PRINTERHAL", V(m1, 475));
            Assert.Equal(0, m2.Result);
            Assert.Equal("1.5", V(m2, 111));
            Assert.Equal("0.30 F", V(m2, 112));
            Assert.Equal("ANNA", V(m2, 108));
        }

        [Fact]
        public void MultiPatPlusDownloadRejectsTheRecordWithABadChecksum()
        {
            var driver = Download<NieafMultiPatPlus>("nieaf-multipatplus.txt");
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(3, driver.MeasurementCount);
            Assert.Equal(1, driver.MeasurementReject);
            Measurement m1 = driver.Measurements[0], m3 = driver.Measurements[2];
            Assert.Equal(1, m1.Result);
            Assert.Equal("14:7", m1.Time);
            Assert.Equal("10A ac", V(m1, 249));
            Assert.Equal("1.2", V(m1, 250));
            Assert.Equal("19.9", V(m1, 251));
            Assert.Equal("0.42", V(m1, 252));
            Assert.Equal(-1, driver.Measurements[1].Valid);
            Assert.Equal(0, m3.Result);
            Assert.Equal("KAST-A3", ((MeasurementObject02)m3.Object).ObjectID);
            Assert.Equal("4A ac", V(m3, 249));
            Assert.Equal("Yes", V(m3, 552));
            Assert.Equal("9.5", V(m3, 250));
            Assert.Equal("F", V(m3, 559));
        }

        [Fact]
        public void MultiPatPlusParsesASavedDownload()
        {
            var driver = new NieafMultiPatPlus();
            string data = File.ReadAllText(TesterLine.Data("nieaf-multipatplus-download.txt"), driver.TextEncoding);
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, data, ""));
            Assert.Equal(3, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0];
            Assert.Equal("21/06/2019", m1.Date);
            var o = (MeasurementObject02)m1.Object;
            Assert.Equal("KAST-A1", o.ObjectID);
            Assert.Equal("BOORMACHINE", o.ObjectDescription);
            Assert.Equal("BOSCH", o.ObjectBrand);
            Assert.Equal("SN778", o.ObjectSerialNo);
            Assert.Equal("WERKPLAATS", Field(m1, "7"));
        }

        [Fact]
        public void ProcessDownloadedDataRefusesEmptyAndForeignData()
        {
            const string patRecord = "TEST NUMMER 0001\r\nAARD 0.12\r\n";
            var elts = new NieafELTS();
            Assert.False(elts.ProcessDownloadedData(Measurement.ObjectTypes.E_Install, "", ""));
            Assert.Null(elts.LastException);
            Assert.False(elts.ProcessDownloadedData(Measurement.ObjectTypes.E_Install, patRecord, ""));
            Assert.NotNull(elts.LastException);
            var multiPat = new NieafMultiPatPlus();
            Assert.False(multiPat.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, patRecord, ""));
            Assert.Equal(0, multiPat.MeasurementCount);
        }

        [Fact]
        public void MultiPatPlusUploadSendsEachObjectIdAndTestCode()
        {
            var driver = new NieafMultiPatPlus();
            InstrumentEventArgs e = null;
            driver.ProcessingComplete += (s, a) => e = a;
            using (var line = new TesterLine("nieaf-multipatplus-upload.txt"))
            {
                Assert.True(driver.UploadMeasurements(new[] { new MeasurementObject("KAST-B1", "0417"), new MeasurementObject("KAST-B2", "0533") }, line.Port));
                Assert.True(e.DownloadSuccessFull);
                Assert.Equal(2, e.MeasurementCount);
                Assert.Equal(0, driver.MeasurementReject);
                Assert.True(TesterLine.Pump(() => line.Received.EndsWith("AA"), 5));
                Assert.Equal("YY1YYKAST-B1\rYY0417\rYYKAST-B2\rYY0533\rYAA", line.Received);
            }
        }

        [Fact]
        public void MultiPatPlusUploadToATesterNotInUploadModeEndsWith2117()
        {
            var driver = new NieafMultiPatPlus();
            InstrumentEventArgs e = null;
            driver.ProcessingComplete += (s, a) => e = a;
            using (var line = new TesterLine("silent.txt"))
                driver.UploadMeasurements(new[] { new MeasurementObject("KAST-B1", "0417") }, line.Port);
            Assert.False(e.DownloadSuccessFull);
            Assert.Equal("2117", e.StateMessage);
        }

        [Fact]
        public void DownloadFromASilentTesterEndsWith2100()
        {
            var driver = Download<NieafELTS>("silent.txt");
            Assert.False(state.DownloadSuccessFull);
            Assert.Equal("2100", state.StateMessage);
        }
    }
}

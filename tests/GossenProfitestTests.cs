using System;
using System.IO;
using System.Linq;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// The Gossen Metrawatt Profitest drivers (ProfitestC family, Profitest204, the Profitest PSI
    /// family) against the stand-in scripts stubs/testers/profitest*.txt and the saved downloads
    /// tests/data/gm2-*, whose records give the values asserted here.
    /// </summary>
    public class GossenProfitestTests
    {
        /// <summary>Downloads from the stand-in playing script, pumping messages until the driver reports.</summary>
        private static InstrumentEventArgs Download(Instrument driver, string script, string fieldSpecs = "")
        {
            InstrumentEventArgs state = null;
            driver.DownloadMeasurementsComplete += (s, e) => state = e;
            using (var line = new TesterLine(script))
            {
                driver.DownloadMeasurements(Measurement.ObjectTypes.FM_Device, line.Port, fieldSpecs, Instrument.DownloadTypes.Measurements);
                Assert.True(TesterLine.Pump(() => state != null, 120));
            }
            return state;
        }

        private static string V(Measurement m, int code)
        {
            return string.Join("|", m.Values.TakeWhile(v => v != null).Where(v => v.Code == code).Select(v => v.Value));
        }

        private static string Field(Measurement m, string id)
        {
            return m.MeasurementDeviceTypeFieldValues.Single(f => f.ID == id).Value;
        }

        [Fact]
        public void ProfitestCDetectTakesNameAndDateFromTheCommaFields()
        {
            var driver = new ProfitestC();
            using (var line = new TesterLine("profitestc-detect.txt"))
                Assert.True(driver.Detect(line.Port));
            Assert.Equal("PROFITEST C", driver.DeviceInfo.DeviceName);
            Assert.Equal("14.05.24/08:30", driver.DeviceInfo.DeviceDateTime);
            Assert.Equal("PROFI-C", driver.DeviceInfo.DeviceType);
        }

        [Fact]
        public void ProfitestCDownloadEchoesTheMemoryWithItsChecksumAndParsesBothStations()
        {
            var driver = new ProfitestC();
            InstrumentEventArgs state = Download(driver, "profitestc.txt", "12;34");
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("21-6-2022", m1.Date);
            Assert.Equal("14:5", m1.Time);
            Assert.Equal("HALL SOCKET 01", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("HA", m1.Reference);
            Assert.Equal("31.2", V(m1, 420));
            Assert.Equal("0.34", V(m1, 421));
            Assert.Equal("14:20", m2.Time);
            Assert.Equal("24.8", V(m2, 420));
            Assert.Equal("0.11", V(m2, 421));
        }

        [Fact]
        public void ProfitestCParsesNotesAndTestSettingsAndSkipsAMissingReading()
        {
            var driver = new ProfitestC();
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(TesterLine.Data("gm2-profitestc.txt")), "12;34"));
            Assert.Equal(3, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("ROOM", m1.Note);
            Assert.Equal("14-5-2024", m1.Date);
            Assert.Equal("9:15", m1.Time);
            Assert.Equal("KI", m1.Reference);
            Assert.Equal("TC", ((MeasurementObject02)m1.Object).Relation);
            Assert.Equal("23", V(m1, 398));
            Assert.Equal("", V(m1, 399));
            Assert.Equal("4.567", V(m1, 400));
            Assert.Equal("1000", V(m1, 401));
            Assert.Equal("12.34", V(m1, 420));
            Assert.Equal("2.5", V(m1, 421));
            Assert.Equal("OK", V(m1, 453));
            Assert.Equal("SHED LAMP   02", ((MeasurementObject02)m2.Object).ObjectID);
            Assert.Equal("0.45", V(m2, 402));
            Assert.Equal("230", V(m2, 403));
            // An 'S' test at setting 25 and an E_R test at setting 500 pick their codes by the setting.
            Assert.Equal(new[] { "S", "1.2", "3.5", "0.28", "1.5", "22", "" },
                new[] { V(m2, 404), V(m2, 407), V(m2, 411), V(m2, 415), V(m2, 427), V(m2, 428), V(m2, 432) });
            // Station 3 is 0x10E bytes long; a U_OFF and a visual block with notes come first, then
            // 14 E_Test blocks, of which 414 keeps the smallest reading and 410 the largest.
            Measurement m3 = driver.Measurements[2];
            Assert.Equal("CELL", m3.Note);
            Assert.Equal(new[] { "23", "0.5", "OK", "1", "VI", "1.5", "0.19" },
                new[] { V(m3, 443), V(m3, 444), V(m3, 460), V(m3, 418), V(m3, 452), V(m3, 410), V(m3, 414) });
        }

        [Fact]
        public void ProfitestCEndsWith2110WhenTheTesterNeverAnswers()
        {
            InstrumentEventArgs state = Download(new ProfitestC(), "silent.txt");
            Assert.False(state.DownloadSuccessFull);
            Assert.Equal("2110", state.StateMessage);
        }

        [Fact]
        public void ProfitestCReports2107WhenThePortCannotBeUsed()
        {
            var driver = new ProfitestC();
            InstrumentEventArgs state = null;
            driver.DownloadMeasurementsComplete += (s, e) => state = e;
            driver.DownloadMeasurements(Measurement.ObjectTypes.FM_Device, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), "", Instrument.DownloadTypes.Measurements);
            Assert.NotNull(state);
            Assert.False(state.DownloadSuccessFull);
            Assert.Equal("2107", state.StateMessage);
        }

        [Fact]
        public void ProfitestCEndsWith2105WhenTheTesterRefusesTheMemoryRequest()
        {
            InstrumentEventArgs state = Download(new ProfitestC(), "profitestc-refuse.txt");
            Assert.False(state.DownloadSuccessFull);
            Assert.Equal("2105", state.StateMessage);
        }

        [Fact]
        public void Profitest204DownloadEchoesTheMemoryWithItsChecksumAndParsesBothRecords()
        {
            var driver = new Profitest204();
            InstrumentEventArgs state = Download(driver, "profitest204.txt");
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("K101", m1.Note);
            Assert.Equal("K101", Field(m1, "1"));
            Assert.Equal("8-11-2023", m1.Date);
            Assert.Equal("9:45", m1.Time);
            Assert.Equal("13.05", V(m1, 512));
            Assert.Equal("33.2", V(m1, 513));
            Assert.Equal("", V(m1, 514));
            Assert.Equal("K102", m2.Note);
            Assert.Equal("9.76", V(m2, 512));
            Assert.Equal("11", V(m2, 513));
        }

        [Fact]
        public void Profitest204ParsesScaledReadingsAndNotes()
        {
            var driver = new Profitest204();
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(TesterLine.Data("gm2-profitest204.txt")), "12"));
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("MO", m1.Reference);
            Assert.Equal("14-5-2024", m1.Date);
            Assert.Equal("10:45", m1.Time);
            Assert.Equal("12.34", V(m1, 507));
            Assert.Equal("2.5M", V(m1, 508));
            Assert.Equal("", V(m1, 509));
            Assert.Equal("0.105", V(m1, 510));
            Assert.Equal("L1N", V(m1, 511));
            Assert.Equal("PUMP", Field(m2, "1"));
            Assert.Equal("0.476", V(m2, 512));
            Assert.Equal("230", V(m2, 513));
        }

        [Theory]
        [InlineData(typeof(Profitest), "PROFI-PSI")]
        [InlineData(typeof(ProfitestBC), "PROFI-PSI-BC")]
        public void PsiDetectReadsTheIdentityAndThePsiMemory(Type type, string deviceType)
        {
            var driver = (Instrument)Activator.CreateInstance(type);
            using (var line = new TesterLine("profitest-detect.txt"))
                Assert.True(((IDetectDevice)driver).Detect(line.Port));
            Assert.Equal("PROFI PSI BC", driver.DeviceInfo.DeviceName);
            Assert.Equal("14-05-2024/08:30", driver.DeviceInfo.DeviceDateTime);
            Assert.Equal("0148", driver.DeviceInfo.MemoryUse);
            Assert.Equal("002", driver.DeviceInfo.MeasurementCount);
            Assert.Equal(deviceType, driver.DeviceInfo.DeviceType);
        }

        [Fact]
        public void ProfitestDownloadSplitsTheRecordsAndChecksThemWithoutTheBCLayout()
        {
            var driver = new Profitest();
            InstrumentEventArgs state = Download(driver, "profitest.txt");
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Assert.Equal(0, driver.MeasurementReject);
            Assert.Equal("0002;0.95;1.40;;229;;300;41.0;;;;;;;;;;;;;FAIL;;CUST01;HALL;DB2;G7;14-05-2024 08:47$92", driver.Measurements[1].Data);
            Assert.Equal(1, driver.Measurements[1].Valid);
            Assert.Empty(driver.Measurements[1].MeasurementDeviceTypeFieldValues);
        }

        [Fact]
        public void ProfitestTEDownloadParsesTheRecordsThroughTheBCLayout()
        {
            var driver = new ProfitestTE();
            InstrumentEventArgs state = Download(driver, "profitest.txt", "12;34");
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("0001", V(m1, 275));
            Assert.Equal("0.18", V(m1, 150));
            Assert.Equal("22.4", V(m1, 156));
            Assert.Equal("OK", V(m1, 473));
            Assert.Equal("14-05-2024 08:31", V(m1, 472));
            Assert.Equal("CUST01", Field(m1, "1"));
            Assert.Equal("G2", Field(m1, "4"));
            Assert.Equal("30", Field(m1, "5"));
            Assert.Equal("0.18", Field(m1, "8"));
            Assert.Equal("CUST01HALLDB1G2", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("CU", m1.Reference);
            Assert.Equal("CUST01ST", ((MeasurementObject02)m1.Object).Relation);
            Assert.Equal("FAIL", V(m2, 473));
            Assert.Equal("300", V(m2, 155));
            Assert.Equal("CUST01HALLDB2G7", ((MeasurementObject02)m2.Object).ObjectID);
        }

        [Fact]
        public void PsiRecordWithABadChecksumIsRejectedAndTheOtherKept()
        {
            var driver = new C3ProfitestBC();
            string records = File.ReadAllText(TesterLine.Data("gm2-profitest.txt")).Replace("$92", "$93");
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, records, ""));
            Assert.Equal(2, driver.MeasurementCount);
            Assert.Equal(1, driver.MeasurementReject);
            Assert.Equal("30", V(driver.Measurements[0], 155));
            Assert.Equal(-1, driver.Measurements[1].Valid);
            Assert.Equal("", V(driver.Measurements[1], 155));
        }

        [Fact]
        public void ProfitestDownloadEndsWith2111WhenTheTesterNeverAnswers()
        {
            InstrumentEventArgs state = Download(new Profitest(), "silent.txt");
            Assert.False(state.DownloadSuccessFull);
            Assert.Equal("2111", state.StateMessage);
        }
    }
}

using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// The Chauvin Arnoux CA6115N and Megger PAT4E drivers against the stand-in scripts
    /// stubs/testers/ca6115n*.txt and megger-pat4e.txt and the saved downloads tests/data/ca-*,
    /// whose records give the values asserted here.
    /// </summary>
    public class CA6115NMeggerTests
    {
        /// <summary>The group item of the tree with this code number and its one measurement.</summary>
        private static CA6115N.CAReadInMeasurement Group(CA6115N driver, string code)
        {
            return (CA6115N.CAReadInMeasurement)driver.MeasuredDataItems.OfType<CA6115N.CAGroupMeasurementDataItem>().Single(g => g.ID == code).Measurements.Single();
        }

        private static CA6115N.CAReadInMeasurementValue Value(CA6115N.CAReadInMeasurement m, int id)
        {
            return m.Values.Cast<CA6115N.CAReadInMeasurementValue>().Single(v => v.ID == id);
        }

        private static string V(Measurement m, int code)
        {
            return string.Join("|", m.Values.TakeWhile(v => v != null).Where(v => v.Code == code).Select(v => v.Value));
        }

        [Fact]
        public void CA6115NDetectTakesAReplyHoldingF0AsFound()
        {
            var driver = new CA6115N();
            using (var line = new TesterLine("ca6115n-detect.txt"))
            {
                Assert.True(driver.Detect(line.Port));
                Assert.Equal("CHAUVIN ARNOUX", driver.DeviceInfo.DeviceBrand);
                Assert.Matches("^Rn\r?\n", line.Received);
            }
        }

        [Fact]
        public void CA6115NDetectReturnsFalseWhenTheTesterNeverAnswers()
        {
            var driver = new CA6115N();
            using (var line = new TesterLine("silent.txt"))
                Assert.False(driver.Detect(line.Port));
            Assert.Null(driver.LastException);
        }

        [Fact]
        public void CA6115NDownloadFetchesEachCountedRecordIntoTheTree()
        {
            var driver = new CA6115N();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("ca6115n.txt"))
            {
                driver.DownloadMeasurements(line.Port);
                Assert.Equal(2, Regex.Matches(line.Received, "Mg").Count);
            }
            Assert.True(processed.DownloadSuccessFull);
            var distribution = driver.MeasuredDataItems.OfType<CA6115N.CADistributionMeasurementDataItem>().Single();
            Assert.IsType<CA6115N.CACustomerMeasurementDataItem>(distribution.ParentItem.ParentItem);
            Assert.Equal(new[] { "300", "7" }, distribution.Childs.Select(g => g.ID));
            Assert.Equal("0.5", Value(Group(driver, "300"), 592).Value);
            Assert.Equal("0.25", Value(Group(driver, "7"), 592).Value);
        }

        [Fact]
        public void CA6115NImportDecodesTheHexRecordsOfATextFile()
        {
            var driver = new CA6115N();
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("ca-ca6115n.txt"))));
            CA6115N.CAReadInMeasurement m1 = Group(driver, "300"), m2 = Group(driver, "7");
            Assert.Equal(new System.DateTime(2023, 11, 8, 14, 5, 9), m1.Testdate);
            // Function 9: frequency as item 834, Z as 832; insulation in MOhm, residual current in mA.
            Assert.Equal("50", Value(m1, 834).Value);
            Assert.Equal("0.75", Value(m1, 832).Value);
            Assert.Equal("150", Value(m1, 616).Value);
            Assert.Equal("30", Value(m1, 644).Value);
            Assert.Equal("Unknown", Value(m1, 631).Value);
            Assert.Equal("Unknown", Value(m1, 632).Value);
            Assert.Equal("OK", Value(m1, 630).Value);
            // Function A: frequency as item 615, Ik as 649; an absent reading (FFFFFFFF) is left out.
            Assert.Equal("60", Value(m2, 615).Value);
            Assert.Equal("320", Value(m2, 649).Value);
            Assert.Equal("2.5", Value(m2, 616).Value);
            Assert.DoesNotContain(m2.Values.Cast<CA6115N.CAReadInMeasurementValue>(), v => v.ID == 644);
        }

        [Theory]
        [InlineData("300", "0")]
        [InlineData("7", "5")]
        public void CA6115NValueMatchingNoCaseKeepsItsRawText(string code, string currentMode)
        {
            var driver = new CA6115N();
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("ca-ca6115n.txt"))));
            var mode = Group(driver, code).Values.Cast<CA6115N.CAReadInMeasurementValue>().Single(v => v.Descr.EndsWith("Current mode"));
            Assert.Equal(0, mode.ID);
            Assert.Equal(currentMode, mode.Value);
        }

        [Fact]
        public void MeggerPAT4EDownloadTakesTheDumpLineByLineAndRejectsAnUnknownSite()
        {
            var driver = new MeggerPAT4E();
            InstrumentEventArgs state = null;
            driver.DownloadMeasurementsComplete += (s, e) => state = e;
            using (var line = new TesterLine("megger-pat4e.txt"))
            {
                driver.DownloadMeasurements(Measurement.ObjectTypes.FM_Device, line.Port, "12;;3", Instrument.DownloadTypes.Measurements);
                Assert.True(TesterLine.Pump(() => state != null));
                Assert.StartsWith("S\r", line.Received);
            }
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Assert.Equal(1, driver.MeasurementReject);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal(1, m1.Result);
            Assert.Equal("K-001", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("Hotel Zuid", ((MeasurementObject02)m1.Object).Relation);
            Assert.Equal("KE", m1.Reference);
            Assert.Equal("U", ((MeasurementObject02)m1.Object).L0);
            Assert.Equal("0.08", V(m1, 494));
            // Bit 3 of the result word is clear and the group checks insulation: code 481, a fail.
            Assert.Equal(0, m2.Result);
            Assert.Equal("Yes", V(m2, 481));
            Assert.Equal("B-002", ((MeasurementObject02)m2.Object).ObjectID);
        }

        [Fact]
        public void MeggerPAT4EParsesASavedDumpIntoMBObjects()
        {
            var driver = new MeggerPAT4E();
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.MB, File.ReadAllText(TesterLine.Data("ca-pat4e-dump.txt")), "12;;34;5"));
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("UK", ((MeasurementObject03)m1.Object).Location);
            Assert.Equal("E", ((MeasurementObject03)m1.Object).Depotgroup);
            Assert.Equal("WERKPLAATS", m2.MeasurementDeviceTypeFieldValues.Single(f => f.ID == "5").Value);
            // Visual checks all passed (flag bit 0): codes 540-547; the power of two 4 gives code 504.
            Assert.Equal(Enumerable.Range(540, 8), m1.Values.TakeWhile(v => v != null).Select(v => v.Code.Value).Where(c => c < 494 && c >= 486 || c >= 540));
            Assert.Equal(">50M", V(m1, 497));
            Assert.Equal("Yes", V(m2, 504));
            Assert.Equal("10:15", m1.Time);
        }
    }
}

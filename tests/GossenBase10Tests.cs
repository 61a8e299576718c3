using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// The Gossen Metrawatt Secutest Base 10 driver against the stand-in scripts
    /// stubs/testers/gmsecutestbase10-*.txt (records in gmsecutestbase10-*.xml next to them) and the
    /// saved download tests/data/gm1-base10-new.xml, whose records give the values asserted here.
    /// </summary>
    public class GossenBase10Tests
    {
        private static InstrumentEventArgs state;

        private static string Message(string name)
        {
            return new ResourceManager("Selvivo.Instruments.Resources.Messages", typeof(Instrument).Assembly).GetString(name);
        }

        private static GMSecutestBase10 Download(string script, out string received)
        {
            // The driver keeps the translation document in a static field; a program starts without
            // it, and only then asks the tester for its translation file.
            typeof(GMSecutestBase10).GetField("xmllanguagelist", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var driver = new GMSecutestPro();
            state = null;
            driver.ProcessingComplete += (s, e) => state = e;
            using (var line = new TesterLine(script))
            {
                driver.DownloadMeasurements(line.Port);
                received = line.Received;
            }
            return driver;
        }

        private static MeasurementValue Value(Measurement m, string question)
        {
            return m.Values.Single(v => v.Question == question);
        }

        [Fact]
        public void DetectFindsTheTesterAtTheSecondRateAndReadsItsIdentity()
        {
            var driver = new GMSecutestBase10();
            ScanningDeviceFinishedEventArgs found = null;
            driver.ScanningDeviceFinished += (s, e) => found = found ?? e;
            using (var line = new TesterLine("gmsecutestbase10-detect.txt"))
                Assert.True(driver.Detect(line.Port));
            Assert.Equal("38400", found.BaudRate);
            Assert.Equal("Gossen Metrawatt GmbH", driver.DeviceInfo.DeviceBrand);
            Assert.Equal("SecuTest S4 BASE10", driver.DeviceInfo.DeviceType);
            Assert.Equal("S4-000815", driver.DeviceInfo.DeviceSerialNo);
            Assert.Equal("2021-01-15T08:00:00", driver.DeviceInfo.DeviceDateTime);
        }

        [Fact]
        public void NewFormatDownloadUsesInlineTextsTheDevicesCustomerAndRescaledLimits()
        {
            string received;
            var driver = Download("gmsecutestbase10-new.txt", out received);
            Assert.True(state.DownloadSuccessFull);
            Assert.Contains("FS:FILE:READ nand:0:\\locale\\Measure.xml\nIDN:GET:TYPE\nDATABASE:GET:DATA\n", received);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal(1, m1.Result);
            Assert.Equal("120", Value(m1, "PE resistance").Value);
            Assert.Equal("mOhm", Value(m1, "PE resistance").Unit);
            Assert.Equal(300, Value(m1, "PE resistance").UpperLimitValue.Value, 3);
            Assert.Equal(0.5, Value(m1, "Insulation").LowerLimitValue.Value, 6);
            Assert.Equal("Quay 12", ((MeasurementObject02)m1.Object).Address);
            Assert.Equal("2000", ((MeasurementObject02)m1.Object).Zipcode);
            Assert.Equal("Antwerp", ((MeasurementObject02)m1.Object).Place);
            Assert.Equal("DEV-77", m1.MeasurementDeviceTypeFieldValues.Single(f => f.ID == "1").Value);
            Assert.Equal(2, m2.Result);
            Assert.Equal("0.3", Value(m2, "Insulation").Value);
            Assert.Equal(0.5, Value(m2, "Insulation").LowerLimitValue.Value, 6);
        }

        [Fact]
        public void OldFormatDownloadScalesValuesAndNamesThemFromTheShippedTexts()
        {
            string received;
            var driver = Download("gmsecutestbase10-old.txt", out received);
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal(1, m1.Result);
            Assert.Equal("workshop", m1.Note);
            Assert.Equal(Message("Result_Passed"), Value(m1, "Visual inspection").Value);
            Assert.Equal("87", Value(m1, "Protective conductor resistance").Value);
            Assert.Equal(300, Value(m1, "Protective conductor resistance").UpperLimitValue);
            Assert.Equal(2, m1.ValueCount);
            Assert.Equal(2, m2.Result);
            Assert.Equal(Message("Result_Failed"), Value(m2, "Cable undamaged?").Value);
            Assert.Equal("> 20", Value(m2, "Insulation resistance").Value);
            Assert.Equal("MOhm", Value(m2, "Insulation resistance").Unit);
            Assert.Equal(1, Value(m2, "Insulation resistance").LowerLimitValue);
        }

        [Fact]
        public void SavedNewFormatWithoutTextsTakesTheShippedTextsAndTheWorstTuple()
        {
            var driver = new GMSecutestBase10();
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("gm1-base10-new.xml"))));
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal(1, m1.Result);
            Assert.Equal(new[] { "Plug intact?", "Insulation resistance" }, m1.Values.Select(v => v.Question));
            Assert.Equal("12.4", m1.Values[1].Value);
            Assert.Equal("School", ((MeasurementObject02)m1.Object).Relation_Name);
            Assert.Equal(3, m2.Result);
            Assert.Equal("> 19.99", Value(m2, "Protective conductor resistance").Value);
        }

        [Theory]
        [InlineData("silent.txt")]
        [InlineData("gmsecutestbase10-stops.txt")]
        public void ASilentTesterFailsTheDownload(string script)
        {
            typeof(GMSecutestBase10).GetField("xmllanguagelist", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var driver = new GMSecutestBase10();
            InstrumentEventArgs complete = null;
            driver.DownloadMeasurementsComplete += (s, e) => complete = e;
            // A download that would not end by itself is interrupted after 30 s, and then reports no completion.
            using (var stop = new System.Windows.Forms.Timer { Interval = 30000 })
            using (var line = new TesterLine(script))
            {
                stop.Tick += (s, e) => driver.Interrupt();
                stop.Start();
                driver.DownloadMeasurements(line.Port);
            }
            Assert.False(complete.DownloadSuccessFull);
            Assert.Equal(Message("S2100"), driver.LastException.Message);
        }

        [Fact]
        public void BadSavedDownloadsGiveTheirStateCode()
        {
            var driver = new GMSecutestBase10();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            Assert.False(driver.ProcessDownloadedData(" "));
            Assert.Equal("2108", processed.StateMessage);
            Assert.False(driver.ProcessDownloadedData("<SECUTEST><TREE></SECUTEST>"));
            Assert.Equal("2103", processed.StateMessage);
            Assert.False(driver.ProcessDownloadedData("<SECUTEST><TESTEQUIPMENTLIST><TESTEQUIPMENT serialno=\"1\" firmware=\"01.07.000\"/></TESTEQUIPMENTLIST><TREE/></SECUTEST>"));
            Assert.Equal(string.Format(Message("FirmwareNotSupported"), "01.07.000", "SECUTEST-BASE10"), driver.LastException.Message);
        }
    }
}

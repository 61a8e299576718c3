using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// The Gossen Metrawatt Profitest M drivers against the stand-in scripts
    /// stubs/testers/gmprofitestmbase-*.txt (records in gmprofitestmbase-download.xml next to them)
    /// and the saved results tests/data/gm1-mbase-import.xml, whose records give the values asserted
    /// here.
    /// </summary>
    public class GossenMBaseTests
    {
        private static string Message(string name)
        {
            return new ResourceManager("Selvivo.Instruments.Resources.Messages", typeof(Instrument).Assembly).GetString(name);
        }

        private static IMeasurementDataItem Item(Instrument driver, string id)
        {
            return driver.MeasuredDataItems.Single(i => i.ID == id);
        }

        private static GMProfitestMBase Import()
        {
            var driver = new GMProfitestMBase();
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("gm1-mbase-import.xml"))));
            return driver;
        }

        [Fact]
        public void DetectReadsTheIdentityOfATesterWithTheDriversTypeWord()
        {
            var driver = new GMProfitestMTechPlus();
            using (var line = new TesterLine("gmprofitestmbase-detect.txt"))
                Assert.True(driver.Detect(line.Port));
            Assert.Equal("GOSSEN METRAWATT", driver.DeviceInfo.DeviceBrand);
            Assert.Equal("PROFITEST MTECH+", driver.DeviceInfo.DeviceType);
            Assert.Equal("MT-440021", driver.DeviceInfo.DeviceSerialNo);
            Assert.Equal("14.05.2021", driver.DeviceInfo.DeviceDateTime);
        }

        [Fact]
        public void ATesterOfAnotherTypeEndsTheSearchAtOnce()
        {
            var driver = new GMProfitestIntro();
            ScanningDeviceFinishedEventArgs search = null;
            driver.ScanningDeviceFinished += (s, e) => search = search ?? e;
            using (var line = new TesterLine("gmprofitestmbase-detect.txt"))
            {
                Assert.False(driver.Detect(line.Port));
                Assert.Equal("IDN:GET:TYPE\n", line.Received);
            }
            Assert.Equal(Message("S2112"), search.Exception.Message);
        }

        [Fact]
        public void DownloadBuildsTheTreeWithItsMeasurements()
        {
            var driver = new GMProfitestMBase();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("gmprofitestmbase-download.txt"))
            {
                driver.DownloadMeasurements(line.Port);
                Assert.Equal("IDN:GET:TYPE\nXML:GET:ALL\n", line.Received);
            }
            Assert.True(processed.DownloadSuccessFull);
            Assert.Equal(6, driver.MeasuredDataItems.Count);
            Assert.Equal("30", Item(driver, "R1").Properties.Single(p => p.Tag == "nominalfaultcurrent").Value);
            IMeasurementDataItem circuit = Item(driver, "K3");
            Assert.Same(Item(driver, "R1"), circuit.ParentItem);
            IReadInMeasurement m1 = circuit.Measurements[0], m2 = circuit.Measurements[1];
            Assert.Equal("J. de Vries", m1.Inspector);
            Assert.Equal(1, m1.Values[0].Passed);
            Assert.Equal("0.21", m1.Values[0].Value);
            Assert.Equal("A", m2.Parameters.Single().Value);
            Assert.Equal("0.8", m2.Values[0].Value);
            Assert.Equal("MOhm", m2.Values[0].Unit);
            Assert.Equal(2, m2.Values[0].Passed);
            Assert.Equal("ok", m2.Verifications.Single().Value);
        }

        [Fact]
        public void ImportedResultsWithoutEquipmentGoUnderADummy()
        {
            var driver = Import();
            IReadInMeasurement zln = Item(driver, "E5").Measurements.Single();
            Assert.Equal("0.46", zln.Values[0].Value);
            Assert.Equal("1.44", zln.Values[0].UpperLimit);
            Assert.Equal("C20", Item(driver, "E5").ParentItem.ID);
            Assert.Equal("310", Item(driver, "DUMMY").Measurements.Single().Values[0].Value);
        }

        [Fact]
        public void UploadSendsWellFormedXmlLineByLineAndReportsTheTestersCount()
        {
            var driver = Import();
            DeviceUploadingFinishedEventArgs finished = null;
            driver.DeviceUploadingFinished += (s, e) => finished = e;
            string received;
            using (var line = new TesterLine("gmprofitestmbase-upload.txt"))
            {
                driver.UploadResults(line.Port, driver.MeasuredDataItems.Cast<object>().ToList());
                received = line.Received;
            }
            Assert.True(finished.Successful);
            Assert.Equal(11, finished.TotalCount);
            int start = received.IndexOf("XML:SET:DATABASE\n") + "XML:SET:DATABASE\n".Length;
            var sent = new XmlDocument();
            sent.LoadXml(received.Substring(start, received.IndexOf("XML:GET:LINES\n") - start));
            Assert.Equal("Sports & Play Hall", sent.SelectSingleNode("/PROFITEST_M/DATABASE/CUSTOMER/@txt").Value);
            Assert.Equal("1.5", sent.SelectSingleNode("//ELECTRICALEQUIPMENT[@id='E5']/@crosssection").Value);
        }

        [Fact]
        public void ASilentTesterIsReportedAsNotFound()
        {
            var driver = new GMProfitestMxtra();
            InstrumentEventArgs complete = null;
            driver.DownloadMeasurementsComplete += (s, e) => complete = e;
            using (var line = new TesterLine("silent.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.False(complete.DownloadSuccessFull);
            Assert.Equal(Message("S2104"), driver.LastException.Message);
        }

        [Fact]
        public void EmptyOrMalformedImportsGiveTheirStateCode()
        {
            var driver = new GMProfitestMBase();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            Assert.False(driver.ProcessDownloadedData(""));
            Assert.Equal("2108", processed.StateMessage);
            Assert.False(driver.ProcessDownloadedData("<PROFITEST_M><DATABASE>"));
            Assert.Equal("2103", processed.StateMessage);
            Assert.StartsWith(Message("S2103"), driver.LastException.Message);
        }
    }
}

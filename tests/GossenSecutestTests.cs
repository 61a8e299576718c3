using System.IO;
using System.Linq;
using System.Text;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// The Gossen Metrawatt Secutest family against the stand-in scripts stubs/testers/secutest*.txt
    /// and the saved downloads tests/data/gm1-secutest-*.txt, whose records give the values asserted
    /// here.
    /// </summary>
    public class GossenSecutestTests
    {
        /// <summary>Shows the state code the driver keeps for its events.</summary>
        private class Probe : Secutest
        {
            public string State { get { return _eventArgs.StateMessage; } }
        }

        private static InstrumentEventArgs state;

        private static T Download<T>(string script, out string received) where T : Instrument, new()
        {
            T driver = new T();
            state = null;
            driver.DownloadMeasurementsComplete += (s, e) => state = e;
            using (var line = new TesterLine(script))
            {
                driver.DownloadMeasurements(Measurement.ObjectTypes.FM_Device, line.Port, "", Instrument.DownloadTypes.Measurements);
                received = line.Received;
            }
            return driver;
        }

        private static Probe Parse(string file)
        {
            var driver = new Probe();
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(TesterLine.Data(file), Encoding.Default), ""));
            return driver;
        }

        /// <summary>Every value stored under code, '|' between repeats.</summary>
        private static string V(Measurement m, int code)
        {
            return string.Join("|", m.Values.TakeWhile(v => v != null).Where(v => v.Code == code).Select(v => v.Value));
        }

        [Fact]
        public void DetectTakesTheNameAndForAPsiTesterItsMemory()
        {
            var driver = new SecutestSIII();
            using (var line = new TesterLine("secutest-psi.txt"))
                Assert.True(driver.Detect(line.Port));
            Assert.Equal("SECUTEST PSI", driver.DeviceInfo.DeviceName);
            Assert.Equal("SECUTEST-SIII", driver.DeviceInfo.DeviceType);
            Assert.Equal("03.04.2021", driver.DeviceInfo.DeviceDateTime);
            Assert.Equal("0123", driver.DeviceInfo.MemoryUse);
            Assert.Equal("0002", driver.DeviceInfo.MeasurementCount);
        }

        [Fact]
        public void PrxDownloadJoinsTheThreePartsIntoOneRecord()
        {
            string received;
            var driver = Download<SecutestNL10>("secutest.txt", out received);
            Assert.True(state.DownloadSuccessFull);
            Assert.EndsWith("prx?x$35\rprx?y$36\rprx?z$37\r", received);
            Assert.Equal(1, driver.MeasurementCount);
            Measurement m = driver.Measurements[0];
            Assert.Equal(1, m.Valid);
            Assert.Equal(1, m.Result);
            Assert.Equal("0.15", V(m, 37));
            Assert.Equal("231", V(m, 38));
            Assert.Equal("12.5", V(m, 53));
            Assert.Equal("0.48", V(m, 69));
            Assert.Equal("2", V(m, 468));
        }

        [Fact]
        public void ProDownloadIsTheFallbackWhenTheTesterRefusesPrx()
        {
            string received;
            var driver = Download<Secutest>("secutest-pro.txt", out received);
            Assert.True(state.DownloadSuccessFull);
            Assert.EndsWith("prx?x$35\rPROx?\r", received);
            Measurement m = driver.Measurements[0];
            Assert.Equal(1, m.Valid);
            Assert.Equal(0, m.Result);
            Assert.Equal("0.42", V(m, 1));
            Assert.Equal("0.95", V(m, 4));
            Assert.Equal(V(m, 17).Replace(".", "-"), m.Date);
        }

        [Fact]
        public void PsiDownloadGivesOneMeasurementPerRecord()
        {
            string received;
            var driver = Download<SecutestNLW>("secutest-psi.txt", out received);
            Assert.True(state.DownloadSuccessFull);
            Assert.EndsWith("WER?\r", received);
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("05-03-2021", m1.Date);
            Assert.Equal("0.15", V(m1, 37));
            Assert.Equal(1, m1.Result);
            Assert.Equal("INV-0816", ((MeasurementObject02)m2.Object).ObjectID);
            Assert.Equal("3.50", V(m2, 39));
            Assert.Equal(0, m2.Result);
        }

        [Fact]
        public void SavedPrxDownloadFailsARecordWithHardwareFaultsAndKeepsNotes()
        {
            var driver = Parse("gm1-secutest-prx.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal(1, m1.Result);
            Assert.Equal("0.21", V(m1, 37));
            Assert.Equal("18.5", V(m1, 53));
            Assert.Equal("1", V(m1, 468));
            Assert.Equal("visual ok\r\ncable replaced\r\n", m1.Note);
            Assert.Equal("Rotterdam", ((MeasurementObject02)m1.Object).Place);
            Assert.Equal(0, m2.Result);
            Assert.Equal("Yes", V(m2, 131));
            Assert.Equal("Yes", V(m2, 466));
            Assert.Equal("EK 2000", m2.MeasurementDeviceTypeFieldValues.Single(f => f.ID == "3").Value);
        }

        [Fact]
        public void SavedProDownloadMapsFieldsToCodesOneToThirtySix()
        {
            var driver = Parse("gm1-secutest-pro.txt");
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal(">19.9", V(m1, 2));
            Assert.Equal("3-5-2021", m1.Date);
            Assert.Equal("14:10", m1.Time);
            Assert.Equal("INV-3001", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("new cord\r\n", m1.Note);
            Assert.Equal(1, m1.Result);
            Assert.Equal("4.10", V(m2, 4));
            Assert.Equal(0, m2.Result);
        }

        [Fact]
        public void DeleteIdentifiesTheTesterOnTheGivenPortAndClearsItsMemory()
        {
            var driver = new Secutest();
            using (var line = new TesterLine("secutest-delete.txt"))
            {
                Assert.True(driver.DeleteMeasurements(line.Port));
                Assert.Equal("IDN0?\rMEM!\r", line.Received);
            }
        }

        [Fact]
        public void ASilentTesterIsReportedAsNotFound()
        {
            string received;
            Download<Secutest>("silent.txt", out received);
            Assert.False(state.DownloadSuccessFull);
            Assert.Equal("2104", state.StateMessage);
        }

        [Fact]
        public void BadSavedDownloadsGiveTheirStateCodeOrAreRejected()
        {
            var driver = new Probe();
            Assert.False(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, "", ""));
            Assert.Equal("2108", driver.State);
            Assert.False(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, "001;0000;no dollar sign here", ""));
            Assert.Equal("2103", driver.State);

            string[] records = File.ReadAllText(TesterLine.Data("gm1-secutest-prx.txt"), Encoding.Default).Split('\r');
            string badChecksum = records[0].Substring(0, records[0].Length - 2) + "00";
            string unknownStatus = records[1].Substring(0, records[1].Length - 2).Replace(";4000000003000000000000000000000000000000;", ";40000000;");
            unknownStatus += (unknownStatus.Sum(c => c) % 256).ToString("X2");
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, badChecksum + "\r" + unknownStatus, ""));
            Assert.Equal(-1, driver.Measurements[0].Valid);
            Assert.Equal(-3, driver.Measurements[1].Valid);
            Assert.Equal(2, driver.MeasurementReject);
        }
    }
}

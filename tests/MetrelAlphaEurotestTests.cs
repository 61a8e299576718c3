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
    /// Metrel AlphaGT (Lite, Pro), Eurotest XE and Eurotest XA: the jobs over a pty to the tester
    /// stand-in (stubs/testers/metrel-alphagt*.txt, metrel-eurotestxe*.txt, metrel-eurotestxa*.txt)
    /// and on saved downloads (tests/data/alpha-*).
    /// </summary>
    public class MetrelAlphaEurotestTests
    {
        private static string Value(Measurement m, int code)
        {
            return m.Values.TakeWhile(v => v != null).First(v => v.Code == code).Value;
        }

        private static IMeasurementDataItem Child(IMeasurementDataItem item, string id)
        {
            return item.Childs.Single(c => c.ID == id);
        }

        /// <summary>"descr=value unit limits lower..upper" of each value of a read-in measurement.</summary>
        private static string[] Values(IReadInMeasurement m)
        {
            return m.Values.Select(v => v.Descr + "=" + v.Value + " " + v.Unit + " " + v.LowerLimit + ".." + v.UpperLimit).ToArray();
        }

        [Fact]
        public void AlphaGTDownloadParsesRecords()
        {
            var driver = new MetrelAlphaGT();
            using (var line = new TesterLine("metrel-alphagt.txt"))
            {
                driver.DownloadMeasurements(Measurement.ObjectTypes.FM_Device, line.Port, "", Instrument.DownloadTypes.Measurements);
                Assert.Equal("MRDMWHMNUMSSMREMREMREMEX", line.Received);
            }
            Assert.Equal(new[] { "ALPHA GT", "AG-4711", "2" }, new[] { driver.DeviceInfo.DeviceType, driver.DeviceInfo.DeviceSerialNo, driver.DeviceInfo.MeasurementCount });
            Assert.Equal(2, driver.MeasurementCount);
            Measurement first = driver.Measurements[0], second = driver.Measurements[1];
            Assert.Equal(new object[] { 1, "03.05.2024", "ok", "PAT-0101", "Workshop 2", "TC7", "0.18", "1.25", "Yes" },
                new object[] { first.Result, first.Date, first.Note, ((MeasurementObject02)first.Object).ObjectID, Value(first, 669), Value(first, 656), Value(first, 657), Value(first, 663), Value(first, 668) });
            Assert.Equal(new object[] { 2, "PAT-0102", "310", "0.75", "No" },
                new object[] { second.Result, Value(second, 670), Value(second, 659), Value(second, 667), Value(second, 668) });
        }

        [Fact]
        public void AlphaGTDownloadFromASilentTesterEndsAfterItsTimeout()
        {
            var driver = new MetrelAlphaGT();
            ScanningDeviceFinishedEventArgs finished = null;
            driver.ScanningDeviceFinished += (s, e) => finished = e;
            using (var line = new TesterLine("silent.txt"))
                driver.DownloadMeasurements(Measurement.ObjectTypes.FM_Device, line.Port, "", Instrument.DownloadTypes.Measurements);
            Assert.False(finished.Successful);
        }

        [Theory]
        [InlineData(typeof(MetrelAlphaGT), "")]
        [InlineData(typeof(MetrelAlphaGTLite), "1=PAT-0201")]
        [InlineData(typeof(MetrelAlphaGTPro), "1=Lab 2=PAT-0201 3=SN-9101")]
        public void AlphaGTParsesSavedDownloadPerModel(Type model, string fields)
        {
            var driver = (MetrelAlphaGT)Activator.CreateInstance(model);
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(TesterLine.Data("alpha-alphagt.txt"), driver.TextEncoding), ""));
            Assert.Equal(2, driver.MeasurementCount);
            Measurement first = driver.Measurements[0], second = driver.Measurements[1];
            Assert.Equal(fields, string.Join(" ", first.MeasurementDeviceTypeFieldValues.Select(f => f.ID + "=" + f.Value)));
            Assert.Equal(new object[] { 1, "12.5", "0.31", "Yes" }, new object[] { first.Result, Value(first, 658), Value(first, 665), Value(first, 668) });
            // A result flag other than 0x01 fails; the R field with code 8 and the X field are skipped.
            Assert.Equal(new object[] { 2, "plug loose", "0.02", "No" }, new object[] { second.Result, second.Note, Value(second, 661), Value(second, 668) });
            Assert.Equal(new int?[] { 656, 669, 670, 671, 661, 668 }, second.Values.TakeWhile(v => v != null).Select(v => v.Code));
        }

        [Fact]
        public void AlphaGTRejectsEmptyInput()
        {
            var driver = new MetrelAlphaGT();
            bool processed = false;
            driver.ProcessingComplete += (s, e) => processed = true;
            Assert.False(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, "", ""));
            Assert.False(processed);
            Assert.Equal(0, driver.MeasurementCount);
        }

        [Fact]
        public void EurotestXEDetectReadsTesterIdentity()
        {
            var driver = new MetrelEurotestXE();
            ScanningDeviceFinishedEventArgs found = null;
            driver.ScanningDeviceFinished += (s, e) => found = found ?? e;
            using (var line = new TesterLine("metrel-eurotestxe.txt"))
                Assert.True(driver.Detect(line.Port));
            Assert.Equal("115200", found.BaudRate);
            Assert.Equal(new[] { "EUROTEST XE", "EUROTEST XE", "XE-2024-07" }, new[] { driver.DeviceInfo.DeviceType, driver.DeviceInfo.DeviceName, driver.DeviceInfo.DeviceSerialNo });
            // The tester's name goes to DeviceInfo.DeviceType (shown by ToString); the driver's own id stays.
            Assert.Equal("EUROTEST XE", driver.ToString().Split('\r')[2]);
            Assert.Equal("EUROTESTXE", driver.DeviceType);
        }

        [Fact]
        public void EurotestXEDownloadBuildsTree()
        {
            var driver = new MetrelEurotestXE();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("metrel-eurotestxe.txt"))
            {
                driver.DownloadMeasurements(line.Port);
                Assert.EndsWith("MRD\nMNU\nMRE\nMRE\nMRE\nMEX\n", line.Received.Replace("\r\n", "\n"));
            }
            Assert.True(processed.DownloadSuccessFull);
            IMeasurementDataItem root = driver.MeasuredDataItems[0];
            Assert.Equal("EUROTESTXE", root.ID);
            IMeasurementDataItem distribution = Child(Child(Child(root, ""), "2"), "1");
            Assert.Equal(new[] { "5", "134" }, distribution.Childs.Select(c => c.ID));
            IReadInMeasurement insulation = Child(distribution, "5").Measurements.Single(), shortCircuit = Child(distribution, "134").Measurements.Single();
            // The records carry no pass state of their own.
            Assert.Equal(new[] { 0, 0 }, new[] { insulation.Passed, shortCircuit.Passed });
            Assert.Equal(new[] { "310.5 MOhm", "500 V" }, insulation.Values.Select(v => v.Value + " " + v.Unit));
            Assert.Equal(new[] { "0.38 Ohm", "605 A", "1.5 Ohm" }, shortCircuit.Values.Select(v => v.Value + " " + v.Unit));
        }

        [Fact]
        public void EurotestXEImportsSavedText()
        {
            var driver = new MetrelEurotestXE();
            SupportedImportFileExtension txt = driver.SupportedImportFileExtensions.Single();
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("alpha-eurotestxe.txt"), txt.FileEncoding)));
            IMeasurementDataItem distribution = Child(Child(Child(driver.MeasuredDataItems[0], ""), "3"), "4");
            Assert.Equal(new[] { "24.5 ms", "28 mA" }, Child(distribution, "1").Measurements.Single().Values.Select(v => v.Value + " " + v.Unit));
            Assert.Equal(new[] { "0.92 Ohm", "250 A" }, Child(distribution, "2").Measurements.Single().Values.Select(v => v.Value + " " + v.Unit));
            // A Zrs record (type 30): function 25, the short-circuit current, goes to the _Ik fields.
            IReadInMeasurementValue ik = Child(distribution, "3").Measurements.Single().Values[1];
            Assert.Equal(new object[] { "510 A", MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal_Ik, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik },
                new object[] { ik.Value + " " + ik.Unit, ik.UseAsDistributionValue, ik.UseAsDistributionGroupValue });
        }

        [Theory]
        [InlineData("metrel-eurotestxa.txt", "256000")]
        [InlineData("metrel-eurotestxa-115200.txt", "256000 115200")]
        public void EurotestXADetectTries256000Then115200(string script, string rates)
        {
            var driver = new MetrelEurotestXA();
            var tried = new List<string>();
            driver.ScanningDevice += (s, e) => tried.Add(e.BaudRate);
            using (var line = new TesterLine(script))
                Assert.True(driver.Detect(line.Port));
            Assert.Equal(rates, string.Join(" ", tried));
            Assert.Equal(int.Parse(tried.Last()), driver.DeviceInfo.BaudRate);
            Assert.Equal(new[] { "EUROTEST XA", "MI3105", "31050815", "2" }, new[] { driver.DeviceInfo.DeviceName, driver.DeviceInfo.DeviceType, driver.DeviceInfo.DeviceSerialNo, driver.DeviceInfo.MeasurementCount });
        }

        [Fact]
        public void EurotestXADownloadBuildsTree()
        {
            var driver = new MetrelEurotestXA();
            InstrumentEventArgs processed = null;
            driver.ProcessingComplete += (s, e) => processed = e;
            using (var line = new TesterLine("metrel-eurotestxa.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.True(processed.DownloadSuccessFull);
            IMeasurementDataItem hall = driver.MeasuredDataItems[0].Childs.Single(), board = hall.Childs.Single();
            Assert.Equal(new[] { "Hall 3", "Board 7" }, new[] { hall.Descr, board.Descr });
            Assert.IsType<MetrelEurotestXA.MetrelEuroTestXABlockMeasurementDataItem>(board);
            IReadInMeasurement insulation = board.Measurements.Single(), continuity = hall.Measurements.Single();
            Assert.Equal(new object[] { 1, "A. Kovac", new DateTime(2025, 3, 21, 9, 15, 0) }, new object[] { insulation.Passed, insulation.Inspector, insulation.Testdate });
            // The insulation resistance comes in Ohm and is shown in MOhm, its limit too.
            Assert.Equal(new[] { "Test voltage=250 V ..", "R L-N=480 MOhm 0.5..", "Um L-N=262 V .." }, Values(insulation));
            Assert.Equal(2, continuity.Passed);
            Assert.Equal(new[] { "R=3.15 Ohm ..2", "R+=3.12 Ohm ..2", "R-=3.18 Ohm ..2" }, Values(continuity));
        }

        [Fact]
        public void EurotestXAImportsXml()
        {
            var driver = new MetrelEurotestXA();
            SupportedImportFileExtension xml = driver.SupportedImportFileExtensions.Single();
            Assert.True(driver.ProcessDownloadedData(File.ReadAllText(TesterLine.Data("alpha-eurotestxa.xml"), xml.FileEncoding)));
            IMeasurementDataItem workshop = driver.MeasuredDataItems[0].Childs.Single();
            Assert.IsType<MetrelEurotestXA.MetrelEuroTestXARoomMeasurementDataItem>(workshop);
            Assert.Equal(new[] { "RCD 1", "Fuse F2" }, workshop.Childs.Select(c => c.Descr));
            IReadInMeasurement lineToLine = workshop.Childs[0].Measurements.Single(), linePe = workshop.Childs[1].Measurements.Single();
            Assert.Equal(new[] { "Test voltage=1000 V ..", "R L1-L2=1250 MOhm 2..", "Um L1-L2=1040 V .." }, Values(lineToLine));
            Assert.Equal(new object[] { 2, "D. Kranjc", "R L-PE=0.75 MOhm 1.." }, new object[] { linePe.Passed, linePe.Inspector, Values(linePe)[1] });
        }

        [Fact]
        public void EurotestXAUploadsStructureBuiltWithGetInstanceOf()
        {
            var driver = new MetrelEurotestXA();
            var root = new SystemRootMeasurementDataItem(driver, "");
            Func<int, IMeasurementDataItem, string, IMeasurementDataItem> add = (type, parent, name) =>
            {
                IMeasurementDataItem item = driver.GetInstanceOf(driver.SupportedMeasuredDataItemTypes.Single(t => t.AutoID == type), parent);
                item.Descr = name;
                return item;
            };
            IMeasurementDataItem floor = add(2, root, "Hall 3");
            add(5, floor, "Board 7");
            add(1, floor, "Socket row north");
            DeviceUploadingFinishedEventArgs finished = null;
            var messages = new List<string>();
            driver.DeviceUploadingFinished += (s, e) => finished = e;
            driver.DeviceUploading += (s, e) => messages.Add(e.Message);
            using (var line = new TesterLine("metrel-eurotestxa-upload.txt"))
            {
                driver.UploadResults(line.Port, new List<object> { root, floor });
                string nl = Environment.NewLine, tail = "0000000000FFFFFFFFFFFFFFFFFFFF" + nl;
                Assert.EndsWith("MNS" + nl + "MCM" + nl + "MAS" + nl + "0\rFFFF\rFFFF\rHall 3\r0B" + tail + "MAS" + nl + "1\r0\rFFFF\rBoard 7\r02" + tail
                    + "MAS" + nl + "2\r0\r1\rSocket row north\r01" + tail + "MEX" + nl, line.Received);
            }
            Assert.True(finished.Successful);
            Assert.Equal(3, finished.TotalCount);
            Assert.Contains(messages, m => m != null && m.Contains("100"));
        }

        [Fact]
        public void EurotestXESilentTesterEndsWithNoTesterFound()
        {
            var driver = new MetrelEurotestXE();
            InstrumentEventArgs complete = null;
            driver.DownloadMeasurementsComplete += (s, e) => complete = e;
            using (var line = new TesterLine("silent.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.False(complete.DownloadSuccessFull);
            Assert.Equal("No tester was found.", driver.LastException.Message);
        }

        [Fact]
        public void EurotestXASilentTesterEndsWithState2104()
        {
            var driver = new MetrelEurotestXA();
            InstrumentEventArgs complete = null;
            driver.DownloadMeasurementsComplete += (s, e) => complete = e;
            using (var line = new TesterLine("silent.txt"))
                driver.DownloadMeasurements(line.Port);
            Assert.False(complete.DownloadSuccessFull);
            Assert.Equal("2104", complete.StateMessage);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    /// <summary>
    /// The file importers (NieafSafetyPAT3140 .gar, NieafEazyPAT3140Usb and MeggerPAT410 .csv through
    /// IDownloadFile, Fluke6500/6500II .csv through ProcessDownloadedData, EUL .eul through
    /// GetMeasurements) on the files tests/data/imports-*, whose records give the values asserted here.
    /// </summary>
    public class FileImportTests
    {
        /// <summary>Imports file as the host does (IDownloadFile); returns the ProcessingComplete arguments.</summary>
        private static InstrumentEventArgs Import(Instrument driver, string file)
        {
            InstrumentEventArgs state = null;
            driver.ProcessingComplete += (s, e) => state = e;
            ((IDownloadFile)driver).DownloadFile(file);
            return state;
        }

        private static IEnumerable<MeasurementValue> Values(Measurement m)
        {
            return m.Values.TakeWhile(v => v != null);
        }

        private static string V(Measurement m, int code)
        {
            return string.Join("|", Values(m).Where(v => v.Code == code).Select(v => v.Value));
        }

        private static MeasurementValue Q(Measurement m, string question)
        {
            return Values(m).Single(v => v.Question == question);
        }

        private static string Field(Measurement m, string id)
        {
            return m.MeasurementDeviceTypeFieldValues.Single(f => f.ID == id).Value;
        }

        private static string TempDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "imports-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        [Fact]
        public void SafetyPat3140GarGivesRecordsAndTheImageStoredInItsSubFolder()
        {
            string dir = TempDir();
            try
            {
                var driver = new NieafSafetyPAT3140 { TemporaryImageLocation = dir };
                InstrumentEventArgs state = Import(driver, TesterLine.Data("imports-safetypat3140.gar"));
                Assert.True(state.DownloadSuccessFull);
                Assert.Equal(2, state.MeasurementCount);
                Assert.Equal("SafetyPAT 3140", driver.DeviceInfo.DeviceType);
                Assert.Equal("SP-0042", driver.DeviceInfo.DeviceSerialNo);

                Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
                var o1 = (MeasurementObject02)m1.Object;
                Assert.Equal(new[] { "LAMP-07", "Bureaulamp", "KANTOOR", "ZAAL2" }, new[] { o1.ObjectID, o1.ObjectDescription, o1.L0, o1.L1 });
                Assert.Equal(1, m1.Result);
                Assert.Equal(new DateTime(2023, 11, 21, 14, 5, 9), DateTime.Parse(m1.Date).Add(TimeSpan.Parse(m1.Time)));
                Assert.Equal("0.08", V(m1, 985));
                Assert.Equal(">19.9", V(m1, 997));
                Assert.Equal("Pass", V(m1, 1002));
                Assert.Equal("controle ok", Field(m1, "4"));
                Assert.Equal("snoer nieuw", Field(m1, "5"));
                MeasurementImage image = Assert.Single(m1.MeasurementImages);
                Assert.Equal(Path.Combine(dir, "images", "KANTOOR_ZAAL2_LAMP-07_2023-11-21-14-05-09_2023-11-21-14-05-09_1.jpg"), image.ImagePath);
                Assert.False(image.IsObjectImage);
                Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, File.ReadAllBytes(image.ImagePath));

                Assert.Equal("BOOR-11", ((MeasurementObject02)m2.Object).ObjectID);
                Assert.Equal(2, m2.Result);
                Assert.Equal("1.85", V(m2, 985));
                Assert.Equal("Live and neutral reversed", V(m2, 1002));
                Assert.Equal("Failed", V(m2, 984));
                Assert.Empty(m2.MeasurementImages);
                Assert.False(File.Exists(Path.Combine(dir, "TestResults.sss")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SafetyPat3140FileWithoutGarMagicIsNotUnpacked()
        {
            string dir = TempDir();
            try
            {
                var driver = new NieafSafetyPAT3140 { TemporaryImageLocation = dir };
                InstrumentEventArgs state = null;
                driver.ProcessingComplete += (s, e) => state = e;
                var e1 = Assert.Throws<FileNotFoundException>(() => driver.DownloadFile(TesterLine.Data("imports-pat410.csv")));
                Assert.EndsWith("TestResults.sss", e1.FileName);
                Assert.Null(state);
                Assert.Empty(Directory.GetFileSystemEntries(dir));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void EazyPat3140UsbCsvGivesOneMeasurementPerRow()
        {
            var driver = new NieafEazyPAT3140Usb();
            InstrumentEventArgs state = Import(driver, TesterLine.Data("imports-eazypat3140usb.csv"));
            Assert.True(state.DownloadSuccessFull);
            // The second row has one cell more than the header: it is rejected and the rows after it are read.
            Assert.Equal(new[] { 3, 1 }, new[] { state.MeasurementCount, driver.MeasurementReject });
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("T-0101", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("T-0101", Field(m1, "1"));
            Assert.Equal("04-09-2023", m1.Date);
            Assert.Equal(Measurement.ResultCodes.Passed, m1.Result);
            Assert.Equal("snoer vervangen", m1.Note);
            Assert.Equal(">100 MOhm", Q(m1, "Isolatie Weerstand").Value + " " + Q(m1, "Isolatie Weerstand").Unit);
            Assert.Equal(Measurement.ResultCodes.Failed, m2.Result);
            Assert.Equal("1.45 Ohm", Q(m2, "Aarde").Value + " " + Q(m2, "Aarde").Unit);
            Assert.Equal("Fout", Q(m2, "Aarde resultaat").Value);
            Assert.DoesNotContain(Values(m2), v => v.Question == "Aarde Eenheid");
            // The third row's empty earth and note cells give no values.
            Assert.Equal(new[] { "Testobject nummer", "Omschrijving", "Locatie", "Laatste Testdatum", "Laatste Testresultaat", "Isolatie Weerstand", "Isolatie resultaat" },
                Values(driver.Measurements[2]).Select(v => v.Question));
        }

        [Fact]
        public void MeggerPat410CsvReportsItsMeasurementCount()
        {
            var driver = new MeggerPAT410();
            InstrumentEventArgs state = Import(driver, TesterLine.Data("imports-pat410.csv"));
            Assert.True(state.DownloadSuccessFull);
            Assert.Equal(2, state.MeasurementCount);
            Assert.Equal(2, state.Length);
            Assert.Equal("410-7781", driver.DeviceInfo.DeviceSerialNo);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("WS-031", Field(m1, "1"));
            Assert.Equal((int)Measurement.ResultTypes.OK, m1.Result);
            Assert.Equal("07/02/2024 13:12", m1.Date + " " + m1.Time);
            Assert.Equal("OK", Q(m1, "Visual Plug P/F").Value);
            Assert.Equal("45.2", Q(m1, "Insulation Measurement (M)").Value);
            Assert.Equal("OF-204", ((MeasurementObject02)m2.Object).ObjectID);
            Assert.Equal((int)Measurement.ResultTypes.Failed, m2.Result);
            Assert.Equal("Failed", Q(m2, "Visual Plug P/F").Value);
            // A quoted note with a comma stays one field.
            Assert.Equal("cracked case, loose plug", m2.Note);
        }

        [Fact]
        public void Fluke6500CsvGivesOneMeasurementPerLine()
        {
            var driver = new Fluke6500();
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(TesterLine.Data("imports-fluke6500.csv")), ""));
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("APP-0311", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal("BAKKERIJ", Field(m1, "2"));
            Assert.Equal("0.12 Ohm", Q(m1, "Rpe ").Value + " " + Q(m1, "Rpe ").Unit);
            Assert.Equal(">299 Mega Ohm", Q(m1, "Insulation resistance ").Value + " " + Q(m1, "Insulation resistance ").Unit);
            Assert.Equal("Class I", Q(m1, "Classification").Value);
            Assert.Equal(new[] { "0.35 mA", "Pass", "Pass" }, new[] { Q(m1, "Protective conductor current").Value + " " + Q(m1, "Protective conductor current").Unit, Q(m1, "IEC lead function test").Value, Q(m1, "IEC lead protective conductor test").Value });
            Assert.Equal("APP-0312", Field(m2, "1"));
            Assert.Equal("Fail", Q(m2, "Visual check").Value);
            Assert.Equal(new[] { Measurement.Results.Pass, Measurement.Results.Fail }, new[] { m1.Result, m2.Result });
            Assert.Equal("0.08 mA", Q(m2, "Touch current ").Value + " " + Q(m2, "Touch current ").Unit);
            Assert.Equal("isolatie laag", Q(m2, "Note").Value);
        }

        [Fact]
        public void Fluke6500IICsvFailsARecordWhoseReadingEndsInF()
        {
            var driver = new Fluke6500II();
            Assert.True(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(TesterLine.Data("imports-fluke6500ii.csv")), ""));
            Assert.Equal(2, driver.MeasurementCount);
            Measurement m1 = driver.Measurements[0], m2 = driver.Measurements[1];
            Assert.Equal("B-100", ((MeasurementObject02)m1.Object).ObjectID);
            Assert.Equal(Measurement.Results.Pass, m1.Result);
            Assert.Equal(new DateTime(2024, 5, 21), DateTime.Parse(m1.Date));
            Assert.Equal("0.07", Q(m1, "Protective conductor resistance").Value);
            Assert.Equal(">299", Q(m1, "Insulation resistance 500 V").Value);
            Assert.Equal("18ms", Q(m1, "RCD 30 mA").Value);
            Assert.Equal("B-101", Field(m2, "1"));
            Assert.Equal(Measurement.Results.Fail, m2.Result);
            Assert.Equal("0.4F Mega Ohm", Q(m2, "Insulation resistance 250 V").Value + " " + Q(m2, "Insulation resistance 250 V").Unit);
        }

        [Theory]
        [InlineData(typeof(Fluke6500), "imports-fluke6500ii.csv")]
        [InlineData(typeof(Fluke6500II), "imports-fluke6500.csv")]
        public void FlukeCsvWithoutItsRecordSeparatorIsRejected(Type type, string file)
        {
            var driver = (Instrument)Activator.CreateInstance(type);
            Assert.False(driver.ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(TesterLine.Data(file)), ""));
            Assert.Equal("The data from the tester could not be processed.", driver.LastException.Message);
            Assert.Equal(0, driver.MeasurementCount);
        }

        [Fact]
        public void EulGivesTheObjectsOfTheLocationWithRolledUpResults()
        {
            string message;
            List<EULMeasurement> list = new EUL().GetMeasurements(TesterLine.Data("imports-hal3.eul"), out message);
            Assert.Equal("", message);
            Assert.Equal(2, list.Count);
            Assert.Equal(new[] { "Hal 3/Wandcontactdoos A", "Hal 3/Verdeelkast B" }, list.Select(m => m.Location + "/" + m.Object));
            Assert.Equal(EULResult.Ok, list[0].Result);
            Assert.Equal(new DateTime(2024, 2, 2, 8, 40, 0), list[0].Date);
            Assert.Equal(EULResult.Failed, list[1].Result);
            Assert.Equal(new DateTime(2024, 3, 3, 9, 5, 0), list[1].Date);
            string nl = Environment.NewLine;
            Assert.StartsWith("Groep 1" + nl + "\tContinuity" + nl + "\t\tType\t200mA" + nl + "\t\tLimit\t2\tOhm" + nl + "\t\tR\t0.35\tOhm" + nl, list[0].Measurement);
            // Heating elements: field 8 is the N-PE test voltage; the LN/LPE pair has four values.
            Assert.Contains(nl + "\t\tR_NPE\t350000\tOhm" + nl + "\t\tUm_NPE\t498\tV" + nl, list[0].Measurement);
            Assert.EndsWith("\t\tR_LPE\t420000\tOhm" + nl + "\t\tUm_LN\t501\tV" + nl + "\t\tUm_LPE\t502\tV" + nl, list[0].Measurement);
            Assert.EndsWith("\tInsulation" + nl + "\t\tType\tLN" + nl + "\t\tUiso\t500\tV" + nl + "\t\tLimit\t1000000\tOhm" + nl + "\t\tR_LN\t480000\tOhm" + nl + "\t\tUm_LN\t505\tV" + nl, list[1].Measurement);
        }

        [Fact]
        public void EmptyFilesGiveNoMeasurements()
        {
            string empty = Path.GetTempFileName();
            try
            {
                string message;
                Assert.Null(new EUL().GetMeasurements(empty, out message));
                Assert.StartsWith("The file contains invalid data: ", message);

                foreach (Instrument driver in new Instrument[] { new NieafEazyPAT3140Usb(), new MeggerPAT410() })
                {
                    InstrumentEventArgs state = Import(driver, empty);
                    Assert.True(state.DownloadSuccessFull);
                    Assert.Equal(0, state.MeasurementCount);
                    Assert.Equal(0, driver.MeasurementCount);
                }

                Assert.False(new Fluke6500().ProcessDownloadedData(Measurement.ObjectTypes.FM_Device, File.ReadAllText(empty), ""));
            }
            finally
            {
                File.Delete(empty);
            }
        }
    }
}

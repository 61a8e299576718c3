/*
 * Handles the Fluke 6500 as an instrument that imports UTF-8 CSV text and parses it into
 * measurements. ProcessDownloadedData rejects empty text or text without the "APP" marker and
 * stops early for raw-data downloads. Otherwise it makes one Measurement per non-empty line and
 * passes each one to InstrumentFluke6500Protocol for parsing. It raises a progress event for each
 * line and one completion event with the count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selvivo.Instruments.Resources;
using SelvivoDbTypes = Selvivo.Instruments;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Fluke 6500
    /// </summary>
    [System.ComponentModel.Description("Fluke - 6500")]
    public class Fluke6500 : Instrument
    {
        private InstrumentProtocol protocol;
        private string measurementSeperator = string.Empty;

        public Fluke6500()
        {
            // Checked only for presence anywhere in the data; records are split on line breaks,
            // not on this marker.
            measurementSeperator = "APP";
            protocol = new InstrumentFluke6500Protocol();
            DeviceBrand = InstrumentBrands.Fluke;
            DeviceType = "Fluke-6500";
            SupportedImportFileExtensions.Add(new SupportedImportFileExtension(Messages.Instrument_TextFiles, "csv", Encoding.UTF8));
            


        }
       
      public override bool ProcessDownloadedData(SelvivoDbTypes.Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            if (data == null || data == "")
            {
                _eventArgs.StateMessage = "2108";
                return false;
            }

            ReceivedData = data;
            
            int MNo = 0;
            
            //Test for seperator
            if (!(data.Contains(measurementSeperator)))
            {
               _eventArgs.StateMessage = "2103";
               LastException = new Exception(Messages.S2103);
               return false;				//No seperator found
            }
            // Raw-data downloads stop after the marker check, so ReceivedData holds the text and
            // no measurements are built.
            if (DownloadType == DownloadTypes.RawData)
            { return true; }
            System.Collections.Generic.List<Measurement> measurements = new List<Measurement>();
            // Blank lines are dropped, so "r1\n\nr2" yields two measurements.
            var splitted = data.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string measurement in splitted)
            {
                Measurement meas = new Measurement(objectType);
                measurements.Add(meas);
                meas.Data = measurement;
                // The progress event fires before parsing, so handlers see the raw line with no
                // values yet.
                onProcessingData(new InstrumentEventArgs(0, MNo, meas));
                protocol.Process(meas, fieldSpecs);
                MNo++;

            }
            
            // MNo equals the number of lines processed and becomes MeasurementCount.
            meas = measurements.ToArray();
            MeasurementCount = MNo;
            onProcessingComplete(new InstrumentEventArgs(0, MNo));
            return true;
        }

       

        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            return true;
        }
   }
}

/*
 * Parses comma-separated text from the tester into Measurement objects. The constructor sets the
 * marker text that input must contain and creates the protocol object that fills each measurement.
 * ProcessDownloadedData rejects empty or unmarked input, and stops after storing the text when the
 * download type is raw data. Otherwise it turns each non-empty line into one Measurement, raising
 * a progress event per line and a completion event at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    [Description("Fluke 6500-II")]
    public class Fluke6500II : Instrument
    {
        readonly String measurementSeperator = string.Empty;

        private InstrumentProtocol protocol;

        public Fluke6500II() { 
      
            // Set default scanner values
            this.measurementSeperator = "SITE";

            this.protocol = new InstrumentFluke6500IIProtocol();
            this.DeviceBrand = InstrumentBrands.Fluke;
            this.DeviceType = "Fluke 6500-II";
            this.SupportedImportFileExtensions.Add(new SupportedImportFileExtension(Resources.Messages.Instrument_TextFiles, "csv", System.Text.Encoding.UTF8));
        }

        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            return true;
        }

        /// <inheritdoc />
        public override bool ProcessDownloadedData(Selvivo.Instruments.Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {

            if (data == null || data == "")
            {
                this._eventArgs.StateMessage = "2108";
                return false;
            }
            this.ReceivedData = data;
            int position = 0;
            // Input that has no SITE marker anywhere is rejected with a state message, and an
            // exception is stored in LastException.
            if (!data.Contains(measurementSeperator))
            {
                this._eventArgs.StateMessage = "2103";
                this.LastException = new Exception(Resources.Messages.S2103);
                return false;
            }

            // Added this in case we need to process a xml/json string in otherprotocols
            if (this.DownloadType == DownloadTypes.RawData)
            {
                return true;
            }
            List<Measurement> measarray = new List<Measurement>();
            // Splits on newline only and drops empty entries, so each non-blank line becomes one
            // Measurement.
            foreach (String s in data.Split(new Char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {

                Measurement m = new Measurement(objectType);
                measarray.Add(m);
                m.Data = s;
                // The progress event fires before Process fills the measurement, so handlers see
                // only its raw Data. position is the zero-based line index and ends up as the line
                // count.
                this.onProcessingData(new InstrumentEventArgs(0, position, m));
                this.protocol.Process(m, fieldSpecs);
                position++;
            }
            meas = measarray.ToArray();
            this.MeasurementCount = position;
            this.onProcessingComplete(new InstrumentEventArgs(0, position));
            return true;
        }
    }
}

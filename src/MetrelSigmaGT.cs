/*
 * Driver for the Metrel SigmaGT instrument that reuses the MetrelBetaGT base and swaps in its own
 * serial settings, type names and protocol parser. ProcessDownloadedData splits downloaded text
 * into lines, wraps each line as a device Measurement and parses it with the protocol. It then
 * raises the processing-complete event with the count.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    public partial class MetrelSigmaGT : MetrelBetaGT
    {
        internal InstrumentMetrelSigmaGTProtocol protocol;

        public MetrelSigmaGT()
        {
            port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);

            DeviceBrand = Instrument.InstrumentBrands.Metrel;

            protocol = new InstrumentMetrelSigmaGTProtocol();

            requesteddevicetype = "SigmaGT";
            DeviceType = "SIGMAGT";

            baud = new string[] { "9600", "19200", "38400", "115200" };
            threadsleeptime = new int[] { 1000, 600, 500, 400 };
        }

        ~MetrelSigmaGT()
        {
            if (port != null) { port.Close(); }
            port = null;
        }

        public override bool ProcessDownloadedData(string data)
        {
            int count = 0;

            // RemoveEmptyEntries drops blank lines, so "A\r\n\r\nB\r\n" yields two records.
            _measurements = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            meas = new Measurement[_measurements.Length];

            for (int i = 0; i < _measurements.Length; i++)
            {
                if (meas.Length == _measurements.Length)
                {
                    Measurement[] temp = new Measurement[meas.Length * 2];
                    meas.CopyTo(temp, 0);
                    meas = new Measurement[temp.Length];
                    temp.CopyTo(meas, 0);
                }

                meas[i] = new Measurement(Measurement.ObjectTypes.FM_Device);

                meas[i].Data = _measurements[i];

                // A record that fails parsing is still stored and counted; only MeasurementReject
                // records the failure.
                if (!protocol.Process(meas[i], "")) { MeasurementReject++; }

                // After the loop count equals the number of non-empty lines, or zero for empty
                // input.
                count = i + 1;
            }

            MeasurementCount = count;
            // ProcessingComplete tells listeners the records are parsed, as in MetrelBetaGT.
            _eventArgs.DownloadSuccessFull = true;
            // Length and MeasurementCount both include rejected records.
            _eventArgs.Length = count;
            _eventArgs.MeasurementCount = count;
            onProcessingComplete(_eventArgs);

            return true;
        }

        public override List<ITestFunction> GetTestFunctions()
        {
            return _testfunctions;
        }
    }
}

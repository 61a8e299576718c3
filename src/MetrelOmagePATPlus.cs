/*
 * Builds a serial instrument driver for the OmegaPAT-Plus and turns a downloaded text dump into
 * measurements. The constructor sets a 9600 baud, 8N1 port, the brand, the device type strings and
 * a protocol parser. ProcessDownloadedData makes one measurement per non-empty CRLF-separated line
 * and hands each to that parser. It then raises the processing-complete event and returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows.Forms;
using System.Diagnostics;

namespace Selvivo.Instruments
{
    [Description("Metrel - OmegaPAT-Plus")]
    public partial class MetrelOmagePATPlus : MetrelSigmaGT
    {
        internal InstrumentMetrelOmegaPATPlusProtocol protocol;
        public MetrelOmagePATPlus()
        {
            port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
            DeviceBrand = Instrument.InstrumentBrands.Metrel;
            protocol = new InstrumentMetrelOmegaPATPlusProtocol();

            requesteddevicetype = "OmegaPAT-Plus";
            DeviceType = "OmegaPAT-Plus";
            baud = new string[] { "9600", "19200", "38400", "115200" };
            threadsleeptime = new int[] { 1000, 600, 500, 400 };
        }
        /// <summary>
        /// Finalizer closes the port if one is still held, then drops the reference.
        /// </summary>
        ~MetrelOmagePATPlus()
        {
            if (port != null)
            {
                port.Close();
            }
            port = null;
        }

        public override bool ProcessDownloadedData(string data)
        {
         
            int count = 0;
         
            _measurements = (data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
            meas = new Measurement[_measurements.Length];
        
            for (int j = 0; j < _measurements.Length; j++)
            {
                // This holds only on the first pass, so the array is doubled once: 3 lines give 6
                // slots.
                if (meas.Length == _measurements.Length)
                {
                    Measurement[] tempmeas = new Measurement[meas.Length * 2];
                    meas.CopyTo(tempmeas, 0);
                    meas = new Measurement[tempmeas.Length];
                    tempmeas.CopyTo(meas, 0);
                }

                meas[j] = new Measurement(Measurement.ObjectTypes.FM_Device);
                meas[j].Data = _measurements[j];
           
                // A line the parser rejects is still stored and counted; only the reject tally
                // grows.
                if (!protocol.Process(meas[j],""))
                {
                    MeasurementReject++;
                }

                // Equals the line count after the loop, so empty data gives 0.
                count = j + 1;
        
            }
         
            MeasurementCount = count;
   
            _eventArgs.DownloadSuccessFull = true;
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

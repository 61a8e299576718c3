/*
 * Sets up a Metrel Multiservicer XA instrument on a port with serial settings and turns a
 * downloaded text dump into Measurement objects. The constructor fixes the port settings, the
 * device strings and the baud-rate table, and creates the protocol object that parses the records.
 * ProcessDownloadedData splits the dump into CRLF lines and picks a single-line or multi-line
 * layout from the first line. It hands the records to that protocol and counts rejects, then fills
 * the shared event arguments and raises the completion event. The two enums name character codes
 * found in R and F fields.
 */
namespace Selvivo.Instruments
{
    #region Metrel Beta Graphite Multiservicer XA

    public partial class MetrelMultiservicerXA : MetrelBetaGT
    {
        /// <summary>
        /// Created in the constructor and used by both layouts: Process reads one whole record per
        /// line, and ProcessHeaderLines reads a record spread over several lines.
        /// </summary>
        internal InstrumentMetrelMultiservicerXAProtocol protocol;

        /// <summary>
        /// Character codes the tester writes at index 1 of an "R" field of a record (see
        /// InstrumentMetrelMultiservicerXAProtocol). The first thirteen follow the stored ids:
        /// code n is stored as 800 + n (RESULT_SHORT_CIRCUIT_CURRENT, 8, as 896); the rest follow on
        /// in the order ProcessHeaderLines lists them.
        /// </summary>
        public enum MetrelMultiservicerXAMeasurementResult
        {
            /// <summary>
            /// Later members count up by one from 2, so RESULT_SUBCIRCUIT_CURRENT_A is 34;
            /// inserting a member shifts the code of every member after it.
            /// </summary>
            RESULT_RLO_OHM = 2,
            RESULT_RISO_ISOLATION,
            RESULT_LOOP_OHM,
            RESULT_ZS_OHM_L_N,
            RESULT_ZS_OHM_L_L,
            RESULT_RS_OHM_L_N,
            RESULT_SHORT_CIRCUIT_CURRENT,
            RESULT_FAULTLOOP_IMPEDANCE,
            RESULT_PROSPECTIVE_EARTH_FAULT_CURRENT,
            RESULT_NOMINAL_VOLTAGE,
            RESULT_MEASURED_VOLTAGE,
            RESULT_FREQUENCY,
            RESULT_TEMPERATURE_COEF,
            RESULT_TEMPERATURE,
            RESULT_LPLUS_STRAY_RESISTANCE,
            RESULT_MIN_NEUTR_TO_EARTH,
            RESULT_MAX_NEUTR_TO_EARTH,
            RESULT_COMP_VOLTAGE_L1_N,
            RESULT_COMP_VOLTAGE_L2_N,
            RESULT_COMP_VOLTAGE_L3_N,
            RESULT_COMP_VOLTAGE_L4_N,
            RESULT_ZL_ZN_OHM,
            RESULT_ZL_ZN_K_OHM,
            RESULT_EL_ZN_OHM,
            RESULT_RS_OHM,
            RESULT_IF_MA,
            RESULT_RISO_MA,
            RESULT_TRIPPING_DELAY_MS,
            RESULT_TRIPPING_CURRENT_MA,
            RESULT_SHORT_CIRCUIT_CURRENT_COMBINATION,
            RESULT_ZPHP_OHM,
            RESULT_SUBCIRCUIT_POWER_W,
            RESULT_SUBCIRCUIT_CURRENT_A
        }

        /// <summary>
        /// Character codes at index 1 of an "F" field of a record.
        /// </summary>
        public enum MetrelMultiservicerXAMeasurementFlags
        {
            FLAG_LIMIT_PASSED = 1
        }

        public MetrelMultiservicerXA()
        {
            port = new PelsalioPort("1", 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            DeviceBrand = Instrument.InstrumentBrands.Metrel;
            protocol = new InstrumentMetrelMultiservicerXAProtocol();
            requesteddevicetype = "Multiservicer XA";
            DeviceType = "MULTISERVICER-XA";
            // Both tables hold seven entries in the same order, so index 4 gives "19200" in one
            // and 1000 in the other.
            baud = new string[] { "1200", "2400", "4800", "9600", "19200", "38400", "115200" };
            threadsleeptime = new int[] { 1500, 1500, 1500, 1500, 1000, 500, 500 };
        }

        /// <summary>
        /// Closes the port, if one is set, when the object is collected, then drops the reference.
        /// </summary>
        ~MetrelMultiservicerXA()
        {
            if (port != null)
            {
                port.Close();
            }
            port = null;
        }

        public override bool ProcessDownloadedData(string data)
        {
            int measurementcnt = 0;
            // Empty lines, including the one left by a trailing CRLF, are dropped; if nothing
            // remains, meas keeps its previous value and the count reported below is zero.
            _measurements = data.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (_measurements.Length != 0)
            {
                // A first record with more than 20 NUL-separated fields after its first five
                // characters marks the single-line layout. Anything else is parsed as a multi-line
                // layout. A first line shorter than five characters is parsed as a multi-line layout.
                if (_measurements[0].Length >= 5 && _measurements[0].Substring(5).Split(new string[] { "\0" }, System.StringSplitOptions.None).Length > 20)
                {
                    meas = new Measurement[_measurements.Length];
                    for (int i = 0; i < _measurements.Length; i++)
                    {
                        if (meas.Length == _measurements.Length)
                        {
                            Measurement[] tmp = new Measurement[meas.Length * 2];
                            meas.CopyTo(tmp, 0);
                            meas = new Measurement[tmp.Length];
                            tmp.CopyTo(meas, 0);
                        }
                        // Every line becomes a Measurement even when Process rejects it; a reject
                        // only raises MeasurementReject, and measurementcnt ends equal to the line
                        // count.
                        meas[i] = new Measurement(Measurement.ObjectTypes.FM_Device);
                        meas[i].Data = _measurements[i];
                        if (!protocol.Process(meas[i], ""))
                            MeasurementReject++;
                        measurementcnt = i + 1;
                    }
                }
                else
                {
                    System.Collections.Generic.List<Measurement> list = new System.Collections.Generic.List<Measurement>();
                    Measurement tmpmeas = null;
                    int curline = 0;
                    for (; curline < (_measurements.Length) - 1; )
                    {
                        tmpmeas = new Measurement(Measurement.ObjectTypes.FM_Device);
                        if (!protocol.ProcessHeaderLines(tmpmeas, _measurements, curline, out curline))
                            MeasurementReject++;
                        // Rejected records are still added to the list and counted.
                        list.Add(tmpmeas);
                        measurementcnt++;
                    }
                    // The list is copied into an array of exactly its size.
                    meas = new Measurement[list.Count];
                    for (int i = 0; i < list.Count; i++)
                        meas[i] = list[i];
                }
            }

            MeasurementCount = measurementcnt;
            // Success is reported and true is returned whatever the reject count, including when
            // no lines were parsed.
            _eventArgs.DownloadSuccessFull = true;
            _eventArgs.Length = measurementcnt;
            _eventArgs.MeasurementCount = measurementcnt;
            onProcessingComplete(_eventArgs);
            return true;
        }

        public override System.Collections.Generic.List<ITestFunction> GetTestFunctions()
        {
            // Returns the field's list itself, so a caller that changes it changes this
            // instrument's list.
            return _testfunctions;
        }
    }

    #endregion 
}

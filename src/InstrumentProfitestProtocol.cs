using System.Runtime.InteropServices;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Parser of one PSI record: ';'-separated fields up to the '$' of the checksum. Field i is
    /// stored under codes[i]; the layout tables come from the subclasses.
    /// </summary>
    [ComVisibleAttribute(false)]
    internal class InstrumentProfitestProtocol : InstrumentProtocol
    {
        /// <summary>
        /// The plain PSI record layout has no table, so no field is stored as a value.
        /// </summary>
        public InstrumentProfitestProtocol()
        {
            codes = new int[0];
        }

        /// <summary>
        /// Stores the fields by codes (-1 and empty fields are skipped), then fills the device
        /// fields and then the object, which reads those device fields. A record with fewer
        /// fields than codes throws IndexOutOfRangeException.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            string[] values = meas.Data.Substring(0, meas.Data.IndexOf("$")).Split(';');
            int vc = 0;
            for (int x = 0; x < codes.Length; x++)
            {
                if (codes[x] > -1 && !values[x].Equals(""))
                {
                    meas.Values[vc] = new MeasurementValue();
                    meas.Values[vc].Code = codes[x];
                    meas.Values[vc].Value = values[x].Trim();
                    vc++;
                }
            }
            meas.ValueCount = vc;
            setMeasurementDeviceTypeFieldValues(ref meas, values);
            setObject(ref meas, values, fieldSpecs);
            return true;
        }

        /// <summary>
        /// No result field of the PSI record is known, so Result keeps its default.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
        }

        protected internal virtual void setObject(ref Measurement meas, string[] values, string fieldSpecs)
        {
        }
    }
}

using System.Runtime.InteropServices;

namespace Selvivo.Instruments
{
    [ComVisible(false)]
    class InstrumentNieafPAT3140S_v2Protocol : InstrumentNieafPAT3140SProtocol
    {
        public InstrumentNieafPAT3140S_v2Protocol()
            : base()
        {
            // _enableremovezero is the only setting this subclass changes from the base protocol.
            _enableremovezero = true;
        }
    }

    [System.ComponentModel.Description("Nieaf Smitt - PAT3140S-II")]
    public class NieafPAT3140S_v2 : NieafPAT3140S
    {
        public NieafPAT3140S_v2()
            : base()
        {
            // The v2 results use this measurementSeperator text in place of the one the base
            // constructor set.
            measurementSeperator = "TEST NUMMER";
            // This assignment replaces the protocol that base() created, so it must stay after the
            // base constructor call.
            protocol = new InstrumentNieafPAT3140S_v2Protocol();
            DeviceType = "PAT3140S-II";
        }
    }
}

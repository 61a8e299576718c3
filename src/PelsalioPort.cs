using System;
using System.IO.Ports;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Serial port whose BaseStream finalizer is suppressed while open and re-registered on
    /// dispose, so a device disconnect cannot crash the finalizer thread.
    /// </summary>
    public class PelsalioPort : SerialPort
    {
        public PelsalioPort() : base()
        {
        }

        public PelsalioPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }

        //Intentionally hide Open()
        public new void Open()
        {
            try
            {
                base.Open();
                // Must follow a successful base.Open(); before that BaseStream throws, and the
                // empty catch leaves the port closed with no error raised.
                GC.SuppressFinalize(BaseStream);
            }
            catch
            {
            }
        }

        //Intentionally hide Dispose()
        public new void Dispose()
        {
            Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Container != null)
                {
                    Container.Dispose();
                }
            }

            try
            {
                // Restores the finalizer suppressed in Open so the stream is still cleaned up;
                // throws when the port was never opened, hence the empty catch.
                GC.ReRegisterForFinalize(BaseStream);
            }
            catch
            {
            }

            // Runs last so the stream is re-registered before the base class closes it.
            base.Dispose(disposing);
        }
    }
}

using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Serial port whose BaseStream finalizer is suppressed while open and re-registered on
    /// dispose, so a device disconnect cannot crash the finalizer thread. On Mono, which has no
    /// ReceivedBytesThreshold and never raises DataReceived, it keeps the threshold itself and
    /// raises DataReceived from a pool thread while the port is open; ReadExisting returns at once.
    /// </summary>
    public class PelsalioPort : SerialPort
    {
        private static readonly bool onMono = Type.GetType("Mono.Runtime") != null;
        private static readonly MethodInfo onDataReceived = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(SerialDataReceivedEventArgs) }, null);
        private static readonly object[] chars = { Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null) };
        private readonly object gate = new object();
        private Timer poll;
        private int threshold = 1;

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
                if (onMono)
                {
                    poll = new Timer(Poll);
                    poll.Change(1, Timeout.Infinite);
                }
            }
            catch
            {
            }
        }

        public new int ReceivedBytesThreshold
        {
            get { return threshold; }
            set
            {
                if (!onMono)
                {
                    base.ReceivedBytesThreshold = value;
                }
                threshold = value;
            }
        }

        // Mono's ReadExisting waits for data when there is none; .NET returns "".
        public new string ReadExisting()
        {
            return onMono && BytesToRead == 0 ? "" : base.ReadExisting();
        }

        // Mono only: one timer per Open, re-armed after each run, so the handler never runs twice at once.
        private void Poll(object timer)
        {
            lock (gate)
            {
                try
                {
                    if (timer != poll || !IsOpen)
                    {
                        return;
                    }
                    if (BytesToRead >= threshold)
                    {
                        onDataReceived.Invoke(this, chars);
                    }
                    ((Timer)timer).Change(1, Timeout.Infinite);
                }
                catch (InvalidOperationException)
                {
                    // Closed by another thread while polling.
                }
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

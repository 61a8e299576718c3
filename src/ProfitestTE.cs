/*
 * Detects a Gossen Metrawatt Profitest-TE on serial ports and records its identity in DeviceInfo.
 * The parameterless Detect walks the names from Instrument.GetPortNames and calls the per-port
 * Detect, stopping at the first hit or on interrupt. The per-port Detect tries each entry of the
 * inherited baud array from last to first and sends an identification query. It splits the reply
 * into DeviceInfo fields and, for PSI devices, sends a second query for memory use and measurement
 * count. Results go out through the inherited scanning events.
 */
using System;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    [Description(@"Gossen Metrawatt - Profitest-TE")]
    public class ProfitestTE : Profitest
    {
        public ProfitestTE()
        {
            this.DeviceType = "PROFI-PSI-TE";
            // Drops any item types already in the list, so only these five, with ids 1 to 5, are
            // offered for this device.
            this.SupportedMeasuredDataItemTypes.Clear();
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(1, Resources.Messages.ProfiTestBCTE_Customer, typeof(PSICustomerMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(2, Resources.Messages.ProfiTestBCTE_Location, typeof(PSILocationMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(3, Resources.Messages.ProfiTestBCTE_Distribution, typeof(PSIDistributionMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(4, Resources.Messages.ProfiTestBCTE_RCD, typeof(PSIRCDMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(5, Resources.Messages.ProfiTestBCTE_Group, typeof(PSIGroupMeasurementDataItem)));

        }

        public override bool Detect(string portname)
        {
            int Attempt = 0;
            bool Found = false;
            this.LastException = null;  // to prevent confusion with other exceptions 
            ResetInterrupt();
            try
            {
                this.IsBusy = true;
                System.Windows.Forms.Application.DoEvents();
                string data = null;
                // The same sequence is sent on every attempt; the reply must start with
                // "IDN0=0;GMN;" to count.
                string[] writeData = new string[] { "*\r", "*\r", "IDN0?$6E\r" };
                // Rates are tried from the last array entry down to index 0, so the last entry is
                // tried first.
                this.speedcounter = this.baud.Length - 1;
                while (this.speedcounter >= 0)
                {
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        Found = false;
                    }
                    Attempt++;
                    Found = false;
                    this.onScanningDevice(new ScanningDeviceEventArgs(portname, this.baud[this.speedcounter], Attempt));
                    if (!OpenPort(portname, Int32.Parse(this.baud[this.speedcounter])))
                    {
                        // A baud-rate range error on the "Baudrate" parameter only skips to the
                        // next rate; any other open failure throws and is caught below, ending the
                        // scan of this port.
                        if (this.LastException != null && this.LastException.GetType() == typeof(System.ArgumentOutOfRangeException) && (this.LastException as System.ArgumentOutOfRangeException).ParamName.Equals("Baudrate", System.StringComparison.OrdinalIgnoreCase))
                        {
                            this.LastException = null;
                        }
                        else
                        {
                            throw new Exception(Resources.Messages.S2106);  // unknown baud
                        }
                    }
                    else
                    {
                        data = this.getInstrumentValue(writeData, "IDN0=0;GMN;", false);
                        if (data != null && data != "")
                        {
                            int[] beginThenEnd = new int[6];    // format: IDN0=2;GMN;PROFI PSI TF;GTM512403G0001;010.22.126/03.03.15;99-99-9999/25:01$
                            // Each index marks the separator that ends a field, so field k runs
                            // from beginThenEnd[k-1]+1 to beginThenEnd[k]. Searching from 1 skips
                            // a separator at position 0.
                            beginThenEnd[0] = data.IndexOf(";", 1);     //Start=2
                            beginThenEnd[1] = data.IndexOf(";", beginThenEnd[0] + 1);   // GMN
                            beginThenEnd[2] = data.IndexOf(";", beginThenEnd[1] + 1);   // DeviceName
                            beginThenEnd[3] = data.IndexOf(";", beginThenEnd[2] + 1);   // SerialNumber
                            beginThenEnd[4] = data.IndexOf(";", beginThenEnd[3] + 1);   // Firmware
                            beginThenEnd[5] = data.IndexOf("$", beginThenEnd[4] + 1);   // Datetime
                            // A reply whose serial-number field equals this identifier ends the
                            // baud loop with Found false, so the caller moves to the next port.
                            if (data.Substring(beginThenEnd[2] + 1, beginThenEnd[3] - beginThenEnd[2] - 1) == "GTM5021000R0001")      // SRM is competitor-device
                            {
                                Found = false;  // Go on and test the other ports
                                break;
                            }
                            this.DeviceInfo.DeviceResponse = data;
                            // Example: for "IDN0=2;GMN;PROFI PSI TF;..." the text between the
                            // second and third ';' gives "PROFI PSI TF".
                            this.DeviceInfo.DeviceName = data.Substring(beginThenEnd[1] + 1, beginThenEnd[2] - beginThenEnd[1] - 1);
                            this.DeviceInfo.DevicePortNo = this.port.PortName;
                            this.DeviceInfo.DeviceBrand = "GOSSEN METRAWATT";
                            this.DeviceInfo.DeviceType = this.DeviceType;
                            if (this.DeviceInfo.DeviceName.IndexOf("PSI") > -1)
                            {
                                this.DeviceInfo.DeviceDateTime = data.Substring(beginThenEnd[4] + 1, beginThenEnd[5] - beginThenEnd[4] - 1);
                                // Only the query entry is replaced, so the two leading entries are
                                // sent again before it.
                                writeData[2] = "ESR0?$7D\r";
                                data = this.getInstrumentValue(writeData, "ESR0=", false);
                                if (data != null && data != "")
                                {
                                    // MemoryUse is the 4 characters after the first ';'.
                                    // MeasurementCount is the 3 characters before '$'; if '$' is
                                    // at index 20, that is characters 17 to 19.
                                    this.DeviceInfo.MemoryUse = data.Substring(data.IndexOf(";", 0) + 1, 4);
                                    this.DeviceInfo.MeasurementCount = data.Substring(data.IndexOf("$", 0) - 3, 3);
                                }
                            }
                            Found = true;
                        }
                        if (Found)
                        {
                            // Leaving before the decrement keeps speedcounter on the rate that
                            // answered, which the finished event reports.
                            break;
                        }
                    }
                    this.speedcounter--;
                }
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                Found = false;
            }
            finally
            {
                this.IsBusy = false;
                // Runs on every path, so the port is released before listeners hear the result.
                this.CleanUpPort();
                if (Found)
                {
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(Found, portname.ToString(), this.baud[this.speedcounter], this.LastException));
                }
                else
                {
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(Found, "", "", this.LastException));
                }
            }
            return Found;
        }

        public override bool Detect()
        {
            bool retVal = true;
            try
            {
                this.ResetInterrupt();
                this.IsBusy = true;

                string[] AvailablePorts = Instrument.GetPortNames();

                if (AvailablePorts == null)
                    return false;

                for (int I = 0; I < AvailablePorts.Length; I++)
                {
                    if (this.Detect(AvailablePorts[I].ToString()))
                        return true;
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        retVal = false;
                        break;
                    }
                }
                if (AvailablePorts.Length == 0)
                {
                    // With no ports, the per-port Detect never runs and raises no finished event,
                    // so one is raised here.
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));
                }
                retVal = false;
            }
            catch
            {
                retVal = false;
            }
            finally
            {
                this.IsBusy = false;
            }
            return retVal;
        }

    }
}

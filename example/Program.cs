// The host's part in its shortest form: takes a driver from Instrument.SupportedDevices(), starts one
// job on this thread and pumps WinForms messages here until the job is complete (a driver's timers
// tick only on the thread that created them), then prints what the driver reports.
//   Example.exe list
//   Example.exe DRIVER detect PORT                      IDetectDevice.Detect
//   Example.exe DRIVER download PORT [FIELDSPECS [TYPE]] IDownloadMeasurements or DownloadMeasurements
//   Example.exe DRIVER parse FILE [FIELDSPECS [TYPE]]    ProcessDownloadedData on a saved download
//   Example.exe DRIVER upload PORT FILE                  IUploadResult, else UploadMeasurements
//   Example.exe DRIVER delete PORT                      IDeleteMeasurements
//   Example.exe DRIVER testcodes PORT                   IDownloadTestCode
//   Example.exe DRIVER code [CODE]                      ITestFunctions (SetValuesForTestCode first)
//   Example.exe DRIVER file FILE                        IDownloadFile
//   Example.exe DRIVER topath DIR PORT                  IDownloadToPath
//   Example.exe eul FILE                                EUL.GetMeasurements (the host calls EUL itself)
// TYPE is E_Install, FM_Device (the default) or MB; FIELDSPECS defaults to "". Files are read in
// the driver's TextEncoding. Upload FILE: a download starting with '<' is parsed by the driver
// first and its MeasuredDataItems are uploaded; otherwise each line is one result, its fields
// separated by ';' (UploadMeasurements: object id;test code). Exit code 0 on success, 1 on failure.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Selvivo.Instruments;

static class Program
{
    static bool done;
    static InstrumentEventArgs state;
    static DeviceUploadingFinishedEventArgs uploaded;

    [STAThread]
    static int Main(string[] args)
    {
        List<Instrument> drivers = Instrument.SupportedDevices();
        if (args.Length == 1 && args[0] == "list")
        {
            foreach (Instrument d in drivers)
                Console.WriteLine(d.GetType().Name + ": " + string.Join(", ", d.GetType().GetInterfaces().Select(i => i.Name)));
            return 0;
        }
        if (args.Length == 2 && args[0] == "eul")
        {
            string message;
            List<EULMeasurement> read = new EUL().GetMeasurements(args[1], out message);
            Console.WriteLine("Message: " + message);
            foreach (EULMeasurement m in read ?? new List<EULMeasurement>())
                Console.WriteLine("EULMeasurement: Object=" + m.Object + ", Location=" + m.Location + ", Date=" + m.Date + ", Result=" + m.Result + Environment.NewLine + m.Measurement);
            Console.WriteLine(read != null ? "OK" : "FAILED");
            return read != null ? 0 : 1;
        }
        Instrument driver = args.Length > 1 ? drivers.Find(d => d.GetType().Name == args[0]) : null;
        if (driver == null)
        {
            Console.WriteLine("usage: Example.exe list | DRIVER JOB [ARGS] (see Program.cs)");
            return 1;
        }
        string job = args[1], arg = args.Length > 2 ? args[2] : null, fieldSpecs = args.Length > 3 ? args[3] : "";
        Measurement.ObjectTypes type = args.Length > 4 ? (Measurement.ObjectTypes)Enum.Parse(typeof(Measurement.ObjectTypes), args[4]) : Measurement.ObjectTypes.FM_Device;
        driver.ProcessingComplete += (s, e) => { state = e; done |= job == "download"; };
        driver.DownloadMeasurementsComplete += (s, e) => { state = e; done |= !e.DownloadSuccessFull || job == "testcodes"; };
        driver.DownloadInterrupted += (s, e) => done = true;
        bool ok = false;
        try
        {
            switch (job)
            {
                case "detect":
                    ok = Need<IDetectDevice>(driver).Detect(arg);
                    done = true;
                    break;
                case "download":
                    if (driver is IDownloadMeasurements)
                        ((IDownloadMeasurements)driver).DownloadMeasurements(arg);
                    else
                        Overriding(driver, "DownloadMeasurements", typeof(Measurement.ObjectTypes), typeof(string), typeof(string), typeof(Instrument.DownloadTypes)).DownloadMeasurements(type, arg, fieldSpecs, Instrument.DownloadTypes.Measurements);
                    Pump();
                    ok = state != null && state.DownloadSuccessFull;
                    break;
                case "parse":
                    string data = File.ReadAllText(arg, driver.TextEncoding);
                    if (driver is IDownloadMeasurements)
                        ok = ((IDownloadMeasurements)driver).ProcessDownloadedData(data);
                    else
                        ok = Overriding(driver, "ProcessDownloadedData", typeof(Measurement.ObjectTypes), typeof(string), typeof(string)).ProcessDownloadedData(type, data, fieldSpecs);
                    break;
                case "upload":
                    string text = File.ReadAllText(args[3], driver.TextEncoding);
                    string[][] lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(';')).ToArray();
                    if (driver is IUploadResult)
                    {
                        IUploadResult up = (IUploadResult)driver;
                        up.DeviceUploadingFinished += (s, e) => { uploaded = e; done = true; };
                        up.UploadInterrupted += (s, e) => done = true;
                        if (text.StartsWith("<") && !Need<IDownloadMeasurements>(driver).ProcessDownloadedData(text))
                            throw new Exception("the driver could not parse " + args[3]);
                        up.UploadResults(arg, text.StartsWith("<") ? driver.MeasuredDataItems.Cast<object>().ToList() : lines.Cast<object>().ToList());
                        Pump();
                        ok = uploaded != null && uploaded.Successful;
                    }
                    else
                        ok = Overriding(driver, "UploadMeasurements", typeof(object), typeof(string)).UploadMeasurements(lines.Select(f => new MeasurementObject(f[0], f[1])).ToArray(), arg) && state != null && state.DownloadSuccessFull;
                    break;
                case "delete":
                    ok = Need<IDeleteMeasurements>(driver).DeleteMeasurements(arg);
                    break;
                case "testcodes":
                    Need<IDownloadTestCode>(driver).DownloadTestCodes(arg);
                    Pump();
                    ok = state != null && state.DownloadSuccessFull;
                    break;
                case "code":
                    ITestFunctions functions = Need<ITestFunctions>(driver);
                    if (arg != null)
                        functions.SetValuesForTestCode(arg);
                    foreach (ITestFunction f in functions.GetTestFunctions())
                    {
                        Console.WriteLine(Active(f.IsActive) + f.ID + " " + f.Descr);
                        foreach (ITestMode m in f.TestModes)
                        {
                            Console.WriteLine("  " + Active(m.IsActive) + m.ID + " " + m.Descr);
                            foreach (ITestModeFunction mf in m.TestModeFunctions)
                                Console.WriteLine("    " + Active(mf.IsActive) + mf.ID + " " + mf.Descr + ": " + string.Join(", ", mf.TestModeFunctionValues.Select(v => Active(v.IsActive) + v.ID + " " + v.Descr)));
                        }
                    }
                    Console.WriteLine("Code: " + functions.GetTestCode(functions.GetTestFunctions()));
                    ok = true;
                    break;
                case "file":
                    if (driver is IDownloadImages)
                        ((IDownloadImages)driver).TemporaryImageLocation = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                    Need<IDownloadFile>(driver).DownloadFile(arg);
                    // Drivers without a ProcessingComplete event are done when the call returns.
                    ok = state == null ? driver.LastException == null : state.DownloadSuccessFull;
                    break;
                case "topath":
                    Need<IDownloadToPath>(driver).DownloadToPath(arg, args[3]);
                    bool busy = false;
                    while (!(busy && !driver.IsBusy) && driver.LastException == null)
                    {
                        busy |= driver.IsBusy;
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    foreach (string file in Directory.GetFiles(arg))
                        Console.WriteLine("File: " + file);
                    ok = driver.LastException == null;
                    break;
                default:
                    Console.WriteLine("unknown job " + job);
                    return 1;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Exception: " + ex);
        }
        Print(driver);
        Console.WriteLine(ok ? "OK" : "FAILED");
        return ok ? 0 : 1;
    }

    static void Pump()
    {
        while (!done)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    static T Need<T>(Instrument driver) where T : class
    {
        if (!(driver is T))
            throw new NotSupportedException(driver.GetType().Name + " does not implement " + typeof(T).Name);
        return driver as T;
    }

    static Instrument Overriding(Instrument driver, string method, params Type[] parameters)
    {
        if (driver.GetType().GetMethod(method, parameters).DeclaringType == typeof(Instrument))
            throw new NotSupportedException(driver.GetType().Name + " does not override " + method);
        return driver;
    }

    static string Active(bool active)
    {
        return active ? "* " : "";
    }

    static void Print(Instrument driver)
    {
        Console.WriteLine("StateMessage: " + (state == null ? "" : state.StateMessage));
        Console.WriteLine("LastException: " + (driver.LastException == null ? "" : driver.LastException.Message));
        Console.WriteLine("DeviceInfo: " + Fields(driver.DeviceInfo));
        if (uploaded != null)
            Console.WriteLine("Upload: Successful=" + uploaded.Successful + ", TotalCount=" + uploaded.TotalCount + ", Exception=" + (uploaded.Exception == null ? "" : uploaded.Exception.Message)
                + string.Concat((uploaded.Skipped ?? new List<RejectedUpload>()).Select(r => ", skipped: " + r.Reason)));
        Console.WriteLine("MeasurementCount: " + driver.MeasurementCount + ", MeasurementReject: " + driver.MeasurementReject);
        int n = 0;
        foreach (Measurement m in (driver.Measurements ?? new Measurement[0]).Where(m => m != null))
        {
            Console.WriteLine("Measurement " + ++n + ": Date=" + m.Date + ", Time=" + m.Time + ", Result=" + m.Result + ", Valid=" + m.Valid + ", Reference=" + m.Reference + ", Note=" + m.Note);
            Console.WriteLine("  Object: " + Fields(m.Object));
            foreach (MeasurementDeviceTypeFieldValue f in m.MeasurementDeviceTypeFieldValues ?? new List<MeasurementDeviceTypeFieldValue>())
                Console.WriteLine("  Field " + f.ID + " = " + f.Value);
            foreach (MeasurementImage i in m.MeasurementImages ?? new List<MeasurementImage>())
                Console.WriteLine("  Image " + i.ImagePath + (i.IsObjectImage ? " (object image)" : ""));
            foreach (MeasurementValue v in m.Values.TakeWhile(v => v != null))
                Console.WriteLine("  " + (v.Code.HasValue ? v.Code.ToString() : v.Question) + " = " + v.Value + (v.IsUnitFilled ? " " + v.Unit : "")
                    + (v.LowerLimitValue.HasValue || v.UpperLimitValue.HasValue ? " limits " + v.LowerLimitValue + ".." + v.UpperLimitValue : "") + (v.IsGroupFilled ? " group " + v.Group : ""));
        }
        List<IMeasurementDataItem> items = driver.MeasuredDataItems ?? new List<IMeasurementDataItem>();
        foreach (IMeasurementDataItem item in items.Where(i => i.ParentItem == null || !items.Contains(i.ParentItem)))
            Print(item, "");
    }

    static void Print(IMeasurementDataItem item, string indent)
    {
        Console.WriteLine(indent + item.GetType().Name + " " + item.ID + " " + item.Descr);
        foreach (Property p in item.Properties ?? new List<Property>())
            Console.WriteLine(indent + "  Property " + p.ID + " = " + p.Value);
        foreach (IReadInMeasurement m in item.Measurements ?? new List<IReadInMeasurement>())
        {
            Console.WriteLine(indent + "  Measurement " + m.ID + " " + m.Descr + ": Testdate=" + m.Testdate + ", Inspector=" + m.Inspector + ", Passed=" + m.Passed + ", Note=" + m.Note);
            foreach (IReadInMeasurementParameter p in m.Parameters ?? new List<IReadInMeasurementParameter>())
                Console.WriteLine(indent + "    Parameter " + p.Descr + " = " + p.Value);
            foreach (IReadInMeasurementValue v in m.Values ?? new List<IReadInMeasurementValue>())
                Console.WriteLine(indent + "    Value " + v.Descr + " = " + v.PrefixChar + v.Value + " " + v.Unit + " limits " + v.LowerLimitPrefixChar + v.LowerLimit + ".." + v.UpperLimitPrefixChar + v.UpperLimit + ", Passed=" + v.Passed);
            foreach (IReadInMeasurementVerification v in m.Verifications ?? new List<IReadInMeasurementVerification>())
                Console.WriteLine(indent + "    Verification " + v.Descr + " = " + v.Value + " setpoint " + v.SetPoint + ", Passed=" + v.Passed);
        }
        foreach (IMeasurementDataItem child in item.Childs ?? new IMeasurementDataItems())
            Print(child, indent + "  ");
    }

    static string Fields(object o)
    {
        if (o == null)
            return "";
        return string.Join(", ", o.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).Select(p => new { p.Name, Value = p.GetValue(o) })
            .Concat(o.GetType().GetFields().Select(f => new { f.Name, Value = f.GetValue(o) }))
            .Where(x => x.Value != null && x.Value.ToString() != "").Select(x => x.Name + "=" + x.Value));
    }
}

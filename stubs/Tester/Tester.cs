// Stands in for a tester (the measuring device at the other end of a serial line). socat makes a
// pty and joins it to this program's standard input and output:
//   socat pty,link=/tmp/tester,raw,echo=0 EXEC:"mono Tester.exe stubs/testers/secutest.txt /tmp/received"
// and the driver is given /tmp/tester as its port. The stand-in plays the script step by step and
// appends every byte the driver sends to the log file (second argument, optional), so an upload can
// be checked. Each step is also written to standard error.
//
// Script: one step a line; empty lines and lines starting with # are skipped.
//   wait TEXT       wait until the driver has sent TEXT (looked for after what the last wait
//                   matched; other bytes are skipped); a \n or \r\n in TEXT matches either line end
//   send TEXT       send TEXT
//   file PATH       send the bytes of PATH (relative to the script); a PATH ending in .hex holds
//                   bytes as hex numbers separated by white space, as the drivers store downloads
//   lockstep PATH   send the bytes of PATH one at a time, each after the driver has echoed the one
//                   before (one byte back per byte sent)
//   pause MS        wait MS milliseconds
// TEXT is the rest of the line and takes the escapes \r \n \t \\ \xHH; each character is one byte
// (ISO-8859-1). A send with no wait before it is unsolicited. A script that never sends never
// answers (for timeouts). After the last step the stand-in reads and logs until the line closes.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

static class Tester
{
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
    static readonly StringBuilder inbox = new StringBuilder();
    static readonly Stream output = Console.OpenStandardOutput();
    static int cursor;

    static void Main(string[] args)
    {
        Stream input = Console.OpenStandardInput();
        Stream log = args.Length > 1 ? File.Create(args[1]) : Stream.Null;
        Thread reader = new Thread(() =>
        {
            byte[] buffer = new byte[4096];
            int n;
            while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                log.Write(buffer, 0, n);
                log.Flush();
                lock (inbox)
                {
                    inbox.Append(Latin1.GetString(buffer, 0, n));
                    Monitor.PulseAll(inbox);
                }
            }
            Environment.Exit(0);
        });
        reader.Start();

        string dir = Path.GetDirectoryName(Path.GetFullPath(args[0]));
        Regex anyByte = new Regex("(?s).");
        foreach (string line in File.ReadAllLines(args[0], Latin1))
        {
            if (line.Trim() == "" || line.StartsWith("#"))
                continue;
            string step = line.Split(' ')[0];
            string rest = line.Substring(Math.Min(line.Length, step.Length + 1));
            Console.Error.WriteLine("tester: " + line);
            switch (step)
            {
                case "wait":
                    Wait(new Regex(string.Join("\r?\n", Regex.Unescape(rest).Replace("\r\n", "\n").Split('\n').Select(Regex.Escape))));
                    break;
                case "send":
                    Send(Latin1.GetBytes(Regex.Unescape(rest)));
                    break;
                case "file":
                    Send(Read(Path.Combine(dir, rest)));
                    break;
                case "lockstep":
                    foreach (byte b in Read(Path.Combine(dir, rest)))
                    {
                        Send(new byte[] { b });
                        Wait(anyByte);
                    }
                    break;
                case "pause":
                    Thread.Sleep(int.Parse(rest));
                    break;
                default:
                    throw new Exception("unknown step: " + line);
            }
        }
        reader.Join();
    }

    static void Wait(Regex text)
    {
        lock (inbox)
        {
            Match m;
            while (!(m = text.Match(inbox.ToString(), cursor)).Success)
                Monitor.Wait(inbox);
            cursor = m.Index + m.Length;
        }
    }

    static void Send(byte[] bytes)
    {
        output.Write(bytes, 0, bytes.Length);
        output.Flush();
    }

    static byte[] Read(string path)
    {
        if (!path.EndsWith(".hex"))
            return File.ReadAllBytes(path);
        return File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(t => Convert.ToByte(t, 16)).ToArray();
    }
}

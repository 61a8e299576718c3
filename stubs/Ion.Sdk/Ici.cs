// Replacement of the outside Ion SDK, which can't be had: the channels to a workspace file and to the
// tester (Ion.Sdk.Ici), written from their callers in src/MetrelOmegaGtXA.cs. Neither the real file format
// nor the tester's protocol can be had, so both are this replacement's own:
// - padfx file: UTF-8 XML  <padfx><workspace name=".."><object name comment? region?>
//   <parameter name value/> <singletest id name status> <result id name value unit prefix?/>
//   <subresult id name value unit prefix?/> <limit id result comparer value unit prefix?/> </singletest>
//   <inspection id name status value?> (nested inspections) </inspection>
//   <custominspection name status value?> (nested custom inspections) </custominspection>
//   <autosequence name status> (tests) </autosequence> (nested objects) </object></workspace></padfx>
// - serial line (8N1, lines end in "\n"; "\r\n" from the tester is accepted): "PING" -> "OK";
//   "LIST" -> one workspace name a line, then "END"; "GET <name>" -> a padfx document holding that
//   workspace, then "END".
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ion.Sdk.Idi;

namespace Ion.Sdk.Ici
{
    public static class Channel
    {
        public static class Serial
        {
            public static SerialInstrument Open(string portName, int baudRate, int readTimeout, int writeTimeout, int attempts)
            {
                return new SerialInstrument(portName, baudRate, readTimeout, writeTimeout, attempts);
            }
        }

        public static class Padfx
        {
            public static PadfxFile Open(string fileName)
            {
                return new PadfxFile(fileName);
            }
        }
    }

    public class WorkspaceInfo
    {
        internal WorkspaceInfo(string name) { Name = name; }

        public string Name { get; }
    }

    // A workspace file; a file that does not exist yet starts empty and is written by UploadWorkspace.
    public class PadfxFile : IDisposable
    {
        private readonly string fileName;
        private readonly XDocument document;

        internal PadfxFile(string fileName)
        {
            this.fileName = fileName;
            document = File.Exists(fileName) ? XDocument.Load(fileName) : new XDocument(new XElement("padfx"));
        }

        public IEnumerable<WorkspaceInfo> GetWorkspaces()
        {
            return document.Root.Elements("workspace").Select(w => new WorkspaceInfo((string)w.Attribute("name"))).ToList();
        }

        public Task<Workspace> DownloadWorkspace(WorkspaceInfo info)
        {
            return Task.FromResult(Workspace.Read(document.Root.Elements("workspace").FirstOrDefault(w => info != null && (string)w.Attribute("name") == info.Name)));
        }

        // Replaces a workspace of the same name, else adds it, and saves the file.
        public Task UploadWorkspace(Workspace workspace)
        {
            document.Root.Elements("workspace").Where(w => (string)w.Attribute("name") == workspace.Name).Remove();
            document.Root.Add(new XElement(workspace.Element));
            document.Save(fileName);
            return Task.FromResult(0);
        }

        public void Dispose()
        {
        }
    }

    // The tester on a serial port, asked line by line.
    public class SerialInstrument : IDisposable
    {
        private readonly SerialPort port;
        private readonly int attempts;

        internal SerialInstrument(string portName, int baudRate, int readTimeout, int writeTimeout, int attempts)
        {
            port = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
            port.ReadTimeout = readTimeout;
            port.WriteTimeout = writeTimeout;
            port.NewLine = "\n";
            port.Encoding = Encoding.UTF8;
            port.Open();
            this.attempts = attempts;
        }

        public Task<bool> IsOnline()
        {
            return Task.Run(() =>
            {
                for (int i = 0; i < attempts; i++)
                {
                    try
                    {
                        port.DiscardInBuffer();
                        port.WriteLine("PING");
                        if (ReadLine() == "OK")
                            return true;
                    }
                    catch (TimeoutException)
                    {
                    }
                }
                return false;
            });
        }

        public IEnumerable<WorkspaceInfo> GetWorkspaces()
        {
            port.WriteLine("LIST");
            return ReadUntilEnd().Select(name => new WorkspaceInfo(name)).ToList();
        }

        public Task<Workspace> DownloadWorkspace(WorkspaceInfo info)
        {
            return Task.Run(() =>
            {
                port.WriteLine("GET " + info.Name);
                return Workspace.Read(XDocument.Parse(string.Join("\n", ReadUntilEnd())).Root.Element("workspace"));
            });
        }

        private string ReadLine()
        {
            return port.ReadLine().TrimEnd('\r');
        }

        private List<string> ReadUntilEnd()
        {
            var lines = new List<string>();
            for (string line = ReadLine(); line != "END"; line = ReadLine())
                lines.Add(line);
            return lines;
        }

        public void Dispose()
        {
            port.Close();
        }
    }
}

// Replacement of the outside Ion SDK, which can't be had: the workspace tree (Ion.Sdk.Idi), written
// from its callers in src/MetrelOmegaGtXA.cs and src/Extensions.cs. Each object is a view on an element
// of the padfx XML the workspace was read from (format: see Ici.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ion.Sdk.Ddr;

namespace Ion.Sdk
{
    internal static class PadfxXml
    {
        internal static uint Region(XElement e)
        {
            return (uint?)e.AncestorsAndSelf("object").First().Attribute("region") ?? 0;
        }

        internal static Idi.GeneralStatus Status(XElement e)
        {
            return (Idi.GeneralStatus)Enum.Parse(typeof(Idi.GeneralStatus), (string)e.Attribute("status") ?? "NotSet", true);
        }

        internal static IEnumerable<Idi.ITest> Tests(XElement e)
        {
            var tests = new List<Idi.ITest>();
            foreach (XElement t in e.Elements())
            {
                switch (t.Name.LocalName)
                {
                    case "singletest": tests.Add(new Idi.SingleTest(t)); break;
                    case "inspection": tests.Add(new Idi.PredefinedInspection(t, null)); break;
                    case "custominspection": tests.Add(new Idi.CustomInspection(t, null)); break;
                    case "autosequence": tests.Add(new Idi.AutoSequence(t)); break;
                }
            }
            return tests;
        }
    }
}

namespace Ion.Sdk.Idi
{
    public enum GeneralStatus { NotSet, NotTested, OnGoing, Nothing, Pass, Fail, Cancel, Abort, Empty }

    public class Workspace
    {
        internal readonly XElement Element;

        private Workspace(XElement element) { Element = element; }

        internal string Name { get { return (string)Element.Attribute("name"); } }

        // Reading a workspace also builds the definitions its tests refer to; no element gives no workspace.
        internal static Workspace Read(XElement element)
        {
            if (element == null)
                return null;
            DataDisplayInfos.Load(element);
            return new Workspace(element);
        }

        public IEnumerable<StructureObject> StructureObjects { get { return Element.Elements("object").Select(o => new StructureObject(o)).ToList(); } }
    }

    public class StructureObject
    {
        private readonly XElement e;

        internal StructureObject(XElement element) { e = element; }

        public string Name { get { return (string)e.Attribute("name"); } }
        public string Comment { get { return (string)e.Attribute("comment"); } }
        public Region Region { get { return new Region(PadfxXml.Region(e)); } }
        public bool HasParameters { get { return e.Elements("parameter").Any(); } }
        public IEnumerable<Parameter> Parameters { get { return e.Elements("parameter").Select(p => new Parameter(p)).ToList(); } }
        public IEnumerable<ITest> Tests { get { return PadfxXml.Tests(e); } }
        public IEnumerable<StructureObject> Children { get { return e.Elements("object").Select(o => new StructureObject(o)).ToList(); } }
    }

    public class Region
    {
        internal Region(uint regionId) { RegionId = regionId; }

        public uint RegionId { get; }
    }

    public class Parameter
    {
        internal Parameter(XElement e)
        {
            Info = new ItemInfo((string)e.Attribute("name"));
            Value = new ItemValue((string)e.Attribute("value"));
        }

        public ItemInfo Info { get; }
        public ItemValue Value { get; }
    }

    // Name of a parameter, result or inspection; the file holds its texts in one language.
    public class ItemInfo
    {
        internal ItemInfo(string name) { Name = name; }

        public string Name { get; }

        public string GetText(LanguageInfo language) { return Name; }
    }

    // A value as text; not available when the file gives none.
    public class ItemValue
    {
        private readonly string text;

        internal ItemValue(string text) { this.text = text; }

        public bool IsAvailable { get { return text != null; } }

        public string GetText(LanguageInfo language) { return text; }
    }

    public interface ITest
    {
        GeneralStatus Status { get; }
    }

    public class SingleTest : ITest
    {
        private readonly XElement e;

        internal SingleTest(XElement element) { e = element; }

        public GeneralStatus Status { get { return PadfxXml.Status(e); } }
        public TestMeasurement Measurement { get { return new TestMeasurement(e); } }
    }

    public class TestMeasurement
    {
        private readonly XElement e;

        internal TestMeasurement(XElement element) { e = element; }

        public int BaseId { get { return (int)e.Attribute("id"); } }
        public bool HasResults { get { return Results.Any(); } }
        public IEnumerable<MeasurementResult> Results { get { return e.Elements().Where(r => r.Name == "result" || r.Name == "subresult").Select(r => new MeasurementResult(r)).ToList(); } }
        public bool HasLimits { get { return Limits.Any(); } }
        public IEnumerable<MeasurementResultLimit> Limits { get { return e.Elements("limit").Select(l => new MeasurementResultLimit(l)).ToList(); } }
    }

    public class MeasurementResult
    {
        internal MeasurementResult(XElement e)
        {
            BaseId = (int)e.Attribute("id");
            Info = new ItemInfo((string)e.Attribute("name"));
            Value = new ItemValue((string)e.Attribute("value"));
        }

        public int BaseId { get; }
        public ItemInfo Info { get; }
        public ItemValue Value { get; }
    }

    public class MeasurementResultLimit
    {
        internal MeasurementResultLimit(XElement e)
        {
            BaseId = (int)e.Attribute("id");
            Value = new ItemValue((string)e.Attribute("value"));
        }

        public int BaseId { get; }
        public ItemValue Value { get; }
    }

    public class PredefinedInspection : ITest
    {
        private readonly XElement e;

        internal PredefinedInspection(XElement element, PredefinedInspection parent) { e = element; Parent = parent; }

        public GeneralStatus Status { get { return PadfxXml.Status(e); } }
        public int BaseId { get { return (int)e.Attribute("id"); } }
        public PredefinedInspection Parent { get; }
        public ItemInfo Info { get { return new ItemInfo((string)e.Attribute("name")); } }
        public ItemValue Value { get { return new ItemValue((string)e.Attribute("value") ?? Status.ToString()); } }
        public IEnumerable<PredefinedInspection> Children { get { return e.Elements("inspection").Select(c => new PredefinedInspection(c, this)).ToList(); } }
    }

    public class CustomInspection : ITest
    {
        private readonly XElement e;

        internal CustomInspection(XElement element, CustomInspection parent) { e = element; Parent = parent; }

        public GeneralStatus Status { get { return PadfxXml.Status(e); } }
        public string Name { get { return (string)e.Attribute("name"); } }
        public CustomInspection Parent { get; }
        public ItemValue Value { get { return new ItemValue((string)e.Attribute("value") ?? Status.ToString()); } }
        public IList<CustomInspection> Children { get { return e.Elements("custominspection").Select(c => new CustomInspection(c, this)).ToList(); } }
    }

    public class AutoSequence : ITest
    {
        private readonly XElement e;

        internal AutoSequence(XElement element) { e = element; }

        public GeneralStatus Status { get { return PadfxXml.Status(e); } }
        public AutoSequenceHeader Header { get { return new AutoSequenceHeader((string)e.Attribute("name")); } }
        public IEnumerable<ITest> Tests { get { return PadfxXml.Tests(e); } }
    }

    public class AutoSequenceHeader
    {
        internal AutoSequenceHeader(string name) { Name = name; }

        public string Name { get; }
    }
}

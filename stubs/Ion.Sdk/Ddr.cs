// Replacement of the outside Ion SDK, which can't be had: the definitions of tests (Ion.Sdk.Ddr and its
// Models namespaces), written from their callers in src/MetrelOmegaGtXA.cs and src/Extensions.cs. There is
// no definition database: each test of a padfx workspace carries its own name, units and limit comparers,
// and reading a workspace builds the definitions from them (DataDisplayInfos.Load).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ion.Sdk.Ddr.Models.CommonModels;
using Ion.Sdk.Ddr.Models.LanguageTranslationModels;

namespace Ion.Sdk.Ddr
{
    public class LanguageInfo
    {
        public string Code { get; }
    }

    public static class Configuration
    {
        public static LanguageInfo DefaultLanguage { get; set; }
    }

    public static class DataDisplayInfos
    {
        // A padfx file holds its texts in one language and names none, so there are no languages to pick from.
        public static IEnumerable<LanguageInfo> LanguageInfoList { get; } = new List<LanguageInfo>();
        public static IEnumerable<MeasurementInfo> MeasurementInfoList { get; private set; } = new List<MeasurementInfo>();
        public static IEnumerable<MeasurementInspectionInfo> MeasurementInspectionInfoList { get; private set; } = new List<MeasurementInspectionInfo>();

        // The definitions of the workspace read last, one per test id, valid in the regions of the objects using it.
        internal static void Load(XElement workspace)
        {
            var measurements = new List<MeasurementInfo>();
            foreach (XElement t in workspace.Descendants("singletest"))
            {
                MeasurementInfo m = measurements.FirstOrDefault(d => d.Id == (int)t.Attribute("id"));
                if (m == null)
                    measurements.Add(m = new MeasurementInfo((int)t.Attribute("id"), (string)t.Attribute("name")));
                AddRegion(m.SimpleRegionInfoList, t);
                foreach (XElement r in t.Elements("result").Where(r => !m.ResultInfoList.Any(i => i.Id == (int)r.Attribute("id"))))
                    m.ResultInfoList.Add(new MeasurementResultInfo(r));
                foreach (XElement r in t.Elements("subresult").Where(r => !m.SubResultInfoList.Any(i => i.Id == (int)r.Attribute("id"))))
                    m.SubResultInfoList.Add(new MeasurementResultInfo(r));
                foreach (XElement l in t.Elements("limit").Where(l => !m.ResultLimitWithComparerInfoList.Any(i => i.ResultInfo.Id == (int)l.Attribute("result") && i.LimitInfo.Id == (int)l.Attribute("id"))))
                    m.ResultLimitWithComparerInfoList.Add(new MeasurementResultLimitWithComparerInfo(m.ResultInfoList.First(i => i.Id == (int)l.Attribute("result")), new MeasurementResultLimitInfo(l), (string)l.Attribute("comparer")));
            }

            var inspections = new List<MeasurementInspectionInfo>();
            foreach (XElement i in workspace.Descendants("inspection"))
            {
                MeasurementInspectionInfo d = inspections.FirstOrDefault(x => x.Id == (int)i.Attribute("id"));
                if (d == null)
                    inspections.Add(d = new MeasurementInspectionInfo((int)i.Attribute("id"), i.Parent.Name == "inspection" ? (int?)i.Parent.Attribute("id") : null, (string)i.Attribute("name")));
                AddRegion(d.SimpleRegionInfoList, i);
            }

            MeasurementInfoList = measurements;
            MeasurementInspectionInfoList = inspections;
        }

        private static void AddRegion(List<SimpleRegionInfo> regions, XElement test)
        {
            uint region = PadfxXml.Region(test);
            if (!regions.Any(r => r.Id == region))
                regions.Add(new SimpleRegionInfo(region));
        }
    }

    public class MeasurementInfo : BaseTranslateWrapper<Models.MeasurementModels.MeasurementInfo, ObjectMeasurementsInfo>
    {
        internal MeasurementInfo(int id, string name) : base(name) { Id = id; }

        public int Id { get; }
        public bool IsObsolete { get; }   // built from the file's own tests, so never obsolete
        public List<SimpleRegionInfo> SimpleRegionInfoList { get; } = new List<SimpleRegionInfo>();
        public List<IMeasurementResultInfo> ResultInfoList { get; } = new List<IMeasurementResultInfo>();
        public List<IMeasurementResultInfo> SubResultInfoList { get; } = new List<IMeasurementResultInfo>();
        public List<IMeasurementResultLimitWithComparerInfo> ResultLimitWithComparerInfoList { get; } = new List<IMeasurementResultLimitWithComparerInfo>();
    }

    public class MeasurementInspectionInfo : BaseTranslateWrapper<Models.MeasurementModels.MeasurementInspectionInfo, InspectionsInfo>
    {
        internal MeasurementInspectionInfo(int id, int? parentInspectionInfoId, string name) : base(name)
        {
            Id = id;
            ParentInspectionInfoId = parentInspectionInfoId;
        }

        public int Id { get; }
        public int? ParentInspectionInfoId { get; }
        public bool IsObsolete { get; }   // built from the file's own inspections, so never obsolete
        public List<SimpleRegionInfo> SimpleRegionInfoList { get; } = new List<SimpleRegionInfo>();
    }

    public interface IIdentifiableObject
    {
        int Id { get; }
    }

    public interface IMeasurementResultInfo : IIdentifiableObject
    {
        UnitInfo UnitPrefix { get; }
        UnitInfo Unit { get; }
    }

    public interface IMeasurementResultLimitWithComparerInfo
    {
        IMeasurementResultInfo ResultInfo { get; }
        IIdentifiableObject LimitInfo { get; }
        string Comparer { get; }
    }

    // A unit or unit prefix as written in the file; units get ids in the order they are first seen, no unit is -1.
    public class UnitInfo
    {
        private static readonly List<string> known = new List<string>();

        internal UnitInfo(string codedValue)
        {
            CodedValue = codedValue ?? "";
            lock (known)
            {
                if (CodedValue != "" && !known.Contains(CodedValue))
                    known.Add(CodedValue);
                Id = known.IndexOf(CodedValue);
            }
        }

        public int Id { get; }
        public string CodedValue { get; }
    }

    internal class MeasurementResultInfo : IMeasurementResultInfo
    {
        internal MeasurementResultInfo(XElement r)
        {
            Id = (int)r.Attribute("id");
            UnitPrefix = new UnitInfo((string)r.Attribute("prefix"));
            Unit = new UnitInfo((string)r.Attribute("unit"));
        }

        public int Id { get; }
        public UnitInfo UnitPrefix { get; }
        public UnitInfo Unit { get; }
    }

    public class MeasurementResultLimitInfo : IIdentifiableObject
    {
        internal MeasurementResultLimitInfo(XElement l)
        {
            Id = (int)l.Attribute("id");
            UnitPrefix = new UnitInfo((string)l.Attribute("prefix"));
            Unit = new UnitInfo((string)l.Attribute("unit"));
        }

        public int Id { get; }
        public UnitInfo UnitPrefix { get; }
        public UnitInfo Unit { get; }
    }

    internal class MeasurementResultLimitWithComparerInfo : IMeasurementResultLimitWithComparerInfo
    {
        internal MeasurementResultLimitWithComparerInfo(IMeasurementResultInfo resultInfo, IIdentifiableObject limitInfo, string comparer)
        {
            ResultInfo = resultInfo;
            LimitInfo = limitInfo;
            Comparer = comparer;
        }

        public IMeasurementResultInfo ResultInfo { get; }
        public IIdentifiableObject LimitInfo { get; }
        public string Comparer { get; }
    }
}

namespace Ion.Sdk.Ddr.Models.LanguageTranslationModels
{
    // A definition's text; the file holds its texts in one language, so every language gets that text.
    public class BaseTranslateWrapper<TModel, TTranslation>
    {
        private readonly string text;

        protected BaseTranslateWrapper(string text) { this.text = text; }

        public string GetText(LanguageInfo language) { return text; }
    }

    public class ObjectMeasurementsInfo { }

    public class InspectionsInfo { }
}

namespace Ion.Sdk.Ddr.Models.MeasurementModels
{
    public class MeasurementInfo { }

    public class MeasurementInspectionInfo { }
}

namespace Ion.Sdk.Ddr.Models.CommonModels
{
    public class SimpleRegionInfo
    {
        internal SimpleRegionInfo(uint id) { Id = id; }

        public uint Id { get; }
    }
}

/*
 * Provides extension methods for a workspace's structure-object tree and for region lists. The two
 * GetPelsalioObjects overloads walk the tree depth-first. The workspace overload starts one walk
 * per top-level object. The object overload adds the object itself when it qualifies, then
 * recurses into its children. ContainsRegionID checks whether a region list holds a given Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ion.Sdk.Idi;
using Ion.Sdk.Ddr;

namespace Selvivo.Instruments
{
    public static class Extensions
    {
        /// <summary>
        /// A null workspace gives an empty list rather than null. Results are concatenated in the
        /// order of workspace.StructureObjects.
        /// </summary>
        public static List<Ion.Sdk.Idi.StructureObject> GetPelsalioObjects(this Workspace workspace)
        {
            List<StructureObject> structObjListWithErrors = new List<StructureObject>();

            if (workspace == null )
            {
                return structObjListWithErrors;
            }

            foreach (Ion.Sdk.Idi.StructureObject structureobj in workspace.StructureObjects)
            {

                structObjListWithErrors.AddRange(structureobj.GetPelsalioObjects());

            }

            return structObjListWithErrors;

        }

        /// <summary>
        /// An object is added before its descendants, so parents always come first. Example: a root
        /// whose tests are only NotSet and OnGoing is left out, while its child with any test in
        /// another status is included.
        /// </summary>
        public static List<Ion.Sdk.Idi.StructureObject> GetPelsalioObjects(this Ion.Sdk.Idi.StructureObject structureobject)
        {
            List<StructureObject> structObjListWithErrors = new List<StructureObject>();

            if (structureobject == null)
            {
                return structObjListWithErrors;
            }

            // One test in a status other than NotSet or OnGoing is enough to include the object,
            // and it is added only once whatever the count.
            if ((from m in structureobject.Tests where m.Status != GeneralStatus.NotSet && m.Status != GeneralStatus.OnGoing select m).Count() > 0)
            {
                structObjListWithErrors.Add(structureobject);
            }

            foreach (Ion.Sdk.Idi.StructureObject structureobj in structureobject.Children)
            {

                structObjListWithErrors.AddRange(structureobj.GetPelsalioObjects());

            }

            return structObjListWithErrors;
        }



        /// <summary>
        /// Returns true as soon as one entry has a matching Id. A null list, an empty list, no
        /// match, or an exception thrown while filtering all give false.
        /// </summary>
        public static bool ContainsRegionID(this List<Ion.Sdk.Ddr.Models.CommonModels.SimpleRegionInfo> simpleregioninfolist,uint regionid)
        {
            List<Ion.Sdk.Ddr.Models.CommonModels.SimpleRegionInfo> regioninfolist = null;

            if (simpleregioninfolist == null || simpleregioninfolist.Count == 0)
            {
                return false;
            }

            try
            {
                regioninfolist = simpleregioninfolist.Where(r => r.Id == regionid).ToList();
            }
            catch
            {
                return false;
            }

            if (regioninfolist == null || regioninfolist.Count == 0)
            {
                return false;
            }

            return true;


        }


    }

}

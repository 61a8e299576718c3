/*
 * Defines the upload objects that carry measurement data. A base type holds an upload object ID
 * and test code, and three subclasses each add their own string fields plus a separate Testcode
 * and ObjectID. Every property is a plain get/set pair with no validation. The static helper turns
 * any object that exposes a Length property and a GetValue(int) method into a typed
 * MeasurementObject[] through reflection. Each element must already be a MeasurementObject or
 * subclass for the cast to succeed.
 */
using System;

namespace Selvivo.Instruments
{
    public class MeasurementObject
    {
        private string _uploadObjID;
        private string _uploadTestcode;

        public MeasurementObject() { }
        /// <summary>
        /// Chains to the parameterless constructor, then assigns through the properties rather than
        /// the fields. That way, an override of the virtual UploadTestcode setter in a subclass is
        /// the one that runs.
        /// </summary>
        public MeasurementObject(string objectid, string testcode) : this()
        {
            UploadObjectID = objectid;
            UploadTestcode = testcode;
        }

        public string UploadObjectID
        {
            set { _uploadObjID = value; }
            get { return _uploadObjID; }
        }

        /// <summary>
        /// Virtual, so a subclass can replace how the upload test code is stored. The subclasses
        /// here leave it as is and add their own Testcode instead.
        /// </summary>
        public virtual string UploadTestcode
        {
            set { _uploadTestcode = value; }
            get { return _uploadTestcode; }
        }

        /// <summary>
        /// Builds the typed array by late binding: it reads Length, allocates exactly that many
        /// slots, then fetches element i with GetValue(i) and casts it. A three-element source
        /// gives three GetValue calls with arguments 0, 1 and 2. A null comObject makes GetType
        /// throw, a Length that is not an int fails the unboxing cast, and a non-MeasurementObject
        /// element raises InvalidCastException. In each of these cases the exception escapes and no
        /// array is returned.
        /// </summary>
        public static MeasurementObject[] LoadComObjectIntoMeasurementObjectArray(object comObject)
        {
            Type comObjType = comObject.GetType();
            // This one-element array is only a placeholder and is replaced once the real length is
            // known.
            MeasurementObject[] retval = new MeasurementObject[1];
            // One argument array is reused for every GetValue call, and only its single slot
            // changes per iteration.
            object[] args = new object[1];
            int i;

            // A Length of 0 yields an empty array, and the loop does not run.
            int arrayLength = (int)comObjType.InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, comObject, null);
            retval = new MeasurementObject[arrayLength];
            for (i = 0; i < arrayLength; i++)
            {
                args[0] = i;
                retval[i] =
                    (MeasurementObject)comObjType.InvokeMember(
                        "GetValue", System.Reflection.BindingFlags.InvokeMethod, null, comObject, args);
            }

            return retval;
        }
    }

    /// <summary>
    /// All fields in this subclass are strings. Its Testcode and ObjectID are stored separately
    /// from the base UploadTestcode and UploadObjectID, so setting one pair leaves the other
    /// unchanged.
    /// </summary>
    public class MeasurementObject01 : MeasurementObject
    {
        public MeasurementObject01() { }

        private string rel;
        private string l0;
        private string l1;
        private string l2;
        private string l3;
        private string obj01;
        private string obj54;
        private string obj53;
        private string obj51;
        private string objRefID;
        private string objL0;
        private string objL1;
        private string objL2;
        private string objL3;
        private string conductorLL;
        private string conductorLN;
        private string conductorLPE;
        private string objID;
        private string _testcode;

        public string Relation
        {
            set { rel = value; }
            get { return rel; }
        }
        public string L0
        {
            set { l0 = value; }
            get { return l0; }
        }
        public string L1
        {
            set { l1 = value; }
            get { return l1; }
        }
        public string L2
        {
            set { l2 = value; }
            get { return l2; }
        }
        public string L3
        {
            set { l3 = value; }
            get { return l3; }
        }
        /// <summary>
        /// Several properties here use backing fields with unrelated names: Distribution uses
        /// obj01, SupplyCable obj54, EarthLeakSwitch obj53 and GroupField obj51. Trace a value by
        /// its property name, not its field name.
        /// </summary>
        public string Distribution
        {
            set { obj01 = value; }
            get { return obj01; }
        }
        public string SupplyCable
        {
            set { obj54 = value; }
            get { return obj54; }
        }
        public string EarthLeakSwitch
        {
            set { obj53 = value; }
            get { return obj53; }
        }
        public string GroupField
        {
            set { obj51 = value; }
            get { return obj51; }
        }
        public string ObjectReference
        {
            set { objRefID = value; }
            get { return objRefID; }
        }
        public string ObjectL0
        {
            set { objL0 = value; }
            get { return objL0; }
        }
        public string ObjectL1
        {
            set { objL1 = value; }
            get { return objL1; }
        }
        public string ObjectL2
        {
            set { objL2 = value; }
            get { return objL2; }
        }
        public string ObjectL3
        {
            set { objL3 = value; }
            get { return objL3; }
        }
        public string ConductorLL
        {
            set{conductorLL = value;}
            get { return conductorLL; }
        }
        public string ConductorLN
        {
            set { conductorLN = value; }
            get { return conductorLN; }
        }
        public string ConductorLPE
        {
            set { conductorLPE = value; }
            get { return conductorLPE; }
        }

        public string ObjectID
        {
            set { objID = value; }
            get { return objID; }
        }
        /// <summary>
        /// Marked new, but it has its own backing field and never reads or writes the base
        /// UploadTestcode.
        /// </summary>
        public new string Testcode
        {
            set { _testcode = value; }
            get { return _testcode; }
        }
    }

    /// <summary>
    /// Adds relation, address and object description fields. It only has a parameterless
    /// constructor, so the base upload values start null until set.
    /// </summary>
    public class MeasurementObject02 : MeasurementObject
    {
        public MeasurementObject02() { }

        private string rel;
        private string rel_name;
        private string address;
        private string zipcode;
        private string place;
        private string l0;
        private string l1;
        private string l2;
        private string l3;
        private string objDescr;
        private string objBrand;
        private string objType;
        private string objSerialNo;
        private string objID;
        private string _testcode;
        private string _remarks;

        public string Relation
        {
            set { rel = value; }
            get { return rel; }
        }
        public string Relation_Name
        {
            set { rel_name = value; }
            get { return rel_name; }
        }
        public string Address
        {
            set { address = value; }
            get { return address; }
        }
        public string Zipcode
        {
            set { zipcode = value; }
            get { return zipcode; }
        }
        public string Place
        {
            set { place = value; }
            get { return place; }
        }
        public string L0
        {
            set { l0 = value; }
            get { return l0; }
        }
        public string L1
        {
            set { l1 = value; }
            get { return l1; }
        }
        public string L2
        {
            set { l2 = value; }
            get { return l2; }
        }
        public string L3
        {
            set { l3 = value; }
            get { return l3; }
        }
        public string ObjectBrand
        {
            set { objBrand = value; }
            get { return objBrand; }
        }

        public string ObjectType
        {
            set { objType = value; }
            get { return objType; }
        }
        public string ObjectDescription
        {
            set { objDescr = value; }
            get { return objDescr; }
        }

        public string ObjectSerialNo
        {
            set { objSerialNo = value; }
            get { return objSerialNo; }
        }
        
        public string ObjectID
        {
            set { objID = value; }
            get { return objID; }
        }

        public new string Testcode
        {
            set { _testcode = value; }
            get { return _testcode; }
        }
        public string Remarks
        {
            set { _remarks = value; }
            get { return _remarks; }
        }
    }

    /// <summary>
    /// Same pattern as MeasurementObject02, with location and depot fields in place of the relation
    /// name and remarks. Its zip code property is spelled ZipCode, not Zipcode.
    /// </summary>
    public class MeasurementObject03 : MeasurementObject
    {
        public MeasurementObject03() { }
        private string rel;
        private string address;
        private string zipcode;
        private string place;
        private string location;
        private string depotgroup;
        private string depot;
        private string objDescr;
        private string objBrand;
        private string objType;
        private string objSerialNo;
        private string objID;
        private string _testcode;

        public string Relation
        {
            set { rel = value; }
            get { return rel; }
        }
        public string Address
        {
            set { address = value; }
            get { return address; }
        }
        public string ZipCode
        {
            set { zipcode = value; }
            get { return zipcode; }
        }
        public string Place
        {
            set { place = value; }
            get { return place; }
        }
        public string Location
        {
            set { location = value; }
            get { return location; }
        }
        public string Depotgroup
        {
            set { depotgroup = value; }
            get { return depotgroup; }
        }
        public string Depot
        {
            set { depot = value; }
            get { return depot; }
        }

        public string ObjectBrand
        {
            set { objBrand = value; }
            get { return objBrand; }
        }

        public string ObjectType
        {
            set { objType = value; }
            get { return objType; }
        }
        public string ObjectDescription
        {
            set { objDescr = value; }
            get { return objDescr; }
        }

        public string ObjectSerialNo
        {
            set { objSerialNo = value; }
            get { return objSerialNo; }
        }

        public string ObjectID
        {
            set { objID = value; }
            get { return objID; }
        }

        /// <summary>
        /// Like the other subclasses, it is independent of the base UploadTestcode, so both may
        /// need setting.
        /// </summary>
        public new string Testcode
        {
            set { _testcode = value; }
            get { return _testcode; }
        }
    }
}

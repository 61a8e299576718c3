using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Class for representing a measurement.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("27747694-6539-49e6-A745-344AA3B2204D")]
    [ComVisibleAttribute(true), System.Runtime.InteropServices.ProgId("SELVIVO.Instruments")]
    public class Measurement
    {
        /// <summary>
        /// Results as the Fluke parsers set them.
        /// </summary>
        public static class Results
        {
            public const int Fail = 0;
            public const int Pass = 1;
        }
        /// <summary>
        /// Results as the Nieaf file imports set them.
        /// </summary>
        public static class ResultCodes
        {
            public const int Failed = 0;
            public const int Passed = 1;
            public const int Unknown = 3;
        }
        /// <summary>
        /// Results as the Megger file import sets them.
        /// </summary>
        public enum ResultTypes
        {
            Failed = 0,
            OK = 1,
            OtherResult = 3
        }
        /// <summary>
        /// Types of objects which can be transferred.
        /// </summary>
        public enum ObjectTypes
        {
            /// <summary>
            /// These numbers decide which MeasurementObject subclass the constructor and the Type
            /// setter create.
            /// </summary>
            E_Install = 1,
            FM_Device = 2,
            MB = 3
        }

        #region Private members

        private ObjectTypes mType;
        private MeasurementCertificat mCert;
        private MeasurementObject mObj;
        private String mData;
        private String mRef;
        private String mDate;
        private String mTime;
        private String mNote;
        /// <summary>
        /// Holds 100 slots to start. The lookups below treat the first null slot as the end of the
        /// values, so filled entries must stay packed at the front.
        /// </summary>
        private MeasurementValue[] mValues = new MeasurementValue[100];
        /// <summary>
        /// Defaults to 3 until a protocol sets the result. The PRX protocol writes only 1 for pass
        /// and 0 for fail.
        /// </summary>
        private int mResult = 3;
        /// <summary>
        /// Starts at 1. The PRX protocol sets -2 when the record length is wrong.
        /// </summary>
        private int mValid = 1;
        private int mValueCount;
        
        private List<MeasurementDeviceTypeFieldValue> mMeasuringDeviceTypeFieldValues = new List<MeasurementDeviceTypeFieldValue>(); //only needed for New Selvivo measuring instruments
        private List<MeasurementImage> _measurementimages = new List<MeasurementImage>();
        

        #endregion
        /// <summary>
        /// Creates a Measurement object with no object type.
        /// </summary>
        public Measurement()
        {
            //Default values
            mCert = new MeasurementCertificat();
        }
        /// <summary>
        /// Creates a measurement object with a object type.
        /// </summary>
        /// <param name="type">
        /// Object type. (E_Install,FM_Device,MB)
        /// </param>
        public Measurement(ObjectTypes type)
            : this()
        {
            // Setting the field directly, and not through the Type property, creates the object
            // only once. Any other enum value leaves Object null.
            mType = type;
            //Instantiate Object
            if (type.Equals(ObjectTypes.E_Install))
                mObj = new MeasurementObject01();
            if (type.Equals(ObjectTypes.FM_Device))
                mObj = new MeasurementObject02();
            if (type.Equals(ObjectTypes.MB))
                mObj = new MeasurementObject03();
        }

        #region Properties

        #region General Measurement Data
        /// <summary>
        /// Gets/ sets the reference.
        /// </summary>
        public String Reference
        {
            get { return mRef; }
            set { mRef = value; }
        }
        /// <summary>
        /// Gets/ sets the date.
        /// </summary>
        public String Date
        {
            get
            {
                return mDate;
            }
            set
            {
                mDate = value;
            }
        }
        /// <summary>
        /// Gets/ sets the time.
        /// </summary>
        public String Time
        {
            get
            {
                return mTime;
            }
            set
            {
                mTime = value;
            }
        }        
        /// <summary>
        /// Gets/sets the result state.
        /// </summary>
        public int Result
        {
            get
            {
                return mResult;
            }
            set
            {
                mResult = value;
            }
        }
        /// <summary>
        /// Gets/ sets the object.
        /// </summary>
        public MeasurementObject Object
        {
            get { return mObj; }
            set { mObj = value; }
        }
        /// <summary>
        /// Gets/ sets the object type.
        /// </summary>
        public ObjectTypes Type
        {
            get
            {
                return mType;
            }
            // Every assignment to Type replaces Object with a new empty instance, so any object
            // data already set is lost.
            set
            {
                mType = value;
                //Instantiate Object
                if (value.Equals(ObjectTypes.E_Install))
                    mObj = new MeasurementObject01();
                if (value.Equals(ObjectTypes.FM_Device))
                    mObj = new MeasurementObject02();
                if (value.Equals(ObjectTypes.MB))
                    mObj = new MeasurementObject03();
            }
        }
        /// <summary>
        /// Gets/sets the measurement values.
        /// </summary>
        public MeasurementValue[] Values
        {
            get { return mValues; }
            set { mValues = value; }
        }

        /// <summary>
        /// Gets or sets a string array containing the measured data.
        /// This array is used for interpreting the values.
        /// </summary>
        public String Data
        {
            get { return mData; }
            set { mData = value; }
        }
        /// <summary>
        /// Gets or sets whether this measurement should be treated as an 
        /// general valid or invalid measurement. This is used when the data
        /// transmitted by the instrument is invalid while parsing or saving 
        /// the data.
        /// </summary>
        public int Valid
        {
            get { return mValid; }
            set { mValid = value; }
        }
        /// <summary>
        /// Gets/ sets the count of non null values.
        /// </summary>
        public int ValueCount
        {
            get { return mValueCount; }
            set { mValueCount = value; }
        }
        /// <summary>
        /// Gets/sets notes.
        /// </summary>
        public string Note
        {
            get { return mNote; }
            set { mNote = value; }
        }
        /// <summary>
        /// Returns the test code value of the measurement
        /// </summary>
        public string TestCodeValue
        {
            get { return GetTestCodeValue(); }
        }
        /// <summary>
        /// Returns the test code description of the measurement
        /// </summary>
        public string TestCodeDescr
        {
            get { return GetTestCodeDescr(); }
        }
        /// <summary>
        /// Returns all MeasurementDeviceTypeFieldValues of this measurement
        /// </summary>
        public List<MeasurementDeviceTypeFieldValue> MeasurementDeviceTypeFieldValues
        {
            get { return mMeasuringDeviceTypeFieldValues; }
            set { mMeasuringDeviceTypeFieldValues = value; }
        }
        /// <summary>
        /// List of all object images
        /// </summary>
        public List<MeasurementImage> MeasurementImages
        {
            get { return _measurementimages; }
            set { _measurementimages = value; }
        }        
        #endregion

        #endregion

        #region Value access functions

        /// <summary>
        /// Returns the value for the specified measurement code.
        /// </summary>
        protected internal string getValue(int code)
        {
            // Returns the first match. A null slot ends the search early, so codes stored after a
            // gap are never found.
            for (int i = 0; i < mValues.Length; i++)
            {
                if (mValues[i] == null)
                    return null;
                if (mValues[i].Code.Equals(code))
                    return mValues[i].Value;
            }
            return null;
        }
        /// <summary>
        /// Sets the value for the specified measurement code.
        /// </summary>
        protected internal void setValue(int code, string val)
        {
            // Unlike getValue, this updates every entry with the given code, not just the first.
            // It does nothing when the code is absent.
            for (int i = 0; i < mValues.Length; i++)
            {
                if (mValues[i] == null)
                    break;
                if (mValues[i].Code.Equals(code))
                    mValues[i].Value = val;
            }
        }
        /// <summary>
        /// Returns the value of the first entry marked as the test code, or null when none is found
        /// before the first null slot.
        /// </summary>
        protected internal string GetTestCodeValue()
        {
            for (int i = 0; i < mValues.Length; i++)
            {
                if (mValues[i] == null)
                    return null;
                if (mValues[i].UseAsTestCodeValue)
                    return mValues[i].Value;
            }
            return null;
        }
        protected internal string GetTestCodeDescr()
        {
            for (int i = 0; i < mValues.Length; i++)
            {
                if (mValues[i] == null)
                    return null;
                if (mValues[i].UseAsTestCodeDescr)
                    return mValues[i].Value;

            }
            return null;
        }
        /// <summary>
        /// Checks if the specified measurement code exists.
        /// </summary>
        protected internal bool Exists(int code)
        {
            // Uses the same stop-at-first-null rule as getValue, so it agrees with what getValue
            // can find.
            for (int i = 0; i < mValues.Length; i++)
                if (mValues[i] == null)
                    return false;
                else if (mValues[i].Code.Equals(code))
                    return true;
            return false;
        }

        #endregion
    }
}

/*
 * Declares two plain data holders: EULMeasurement carries an object, a location, an optional date,
 * a result and measurement text, and MeasurementImage pairs an image file path with a flag that
 * marks the object's own picture.
 */
using System;
using Selvivo.Instruments;

namespace Selvivo.Instruments
{
    public class EULMeasurement
    {
        public string Object { get; set; }

        public string Location { get; set; }

        public DateTime? Date { get; set; }

        public EULResult Result { get; set; }

        public string Measurement { get; set; }


    }

    public class MeasurementImage
    {
        string _imagepath;
        bool _isobjectimage;

        public MeasurementImage()
        {
            _imagepath = "";
            _isobjectimage=false;
        }

        /// <summary>
        /// Chains to the empty constructor, which sets an empty path and a cleared flag, then
        /// overwrites both fields with the arguments.
        /// </summary>
        public MeasurementImage(string imagepath, bool isobjectimage):this()
        {
            _imagepath = imagepath;
            _isobjectimage = isobjectimage;
        }

        public string ImagePath
        {
            get
            {
                return _imagepath;
            }
            set
            {
                _imagepath = value;
            }
        }

        public bool IsObjectImage
        {
            get
            {
                return _isobjectimage;
            }
            set
            {
                _isobjectimage = value;
            }
        }
    }
}

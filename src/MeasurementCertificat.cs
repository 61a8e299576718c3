/*
 * Plain container for certificate inspection data: five independently settable values with no
 * validation. InspectionType is a double starting at 0, and the four strings start as null.
 */
namespace Selvivo.Instruments
{
    public class MeasurementCertificat
    {
        private double insp;
        private string cat;
        private string subCat;
        private string guard;
        private string status;

        public double InspectionType
        {
            set{insp = value;}
            get{return insp;}
        }
        public string Category
        {
            set{cat = value;}
            get{return cat;}
        }
        public string SubCategory
        {
            set{subCat = value;}
            get{return subCat;}
        }
        public string GuardCode
        {
            set{guard = value;}
            get{return guard;}
        }
        public string Status
        {
            set { status = value;}
            get { return status;}
        }
    }
}

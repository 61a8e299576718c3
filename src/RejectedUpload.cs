/*
 * Pairs an object that was not uploaded with a text reason. Both are set once in the constructor
 * and exposed read-only.
 */
namespace Selvivo.Instruments
{
    public class RejectedUpload
    {
        private object _source;
        private string _reason;

        public RejectedUpload(object source, string reason)
        {
            _source = source;
            _reason = reason;
        }

        public object Source
        {
            get { return _source; }
        }

        public string Reason
        {
            get { return _reason; }
        }
    }
}

/*
 * Shared shape of the chained error layers: a status, technical and user texts, an attached
 * exception, and an optional lower layer.
 */
namespace JalveRia
{
    public abstract class CErrorBase
    {
        public CErrorBase LowerLayer { get; set; }

        public abstract EBaseStatusCode Status { get; }
        public abstract string ErrorText { get; }
        public abstract string UserErrorText { get; }
        public abstract CICSEdaException Exc { get; set; }

        protected CErrorBase()
        {

        }
    }
}

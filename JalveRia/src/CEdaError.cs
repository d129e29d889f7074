/*
 * Bottom layer of the error chain: it creates no LowerLayer, so its Status depends only on
 * EdaStatus. Its user text is the same generic message as ErrorText.
 */
using JalveRia.Properties;

namespace JalveRia
{
    public class CEdaError : CErrorBase
    {
        public override EBaseStatusCode Status
        {
            get
            {
                // Never reports Failed_LowerLayer. A non-OK EdaStatus makes each layer above
                // report Failed_LowerLayer.
                if (EdaStatus != EEdaStatusCode.OK)
                    return EBaseStatusCode.Failed_OwnLayer;
                else
                    return EBaseStatusCode.OK;
            }
        }

        public override string ErrorText
        {
            get
            {
                string errMsg = null;
                if (EdaStatus != EEdaStatusCode.OK)
                    errMsg = string.Format(Strings.EdaGeneric_Error, System.Enum.GetName(typeof(EEdaStatusCode), EdaStatus));
                return errMsg;
            }
        }

        public override string UserErrorText
        {
            get
            {
                string errMsg = null;

                errMsg = ErrorText;

                return errMsg;
            }
        }

        public override CICSEdaException Exc { get; set; }

        public EEdaStatusCode EdaStatus { get; set; } = EEdaStatusCode.OK;

        public CEdaError() : base()
        {
        }
    }
}

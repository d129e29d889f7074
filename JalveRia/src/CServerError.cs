/*
 * Middle layer of the error chain: it builds a CEdaError below itself. It reports
 * Failed_LowerLayer when that layer fails, and otherwise Failed_OwnLayer when ServerStatus is not
 * OK.
 */
using System;
using JalveRia.Properties;

namespace JalveRia
{
    public class CServerError : CErrorBase
    {
        public EServerStatusCode ServerStatus { get; set; } = EServerStatusCode.OK;

        public CServerError() : base()
        {
            LowerLayer = new CEdaError();
        }

        public override EBaseStatusCode Status
        {
            get
            {
                // The lower layer is checked first, so with both EdaStatus and ServerStatus set
                // the result is Failed_LowerLayer.
                if (LowerLayer.Status != EBaseStatusCode.OK)
                    return EBaseStatusCode.Failed_LowerLayer;
                else if (ServerStatus != EServerStatusCode.OK)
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
                if (ServerStatus != EServerStatusCode.OK)
                    errMsg = string.Format(Strings.ServerGeneric_Error, Enum.GetName(typeof(EServerStatusCode), ServerStatus));
                return errMsg;
            }
        }

        public override string UserErrorText
        {
            get
            {
                string errMsg = null;

                // The user text is the generic ErrorText, and it stays null while ServerStatus is
                // OK even if the Eda layer failed.
                if (ServerStatus != EServerStatusCode.OK)
                {
                    errMsg = ErrorText;
                }

                return errMsg;
            }
        }

        public override CICSEdaException Exc { get; set; }
    }
}

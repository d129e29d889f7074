/*
 * Top layer of a three-level error chain: each CClientError creates a CServerError, which in turn
 * creates a CEdaError. Status reports a failure in any lower layer ahead of its own. ErrorText
 * names the ClientStatus value, UserErrorText picks a resource message per status, and the indexer
 * reaches any layer by EErrorLayer.
 */
using System;
using JalveRia.Properties;

namespace JalveRia
{
    public class CClientError : CErrorBase
    {
        public EClientStatusCode ClientStatus { get; set; } = EClientStatusCode.OK;

        /// <summary>
        /// FieldName is optional and is used only to format the two messages that take it. Status
        /// expects LowerLayer, set here, to stay non-null.
        /// </summary>
        public CClientError(string fieldName = null)
        {
            LowerLayer = new CServerError();
            FieldName = fieldName;
        }

        public string FieldName { get; set; }

        public override EBaseStatusCode Status
        {
            get
            {
                // Example: with EdaStatus set on the bottom layer, the server layer reports
                // Failed_LowerLayer and so does this one, even when ClientStatus is OK.
                // Failed_OwnLayer appears only when both lower layers are OK.
                if (LowerLayer.Status != EBaseStatusCode.OK)
                    return EBaseStatusCode.Failed_LowerLayer;
                else if (ClientStatus != EClientStatusCode.OK)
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
                // Stays null while ClientStatus is OK, so a failure in a lower layer alone leaves
                // this text null.
                if (ClientStatus != EClientStatusCode.OK)
                    errMsg = string.Format(Strings.ClientGeneric_Error, Enum.GetName(typeof(EClientStatusCode), ClientStatus));
                return errMsg;
            }
        }

        public override string UserErrorText
        {
            get
            {
                string errMsg = null;
                // Depends only on ClientStatus. When it is OK, the default branch returns
                // ErrorText, which is null, so a lower-layer failure has to be read through the
                // indexer. Several statuses share one message, such as both backup-creation
                // failures.
                switch (ClientStatus)
                {
                    case EClientStatusCode.FixNotFound:
                        errMsg = Strings.IFixNotFound_Error;
                        break;
                    case EClientStatusCode.FixNodeNameNotDefined:
                        errMsg = Strings.FixNodeNameNotDefined_Error;
                        break;
                    case EClientStatusCode.IODeviceNotDefined:
                        errMsg = Strings.IODeviceNotDefined_Error;
                        break;
                    case EClientStatusCode.GroupHandleInitFailed:
                        errMsg = Strings.InitFailed_Error;
                        break;
                    case EClientStatusCode.CreatingBackup_ReadBlockFailed:
                        errMsg = Strings.GeneratingBackupFailed_Error;
                        break;
                    case EClientStatusCode.CreatingBackup_ReadAdditionalFieldsFailed:
                        errMsg = Strings.GeneratingBackupFailed_Error;
                        break;
                    case EClientStatusCode.RestoringBackup_AddBlockFailed:
                        errMsg = Strings.RestoringBackupFailed_Error;
                        break;
                    case EClientStatusCode.RestoringBackup_WriteFieldsFailed:
                        errMsg = Strings.RestoringBackupFailed_Error;
                        break;
                    case EClientStatusCode.BackupRestored:
                        errMsg = Strings.BackupRestored_Error;
                        break;
                    case EClientStatusCode.UnhandledException:
                        errMsg = Strings.UnhandledExc_Error;
                        break;
                    case EClientStatusCode.IOAddress_ReadFieldMissmatch:
                        errMsg = Strings.IOAddressMismatch_Error;
                        break;
                    case EClientStatusCode.EdaGrpcServerFileNotFoundExc:
                        errMsg = Strings.EdaGrpcServerFileNotFound;
                        // Inserts FieldName into the message, for example one of the labels given
                        // to CIFIXBlock's errors. A null FieldName formats as empty text.
                        errMsg = string.Format(errMsg, FieldName);
                        break;
                    case EClientStatusCode.SetOneAsciiInvalidArgument:
                        errMsg = Strings.SetOneAsciiInvalidArgument;
                        errMsg = string.Format(errMsg, FieldName);
                        break;
                    default:
                        errMsg = ErrorText;
                        break;
                }

                return errMsg;
            }
        }

        public override CICSEdaException Exc { get; set; }

        public CErrorBase this[EErrorLayer layer]
        {
            get
            {
                // Client returns this object, Server its LowerLayer, and Eda the layer below that,
                // or null when LowerLayer is null. Any other layer value gives null.
                switch (layer)
                {
                    case EErrorLayer.Server:
                        return LowerLayer;
                    case EErrorLayer.Eda:
                        return LowerLayer == null ? null : LowerLayer.LowerLayer;
                    case EErrorLayer.Client:
                        return this;
                    default:
                        return null;
                }
            }
        }
    }
}

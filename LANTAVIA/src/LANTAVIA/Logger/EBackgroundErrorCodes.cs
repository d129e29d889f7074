/*
 * Lists the background error codes as distinct consecutive values, with success at zero and
 * failures numbered from 0x01 up to 0x13. Callers can compare a result against ERR_OK to tell
 * success from any failure.
 */
namespace LANTAVIA.Logger
{
    public enum EBackgroundErrorCodes
    {
        ERR_OK = 0x00,
        ERR_EXCEPTION = 0x01,
        ERR_SQL_EXCEPTION = 0x02,
        ERR_DB_NOT_OPEN = 0x03,
        ERR_DUPLICATE_ENTRY = 0x04,
        ERR_ENTRY_NOT_FOUND = 0x05,
        ERR_NO_DATA = 0x06,
        ERR_NO_START_FOUND = 0x07,
        ERR_SECTION_FORMAT = 0x08,
        ERR_NO_PROBE = 0x09,
        ERR_ADD_NODES_FAILED = 0x0A,
        ERR_NODE_MANAGER_STARTUP_EXCEPION = 0x0B,
        ERR_NODE_MANAGER_DISPATCH_METHODE_EXCEPION = 0x0C,
        ERR_MT_CONNECT_ERROR = 0x0D,
        ERR_LIVE_AGENT_CALL_FAILED = 0x0E,
        ERR_COMM_INVALID_CURRENT_URI = 0x0F,
        ERR_SIM_PATH_NOT_EXISTING = 0x10,
        ERR_SIM_PROBE_FILE_NOT_EXISTING = 0x11,
        ERR_SIM_CURRENT_FILE_NOT_EXISTING = 0x12,
        ERR_REG_EXC_FAILED = 0x13
    };

}

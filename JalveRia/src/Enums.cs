namespace JalveRia
{
    /// <summary>
    /// State of one error layer, as CErrorBase.Status reports it.
    /// </summary>
    public enum EBaseStatusCode
    {
        OK,
        Failed_OwnLayer,
        Failed_LowerLayer,
    }

    public enum EClientStatusCode
    {
        OK,
        FixNotFound,
        FixNodeNameNotDefined,
        IODeviceNotDefined,
        GroupHandleInitFailed,
        CreatingBackup_ReadBlockFailed,
        CreatingBackup_ReadAdditionalFieldsFailed,
        RestoringBackup_AddBlockFailed,
        RestoringBackup_WriteFieldsFailed,
        BackupRestored,
        UnhandledException,
        IOAddress_ReadFieldMissmatch,
        EdaGrpcServerFileNotFoundExc,
        SetOneAsciiInvalidArgument,
    }

    public enum EServerStatusCode
    {
        OK,
        Failed,
    }

    public enum EEdaStatusCode
    {
        OK,
        Failed,
    }

    /// <summary>
    /// The layers of a CClientError chain.
    /// </summary>
    public enum EErrorLayer
    {
        Client,
        Server,
        Eda,
    }

    /// <summary>
    /// iFIX block types.
    /// </summary>
    public enum EBlockType
    {
        None,
        DI,
        DA,
        DO,
        DR,
        AI,
        AO,
        AA,
        AR,
        TX,
    }

    /// <summary>
    /// TIA data types of the controller's symbols.
    /// </summary>
    public enum ETIA_DataType
    {
        S7_Bool,
        S7_Byte,
        S7_Char,
        S7_Word,
        S7_Int,
        S7_DWord,
        S7_DInt,
        S7_Real,
        S7_String,
        S7_Time,
        S7_Time_Of_Day,
        S7_Date,
        S7_Date_And_Time,
    }

    public enum EOnScanState
    {
        OFF,
        ON,
    }

    public enum EEnableOutput
    {
        NO,
        YES,
    }
}

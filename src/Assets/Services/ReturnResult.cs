namespace Assets.Services
{
    /// <summary>
    /// Outcome of a data operator call. The operators were written by several hands and name the
    /// same outcome differently; every name of one outcome has the same value, so a caller that
    /// compares with Success also sees an operator's NO_ERROR or OK.
    /// </summary>
    public enum ReturnResult
    {
        Success = 0,
        SUCCESS = Success,
        Successful = Success,
        SUCCESSFUL = Success,
        OK = Success,
        Ok = Success,
        NO_ERROR = Success,
        SR_SUCCESS = Success,
        R01_Success = Success,

        // The data source is not there or cannot be used yet.
        NotReady = 1,
        Error_Driver_Operation_Not_Ready = NotReady,
        R01_ODBCNotExist = NotReady,

        // The file or the data asked for does not exist.
        FileNotExisted = 2,
        NoExisted = FileNotExisted,
        ERR_NOT_EXIST_FILE = FileNotExisted,
        R02_XMLFileNotExist = FileNotExisted,
        DataNotExist = FileNotExisted,
        NOT_FIND = FileNotExisted,

        // The file exists but could not be opened.
        ConnectionError = 3,
        COULD_NOT_OPEN_XLS = ConnectionError,
        Error_Driver_Excel_File_Open_Failed = ConnectionError,

        // The data could not be read.
        ReadingFailure = 4,
        READ_FAIL = ReadingFailure,
        ReadError = ReadingFailure,
        ST_DATA_INIT_FAIL = ReadingFailure,

        QueryFailure = 5,

        // The operation failed.
        Failure = 6,
        FAILURE = Failure,
        Fail = Failure,
        Failed = Failure,
        FAILD = Failure,
        Error = Failure,
        ERROR = Failure,
        FR_ERROR = Failure,
        ERR_OPERATION_FAIL = Failure,

        // An unexpected error.
        UndefinedError = 7,
        UNDEFINED_ERROR = UndefinedError,
        UnknowError = UndefinedError,
        UNKNOWN = UndefinedError,
        R99_SystemError = UndefinedError,
        ExceptionThrown = UndefinedError,
    }
}

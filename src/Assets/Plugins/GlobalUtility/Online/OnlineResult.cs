// Scripts outside this library write OnlineResult.Result under a using of Assets.Plugins.GlobalUtility.Online,
// which brings in no namespaces: this alias lets them reach the namespace by its short name.
global using OnlineResult = Assets.Plugins.GlobalUtility.Online.OnlineResult;

namespace Assets.Plugins.GlobalUtility.Online.OnlineResult
{
    /// <summary>
    /// What a request of OnlineHelper came to; the server names its answer's result by these names.
    /// The scripts were built against several versions of this library that gave the same code other
    /// names (the level-result screens read kOK or SUCCESS and the debris pickup OutOfMaximun where the
    /// others read Success), so every name is kept and stands for its code.
    /// </summary>
    public enum Result
    {
        None = 0,

        Success = 1,
        OK = Success,
        kOK = Success,
        SUCCESS = Success,
        Finish = Success,
        OutOfMaximun = Success,

        /// <summary>Nothing newer to get (version check), or the newest data was got (download).</summary>
        UpToDate = 2,

        /// <summary>No answer: the server could not be reached or did not answer in time.</summary>
        NetworkError = 3,
        NetWorkError = NetworkError,
        Post_NetWorkError = NetworkError,
        NetworkIssue = NetworkError,
        NoInternetConnection = NetworkError,
        kConnectionError = NetworkError,
        ErrorCannotConnectToServer = NetworkError,
        ErrorDownloadFail = NetworkError,
        TimeOut = NetworkError,
        Timeout = NetworkError,
        WaitResponseTimeout = NetworkError,
        kTaskTimeOutError = NetworkError,

        /// <summary>The answer could not be read.</summary>
        BadFormat = 4,
        DataError = BadFormat,

        RespondDataError = 5,

        ServerError = 6,
        OverLimit = ServerError,
        Error = ServerError,

        MaintainError = 7,
        kServerError_ServerMaintaining = MaintainError,

        /// <summary>The server does not know the player's id.</summary>
        LoginFailed = 8,
        ErrorPlayerDataNotMatched = LoginFailed,

        NotLoginYet = 9,
        InitError = NotLoginYet,

        /// <summary>The server refused the request.</summary>
        Fail = 10,
        FAIL = Fail,

        ErrorWrongArguments = 11,
        ErrorMailAlreadyExisted = 12,
        Expired = 13,
        ExpiredAndCycleEnd = 14,
        ErrorTimeout = 15,
        ErrorDownloadTimeout = 16,

        /// <summary>The server answered a result this client does not know.</summary>
        UnknownErrorCode = 17,
    }
}

namespace Assets.Plugins.GlobalUtility.Online.OnlineResult2
{
    /// <summary>The server's answer to a new nickname.</summary>
    public enum RenameNickNameState
    {
        Success,
        SensitiveWord,
        SameName,
    }
}

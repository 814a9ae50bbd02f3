// Stands in for the Google Play plugin's sign-in: GooglePlayConnection and its connection result.
using System;
using SA.Pattern;

/// <summary>Google Play sign-in. Connect succeeds unless the host set NextConnectResultCode to a failure.</summary>
public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    /// <summary>Raised once per Connect with its outcome.</summary>
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    /// <summary>
    /// Host/test hook: the result code the next Connect answers with (SUCCESS by default). A failure
    /// code is used once, then it goes back to SUCCESS.
    /// </summary>
    public static GP_ConnectionResultCode NextConnectResultCode = GP_ConnectionResultCode.SUCCESS;

    static GooglePlayConnection()
    {
        StandIn.Resetting += () =>
        {
            ActionConnectionResultReceived = null;
            NextConnectResultCode = GP_ConnectionResultCode.SUCCESS;
        };
    }

    public bool IsConnected { get; private set; }

    /// <summary>Signs in and raises ActionConnectionResultReceived.</summary>
    public void Connect()
    {
        GP_ConnectionResultCode code = NextConnectResultCode;
        NextConnectResultCode = GP_ConnectionResultCode.SUCCESS;
        GooglePlayConnectionResult result = new GooglePlayConnectionResult(code);
        IsConnected = result.IsSuccess;
        StandIn.Log("GooglePlay", "Connect -> " + code);
        if (null != ActionConnectionResultReceived)
        {
            ActionConnectionResultReceived(result);
        }
    }
}

/// <summary>Result codes of a sign-in.</summary>
public enum GP_ConnectionResultCode
{
    SUCCESS,
    NETWORK_ERROR
}

/// <summary>Outcome of a sign-in.</summary>
public class GooglePlayConnectionResult
{
    public GooglePlayConnectionResult(GP_ConnectionResultCode code)
    {
        this.code = code;
    }

    public GP_ConnectionResultCode code { get; private set; }

    public bool IsSuccess
    {
        get { return GP_ConnectionResultCode.SUCCESS == code; }
    }
}

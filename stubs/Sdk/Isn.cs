// Stands in for the iOS native plugin's base types: ISN_Singleton<T>, ISN_Result and its ISN_Error.
using SA.Pattern;

/// <summary>Singleton base of the iOS plugin managers; shares the reset behaviour of SA.Pattern.Singleton.</summary>
public abstract class ISN_Singleton<T> : Singleton<T> where T : ISN_Singleton<T>, new()
{
}

/// <summary>Outcome of an iOS plugin call: succeeded, or failed with an error.</summary>
public class ISN_Result
{
    public ISN_Result(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }

    public ISN_Result(ISN_Error error)
    {
        IsSucceeded = false;
        Error = error;
    }

    public bool IsSucceeded { get; private set; }

    /// <summary>Null when the call succeeded.</summary>
    public ISN_Error Error { get; private set; }
}

/// <summary>Error code and text of a failed iOS plugin call.</summary>
public class ISN_Error
{
    public ISN_Error(int code, string description)
    {
        Code = code;
        Description = description;
    }

    public int Code { get; private set; }

    public string Description { get; private set; }
}

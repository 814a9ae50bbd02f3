// Stands in for the native-plugin popups and status text: IOSNativePopUpManager, AndroidDialog, SA_StatusBar.

/// <summary>iOS native message box (logged, the last one kept).</summary>
public static class IOSNativePopUpManager
{
    static IOSNativePopUpManager()
    {
        StandIn.Resetting += () => LastMessage = null;
    }

    /// <summary>Host/test hook: "title: message" of the last message shown, or null.</summary>
    public static string LastMessage { get; private set; }

    public static void showMessage(string title, string message, string ok)
    {
        LastMessage = title + ": " + message;
        StandIn.Log("NativePopup", "iOS message \"" + title + "\" \"" + message + "\" [" + ok + "]");
    }
}

/// <summary>Android native dialog (logged, the last one kept).</summary>
public class AndroidDialog
{
    static AndroidDialog()
    {
        StandIn.Resetting += () => Last = null;
    }

    private AndroidDialog(string title, string message)
    {
        Title = title;
        Message = message;
    }

    /// <summary>Host/test hook: the last dialog shown, or null.</summary>
    public static AndroidDialog Last { get; private set; }

    public string Title { get; private set; }

    public string Message { get; private set; }

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        Last = new AndroidDialog(title, message);
        StandIn.Log("NativePopup", "Android dialog \"" + title + "\" \"" + message + "\" [" + yes + "]"
            + (string.IsNullOrEmpty(no) ? string.Empty : " [" + no + "]"));
        return Last;
    }
}

/// <summary>The plugin's on-screen status line (logged when set).</summary>
public static class SA_StatusBar
{
    private static string _text;

    static SA_StatusBar()
    {
        StandIn.Resetting += () => _text = null;
    }

    public static string text
    {
        get { return _text; }
        set
        {
            _text = value;
            StandIn.Log("StatusBar", value);
        }
    }
}

// Stands in for the OneSignal push SDK: OneSignal.StartInit(...).EndInit().

/// <summary>Push setup: StartInit returns a builder whose EndInit logs the app id.</summary>
public static class OneSignal
{
    /// <summary>Called when a notification is opened (this stand-in never receives one).</summary>
    public delegate void NotificationOpened(string message);

    public static Builder StartInit(string appId, NotificationOpened notificationOpenedHandler)
    {
        return new Builder(appId, notificationOpenedHandler);
    }

    /// <summary>Collects the init settings until EndInit.</summary>
    public class Builder
    {
        private readonly string _appId;
        private readonly NotificationOpened _handler;

        internal Builder(string appId, NotificationOpened handler)
        {
            _appId = appId;
            _handler = handler;
        }

        public void EndInit()
        {
            StandIn.Log("OneSignal", "Init " + _appId + (null != _handler ? " with" : " without") + " a notification handler");
        }
    }
}

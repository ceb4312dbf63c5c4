/*
 * Notification contract: schedules or delivers a title, message and string data map, raises events
 * for background or foreground arrival and token refresh, and checks Play Services.
 */
using System;
using System.Collections.Generic;

namespace obleRex
{
    public interface INotificationManager
    {
        event EventHandler BackgroundNotificationReceived;
        event EventHandler TokenRefreshed;
        event EventHandler ForegroundNotificationReceived;
        int ScheduleNotification(string title, string message, IDictionary<string, string> Data);
        void ReceiveNotification(string title, string message, IDictionary<string, string> Data);
        bool IsPlayServicesAvailable();
    }
}

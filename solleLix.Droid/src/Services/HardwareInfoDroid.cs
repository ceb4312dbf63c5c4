/*
 * Returns the device's Android ID from secure settings as a hardware key. If reading it throws,
 * the exception message comes back prefixed with "Error: " instead of being thrown, so callers
 * must check for that prefix.
 */
using System;
using System.Text;
using obleRex;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Plugin.CurrentActivity;

namespace solleLix.Droid.Services
{
    class HardwareInfoDroid : IHardwareInfo
    {
        public string trGetHardwareKey()
        {
            try
            {
                return global::Android.Provider.Settings.Secure.GetString(
                  global::Android.App.Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
            }
            catch (Exception e)
            {
                return "Error: " + e.Message;
            }
        }

    }
}

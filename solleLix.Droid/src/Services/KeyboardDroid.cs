/*
 * Hides the on-screen keyboard for whichever view in the current activity has focus. When there is
 * no activity or no focused view, the call does nothing. The window token of that view tells the
 * input method which window to close.
 */
using Android.Content;
using Android.Views.InputMethods;

using Xamarin.Essentials;

using solleLix.Services;
using global::Android.Util;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Android.Graphics;

namespace solleLix.Droid.Services
{
    public class KeyboardDroid : IKeyboard
    {
        public void trHideCtrl()
        {
            var view = Platform.CurrentActivity?.CurrentFocus;

            if (view != null) 
            {
                var imm = (InputMethodManager)Platform.CurrentActivity.GetSystemService(Context.InputMethodService);
                // No flags: the keyboard is hidden however it was opened.
                imm?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}

/*
 * Replaces the renderer for every Xamarin.Forms WebView in the app, turning on JavaScript and
 * exposing a native object to page scripts once the native control has been created.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using solleLix.Droid.Controls;
using solleLix.Droid.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.App.DownloadManager;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(ctrlWebViewDroid))]

namespace solleLix.Droid.Controls
{
    public class ctrlWebViewDroid : WebViewRenderer
    {

        public ctrlWebViewDroid(Context context)
            : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.Settings.JavaScriptEnabled = true;
               
                // Page scripts reach this passBase64Img instance, built with the renderer's
                // context, through a global of the same name, which is callable only because
                // JavaScript is enabled just above.
                Control.AddJavascriptInterface(new passBase64Img(Context), "passBase64Img");

            }

        }
    }

}

/*
 * Renders the shared ctrlBorderlessEntry as an Android EntryRenderer whose native text field has
 * no background drawable, so the entry shows without the platform underline.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using solleLix.Droid.Controls;
using solleLix.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ctrlBorderlessEntry), typeof(ctrlBorderlessEntryDroid))]

namespace solleLix.Droid.Controls
{
    public class ctrlBorderlessEntryDroid : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        public ctrlBorderlessEntryDroid(Android.Content.Context context )
            :base (context)
        {

        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // Dropping the drawable removes the underline and the transparent colour keeps the
                // field see-through; both run only once Control exists.
                Control.Background = null;
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);

            }

        }
    }


}

/*
 * Captures the current activity's whole window as PNG bytes. It turns on the root view's drawing
 * cache, copies that cache into a new bitmap, turns caching off, and compresses the copy into a
 * memory stream at quality 100.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using System.IO;
using System.Threading.Tasks;

using Android.Content;
using Xamarin.Essentials;
using solleLix.Services;
using Xamarin.Forms;

namespace solleLix.Droid.Services
{
    public class ImgDroid : IImgCtrl
    {

        public async Task<byte[]> CaptureAsync()
        {
            var oActivity = (Activity)Xamarin.Forms.Forms.Context;
            var view = oActivity.Window.DecorView.RootView;
            view.DrawingCacheEnabled = true;
            Bitmap bitmap = Bitmap.CreateBitmap(view.DrawingCache);
            view.DrawingCacheEnabled = false;

            using (var stream = new MemoryStream())
            {
                await bitmap.CompressAsync(Bitmap.CompressFormat.Png, 100, stream);
                // Recycle runs only after compression has finished writing into the stream, so the
                // bitmap's pixels are no longer needed.
                bitmap.Recycle();
                return stream.ToArray();
            }
        }
    }
}

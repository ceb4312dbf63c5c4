/*
 * Android implementations of the app's service interfaces: QR code rendering and saving, framing
 * an image with caption text, sharing images and text through intents, toggling the status bar and
 * clearing WebView cookies and cache, plus a receiver that shows a toast when Wi-Fi turns on. QR
 * and image methods render into Android bitmaps and return PNG data as a byte array, a rewound
 * memory stream or a saved file path. The sharing methods load a Xamarin.Forms ImageSource into a
 * bitmap through a handler chosen by its type, write it as PNG into the app's external Pictures
 * folder, and hand it to the receiving app as a FileProvider content URI. The status bar and web
 * classes act directly on the current Forms context or the shared cookie manager and keep no state
 * of their own.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Net.Wifi;
using Android.Widget;
using AndroidX.Core.Content;
using solleLix.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZXing.Mobile;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using Path = System.IO.Path;
using Stream = System.IO.Stream;
using Uri = Android.Net.Uri;

namespace solleLix.Droid.Services
{
    [BroadcastReceiver]
    public class WifiStateChangeReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Android.Content.Intent intent)
        {
            if (intent.Action == WifiManager.WifiStateChangedAction)
            {
                // The state extra falls back to -1 when absent, which matches no case, so no toast
                // is shown.
                int state = intent.GetIntExtra(WifiManager.ExtraWifiState, -1);
                // Only the Enabled state produces a toast; disabling, enabling-in-progress and
                // unknown states are ignored.
                switch (state)
                {
                    case (int)Android.Net.WifiState.Enabled:
                        Toast.MakeText(context, "Wi-Fi has been enabled", ToastLength.Short).Show();
                        break;
                }
            }
        }
    }

    public class QrServiceDroid : IQrService
    {

        /// <summary>
        /// Recreated on every trSaveQRAsImage call and completed before that call returns, so the
        /// task it hands back is already finished.
        /// </summary>
        TaskCompletionSource<String> SaveQRComplete;


        public byte[] _trAddWatermark(byte[] imgByteArray, string strText1, string strText2, string strText3, string strText4)
        {
            Bitmap bImage = BitmapFactory.DecodeByteArray(imgByteArray, 0, imgByteArray.Length);
            // The decoded bitmap is copied as a mutable ARGB_8888 bitmap because a Canvas can only
            // draw into a mutable one.
            Bitmap bmOverlay = bImage.Copy(Bitmap.Config.Argb8888, true);
            Canvas canvas = new Canvas(bmOverlay);
            Paint paint = new Paint();

            paint.Color = Color.DarkRed;
            paint.TextSize = 18f;
            paint.TextAlign = Paint.Align.Center;

            // Dividing by 2.1 puts the centre-aligned text a little left of the middle, e.g. a
            // width of 420 gives x = 200 instead of 210.
            int x = (int)(canvas.Width / 2.1);
            // The four caption lines share this x and step down 20 px each, starting 50 px above
            // the bottom edge.
            int y = canvas.Height - 50;

            canvas.DrawText(strText1, x, y, paint);
            canvas.DrawText(strText2, x, y + 20, paint);
            canvas.DrawText(strText3, x, y + 40, paint);
            canvas.DrawText(strText4, x, y + 60, paint);

            MemoryStream stream = new MemoryStream();
            // PNG is lossless, so Android ignores the quality argument of 0 here.
            bmOverlay.Compress(Bitmap.CompressFormat.Png, 0, stream);
            byte[] bitmapData = stream.ToArray();

            return bitmapData;
        }

        /// <summary>
        /// Builds a new white canvas with two captions above the image and two below it, and
        /// returns the result as a PNG stream.
        /// </summary>
        public Stream trAddWatermark(byte[] imgByteArray, string strText1, string strText2, string strText3, string strText4)
        {
            Bitmap bImage = BitmapFactory.DecodeByteArray(imgByteArray, 0, imgByteArray.Length);

            int imageWidth = bImage.Width;
            int imageHeight = bImage.Height;

            int maxImageSize = Math.Max(imageWidth, imageHeight);

            int borderWidth = 20;

            // Height covers the image's larger side, 210 px for captions and spacing, and a 20 px
            // border at top and bottom.
            int newImageHeight = maxImageSize + 210 + 2 * borderWidth;

            // newImageHeight always exceeds the larger side by 250, so this always picks
            // newImageHeight and the canvas is square; a 300x200 image gives a 550x550 canvas.
            maxImageSize = Math.Max(maxImageSize, newImageHeight);

            Bitmap bmOverlay = Bitmap.CreateBitmap(maxImageSize, newImageHeight, Bitmap.Config.Argb8888);

            Canvas canvas = new Canvas(bmOverlay);

            canvas.DrawColor(Color.White);

            Paint paint = new Paint
            {
                Color = Color.Black,
                TextSize = 35f,
                TextAlign = Paint.Align.Center
            };

            paint.SetTypeface(Typeface.DefaultBold);

            // Continuing the 550 example: captions are centred at x 275, the first baseline at 70
            // and the second, after the step below, at 110.
            int textX = canvas.Width / 2;

            int textY = borderWidth + 50;

            canvas.DrawText(strText1, textX, textY, paint);
            textY += 40; // Move down for second line of text
            canvas.DrawText(strText2, textX, textY, paint);

            // Centres the image horizontally 10 px below the second caption: 300 wide gives x 125
            // and y 120, so it spans y 120 to 320 and the last two captions land at 360 and 400.
            int imageX = (maxImageSize - imageWidth) / 2;
            int imageY = textY + 10;
            canvas.DrawBitmap(bImage, imageX, imageY, null);

            textY = imageY + imageHeight + 40; // Move down for third line of text
            canvas.DrawText(strText3, textX, textY, paint);
            textY += 40; // Move down for fourth line of text
            canvas.DrawText(strText4, textX, textY, paint);

            MemoryStream stream = new MemoryStream();
            bmOverlay.Compress(Bitmap.CompressFormat.Png, 100, stream);
            // Rewound so the caller reads the PNG from its first byte.
            stream.Position = 0;

            return stream;
        }


        /// <summary>
        /// Encodes text as a QR code of the requested pixel size with a quiet zone of 2 modules;
        /// ZXing's BitmapRenderer yields an Android Bitmap, returned as a rewound PNG stream.
        /// </summary>
        public Stream trConvertImageStream(string text, int width, int height)
        {
            var writer = new BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.Common.EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 2
                }
            };

            writer.Renderer = new ZXing.Mobile.BitmapRenderer();

            Bitmap bitmap = writer.Write(text);

            MemoryStream stream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);

            stream.Position = 0;

            return stream;
        }

        /// <summary>
        /// Renders a 1000x1000 QR code, writes it as PNG into the public DCIM folder and asks the
        /// media scanner to index it. The result is the file's full path, or text starting with
        /// "Error: " if any step throws, so callers must inspect the string to tell the cases
        /// apart.
        /// </summary>
        public Task<string> trSaveQRAsImage(string text)
        {
            SaveQRComplete = new TaskCompletionSource<string>();
            try
            {
                var writer = new BarcodeWriter
                {
                    Format = ZXing.BarcodeFormat.QR_CODE,
                    Options = new ZXing.Common.EncodingOptions
                    {
                        Width = 1000,
                        Height = 1000,
                        Margin = 2
                    }
                };

                writer.Renderer = new ZXing.Mobile.BitmapRenderer();

                Bitmap bitmap = writer.Write(text);

                MemoryStream stream = new MemoryStream();
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);

                stream.Position = 0;
                byte[] imageBytes = stream.ToArray();

                Java.IO.File directory = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDcim);
                string filePath = directory.AbsolutePath;


                // The timestamp runs from year down to milliseconds, so saves made in different
                // milliseconds get distinct names after the Code prefix.
                string fileName = "Code" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";
                string fileFullPath = Path.Combine(filePath, fileName);

                File.WriteAllBytes(fileFullPath, imageBytes);

                // This broadcast lets gallery apps see the new file without waiting for a full
                // media rescan.
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                mediaScanIntent.SetData(Uri.FromFile(new Java.IO.File(fileFullPath)));
                Android.App.Application.Context.SendBroadcast(mediaScanIntent);

                SaveQRComplete.SetResult(fileFullPath);

                return SaveQRComplete.Task;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return Task.FromResult("Error: " + ex.Message);
            }
        }

    }

    /// <summary>
    /// Shares images and text through Android send intents. The handler and path fields are used
    /// only by trShare and trShareViaSpecificApp; the other methods keep their handler local.
    /// Although it derives from Activity, it starts intents through the CurrentActivity plugin's
    /// activity or the Forms context, not through itself.
    /// </summary>
    internal class ShareServiceDroid : Android.App.Activity, IShare
    {
        Xamarin.Forms.Platform.Android.IImageSourceHandler handler;
        Java.IO.File path;

        /// <summary>
        /// Loads the image, overwrites shared_image.png in the app's external Pictures folder and
        /// opens a system chooser carrying the image, message and subject.
        /// </summary>
        public async Task trShareTextAndImageAsync(string title, string message, Xamarin.Forms.ImageSource image)
        {

            Xamarin.Forms.Platform.Android.IImageSourceHandler imageSourceHandler;
            imageSourceHandler = GetHandler(image);


            Bitmap bitmap = await imageSourceHandler.LoadImageAsync(image, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);

            // Save the bitmap to a png file
            string filename = "shared_image.png";
            var externalFilesDir = Android.App.Application.Context.GetExternalFilesDir(Environment.DirectoryPictures);
            var file = new Java.IO.File(externalFilesDir, filename);
            using (var fos = new FileStream(file.AbsolutePath, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, fos);
            }


            // The authority is the package name plus .fileprovider; GetUriForFile throws if no
            // provider with that authority covers the file's folder.
            Android.Net.Uri bmpUri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".fileprovider", file);


            // Create a share intent
            Android.Content.Intent intent = new Android.Content.Intent(Intent.ActionSend);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraStream, bmpUri);
            intent.PutExtra(Intent.ExtraText, message);
            intent.PutExtra(Intent.ExtraSubject, title); // Optional subject
            // The read grant lets whichever app is picked in the chooser open the content URI.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);

            // Start the chooser dialog with the share intent
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(Android.Content.Intent.CreateChooser(intent, "Share via"));

        }

        /// <summary>
        /// Writes the same file and builds the same intent as trShareTextAndImageAsync, but binds
        /// it to the WhatsApp package with no chooser and reports "Done" or an error string instead
        /// of throwing.
        /// </summary>
        public async Task<string> trShareTextAndImageAsyncWhatsapp(string title, string message, Xamarin.Forms.ImageSource image)
        {

            // Get the handler for the ImageSource
            Xamarin.Forms.Platform.Android.IImageSourceHandler imageSourceHandler;
            imageSourceHandler = GetHandler(image);

            // Load the image using the obtained handler
            Bitmap bitmap = await imageSourceHandler.LoadImageAsync(image, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);


            // Save the Bitmap to the app's external pictures folder
            string filename = "shared_image.png";
            var externalFilesDir = Android.App.Application.Context.GetExternalFilesDir(Environment.DirectoryPictures);
            var file = new Java.IO.File(externalFilesDir, filename);
            using (var fos = new FileStream(file.AbsolutePath, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, fos);
            }
            // Create URI using FileProvider
            var bmpUri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".fileprovider", file);

            // Create a share intent
            Android.Content.Intent intent = new Android.Content.Intent(Intent.ActionSend);
            intent.SetPackage("com.whatsapp"); // Set WhatsApp as the target package
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraStream, bmpUri);
            intent.PutExtra(Intent.ExtraText, message);
            intent.PutExtra(Intent.ExtraSubject, title); // Optional subject
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);

            // Any exception from StartActivity, such as no activity matching the package, is
            // reported as WhatsApp not being installed.
            try
            {
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent); // Start WhatsApp directly
                return "Done";
            }
            catch (Exception ex)
            {
                return "Error:Detected that Whatsapp is not installed";
            }

        }

        /// <summary>
        /// Text-only variant with no file or URI grant; it contains no await, so it runs
        /// synchronously and returns "Done" or an error string.
        /// </summary>
        public async Task<string> trShareTextAsyncWhatsapp(string title, string message)
        {
            // Create a share intent targeting WhatsApp
            Android.Content.Intent intent = new Android.Content.Intent(Intent.ActionSend);
            intent.SetPackage("com.whatsapp"); // Set WhatsApp as the target package

            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, message);
            intent.PutExtra(Intent.ExtraSubject, title); // Optional subject

            // Start WhatsApp with the intent (no chooser)
            try
            {
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
                return "Done";
            }
            catch (Exception ex)
            {
                return "Error: Detected that WhatsApp is not installed.";
            }

        }


        /// <summary>
        /// Maps the three supported ImageSource kinds to their Forms Android handlers; any other
        /// kind, including null, throws NotImplementedException.
        /// </summary>
        private Xamarin.Forms.Platform.Android.IImageSourceHandler GetHandler(ImageSource image)
        {
            if (image is FileImageSource)
            {
                return new FileImageSourceHandler();
            }
            else if (image is StreamImageSource)
            {
                return new StreamImagesourceHandler();
            }
            else if (image is UriImageSource)
            {
                return new ImageLoaderSourceHandler();
            }
            else
            {
                throw new NotImplementedException("Unknown ImageSource type");
            }
        }


        /// <summary>
        /// The caller cannot await this async void method, and exceptions raised after the first
        /// await do not reach it. If image matches none of the three types, handler keeps the value
        /// from an earlier call, or null on the first call.
        /// </summary>
        public async void trShare(string title, string message, Xamarin.Forms.ImageSource image)
        {
            try
            {
                if (image is FileImageSource)
                {
                    handler = new FileImageSourceHandler();
                }
                else if (image is StreamImageSource)
                {
                    handler = new StreamImagesourceHandler();
                }
                else if (image is UriImageSource)
                {
                    handler = new ImageLoaderSourceHandler();
                }
            }
            catch (Exception ex)
            {
            }


            Bitmap returnedBitmap = await handler.LoadImageAsync(image, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);

            // Shared through the FileProvider, which covers the app's external files folder.
            path = new Java.IO.File(Android.App.Application.Context.GetExternalFilesDir(Environment.DirectoryPictures), "img.png");
            // img.png is also written by trShareViaSpecificApp, so each call overwrites the file
            // the other wrote.
            using (var os = new System.IO.FileStream(path.AbsolutePath, System.IO.FileMode.Create))
            {
                returnedBitmap.Compress(Bitmap.CompressFormat.Png, 100, os);
            }

            var intent = new Intent();
            intent.SetAction(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraStream, FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".fileprovider", path));
            intent.PutExtra(Intent.ExtraSubject, title);
            intent.PutExtra(Intent.ExtraText, message);
            intent.SetType("image/png");
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            // Both read and write grants on the content URI pass to the receiving app.
            intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
            // Starts the chooser through Forms.Context rather than the plugin's current activity
            // used by the other methods.
            Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(intent, "Share Image"));

        }

        /// <summary>
        /// Like trShare but sent straight to the given package with no chooser and no exception
        /// handling, so a failure from StartActivity escapes this async void method instead of
        /// reaching the caller.
        /// </summary>
        public async void trShareViaSpecificApp(string package, string title, string message, Xamarin.Forms.ImageSource image)
        {

            if (image is FileImageSource)
            {
                handler = new FileImageSourceHandler();
            }
            else if (image is StreamImageSource)
            {
                handler = new StreamImagesourceHandler();
            }
            else if (image is UriImageSource)
            {
                handler = new ImageLoaderSourceHandler();
            }


            Bitmap returnedBitmap = await handler.LoadImageAsync(image, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
            Java.IO.File imagePath = new Java.IO.File(Android.App.Application.Context.GetExternalFilesDir(Environment.DirectoryPictures), "img.png");
            using (var os = new System.IO.FileStream(imagePath.AbsolutePath, System.IO.FileMode.Create))
            {
                returnedBitmap.Compress(Bitmap.CompressFormat.Png, 100, os);
            }

            var intent = new Intent();
            intent.SetAction(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraStream, FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".fileprovider", imagePath));
            intent.PutExtra(Intent.ExtraSubject, title);
            intent.PutExtra(Intent.ExtraText, message);
            intent.SetType("image/png");
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
            intent.SetPackage(package);
            Xamarin.Forms.Forms.Context.StartActivity(intent);
        }
    }

    /// <summary>
    /// Toggles the window's fullscreen flag on the activity behind Forms.Context, which hides or
    /// shows the status bar; the cast throws if that context is not an Activity.
    /// </summary>
    public class StatusBarDroid : IStatusBarService
    {
        public void HideStatusBar()
        {
            var activity = (Android.App.Activity)Xamarin.Forms.Forms.Context;
            activity.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen); // Set full-screen flag
        }

        public void ShowStatusBar()
        {
            var activity = (Android.App.Activity)Xamarin.Forms.Forms.Context;
            activity.Window.ClearFlags(Android.Views.WindowManagerFlags.Fullscreen); // Clear full-screen flag
        }

    }

    internal class WebDroid : solleLix.Services.IWeb
    {
        public void trClearCookies()
        {
            // Lollipop (API 21) and later use the asynchronous RemoveAllCookies with no callback;
            // older versions fall back to the synchronous call.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
            {
                Android.Webkit.CookieManager.Instance.RemoveAllCookies(null);
            }
            else
            {
                Android.Webkit.CookieManager.Instance.RemoveAllCookie();
            }

            // Remove session cookies as well
            Android.Webkit.CookieManager.Instance.RemoveSessionCookie();

            // The WebView cache is shared across the app, so a throwaway WebView created on the
            // main thread, as WebView requires, is enough to clear it; passing true also deletes
            // cached files on disk.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(delegate
            {
                var webView = new Android.Webkit.WebView(Android.App.Application.Context);
                webView.ClearCache(true);
            });
        }
    }
}

/*
 * Receives a PNG image from WebView script as base64 chunks, rebuilds it and sends it to the
 * sharing service for WhatsApp. Script calls DownloadImage under the name base64Img, and each call
 * adds one chunk to a buffer kept across calls. The chunk carrying the _end_ marker triggers
 * joining, cleanup, conversion and sharing.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Webkit;
using Java.Interop;
using static System.Net.Mime.MediaTypeNames;
using Android.Runtime;
using Android.App;
using solleLix.Services;
using obleRex;
using Xamarin.Forms;

namespace solleLix.Droid.Services
{
    public class passBase64Img : Java.Lang.Object
    {
        private readonly Context _context;

        /// <summary>
        /// Chunks are kept here in arrival order across calls. The buffer is cleared only when an
        /// end-marked chunk arrives, so an image whose last chunk never comes stays buffered.
        /// </summary>
        private readonly List<String> _base64ImageBuffer = new List<String>();

        public passBase64Img(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// JavascriptInterface makes the method callable from page script, and Export gives it the
        /// name base64Img that the script uses.
        /// </summary>
        [JavascriptInterface]
        [Export("base64Img")]
        public async void DownloadImage(string base64Image)
        {
            var oActivity = (Activity)Forms.Context;

            try
            {
                if (!string.IsNullOrEmpty(base64Image))
                {
                    _base64ImageBuffer.Add(base64Image);
                    g1Util.trDebug("Received base64 photo chunk: " + base64Image);

                    if (base64Image.Contains("_end_"))
                    {
                        // Both the marker and the PNG data-URL prefix are removed from the joined
                        // text; e.g. "data:image/png;base64,AAA" then "BBB_end_" gives "AAABBB".
                        string completeBase64Image = string.Join("", _base64ImageBuffer);
                        completeBase64Image = completeBase64Image.Replace("_end_", "");
                        completeBase64Image = completeBase64Image.Replace("data:image/png;base64,", "");
                        g1Util.trDebug("Final combined base64: " + completeBase64Image);

                        // Cleared before conversion, so a failed conversion or share still leaves
                        // the buffer empty for the next image.
                        _base64ImageBuffer.Clear();

                        ImageSource img = vellaNix.trBase64toImage(completeBase64Image);

                        if (img != null)
                        {
                            g1Util.trDebug("Image conversion successful");
                            string strRetShare = await DependencyService.Get<solleLix.Services.IShare>().trShareTextAndImageAsyncWhatsapp("oneCMS", "", img);
                            g1Util.trDebug("Shared image to WhatsApp: " + strRetShare);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                g1Util.trDebug("Error downloading image: " + e.Message);
            }
        }

        /// <summary>
        /// The list is local, so it only ever holds this call's chunk, and sharing happens only
        /// when that chunk itself carries _end_. It strips a JPEG data-URL prefix instead of PNG
        /// and has no export attributes.
        /// </summary>
        public async void _DownloadImage(string base64Image)
        {
            List<String> list = new List<String>();

            var oActivity = (Activity)Forms.Context;

            try
            {
                if (!string.IsNullOrEmpty(base64Image))
                {
                    base64Image = base64Image.Replace("data:image/jpeg;base64,", "");
                    list.Add(base64Image);
                    g1Util.trDebug("base 64 photo : " + base64Image);
                    foreach (string strX in list)
                    {
                        g1Util.trDebug("x : " + strX);
                        if (strX.Contains("_end_"))
                        {
                            string strImgByte = string.Join("", list.ToArray());
                            strImgByte = strImgByte.Replace("_end_", "");

                            g1Util.trDebug("strY : " + strImgByte);
                            ImageSource img = vellaNix.trBase64toImage(strImgByte);

                            if (img != null)
                            {
                                g1Util.trDebug("img != null");

                                string strRetShare = await DependencyService.Get<solleLix.Services.IShare>().trShareTextAndImageAsyncWhatsapp("oneCMS", "", img);

                                g1Util.trDebug("share base64img to whatsapp : " + strRetShare);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                g1Util.trDebug("Error downloading image: " + e.Message);
            }
        }
    }
}

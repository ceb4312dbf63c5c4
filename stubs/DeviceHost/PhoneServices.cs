// Stand-in for the phone's services behind the shared code's interfaces (INetwork, IAppCtrl,
// IHardwareInfo, IDirectory, IWeb, IImgCtrl, IShare, IQrService, IKeyboard): only the members that
// the shared code calls. What is shared to WhatsApp goes to the outbox folder of the data folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using obleRex;
using SkiaSharp;
using solleLix.Services;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace DeviceHost
{
    public class PhoneServices
    {
        readonly Phone phone;
        int intShared;

        public PhoneServices(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Registers every service with DependencyService, each interface answered by the members
        /// of this class that bear its members' names.
        /// </summary>
        public void trRegister()
        {
            trRegister<INetwork>();
            trRegister<IAppCtrl>();
            trRegister<IHardwareInfo>();
            trRegister<IDirectory>();
            trRegister<IWeb>();
            trRegister<IImgCtrl>();
            trRegister<IShare>();
            trRegister<IQrService>();
            trRegister<IKeyboard>();
        }

        void trRegister<T>() where T : class
        {
            T service = DispatchProxy.Create<T, ServiceProxy>();
            ((ServiceProxy)(object)service).Target = this;
            DependencyService.RegisterSingleton(service);
        }

        public string OutboxDir => Directory.CreateDirectory(Path.Combine(phone.DataDir, "outbox")).FullName;

        // INetwork
        public void trWifiCtrl(string strOpt)
        {
            phone.IsWifiOn = strOpt == "yes";
            phone.trPrint("Wi-Fi switched " + (phone.IsWifiOn ? "on" : "off"));
        }

        public bool IsMobileDataConnected()
        {
            return Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
        }

        // IAppCtrl
        public void trCloseApp()
        {
            phone.trClose("the app closed itself");
        }

        public string trGetAppVer()
        {
            return typeof(solleLix.App).Assembly.GetName().Version.ToString();
        }

        public string GetDevVersion()
        {
            return Environment.OSVersion.Version.ToString();
        }

        // IHardwareInfo
        public string trGetHardwareKey()
        {
            return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        }

        // IDirectory
        public string trCreateDir(string dirName)
        {
            return Directory.CreateDirectory(Path.Combine(phone.DataDir, dirName)).FullName;
        }

        // IWeb
        public void trClearCookies()
        {
            phone.Cookies = new CookieContainer();
        }

        // IImgCtrl: there is no renderer, so the screen is captured as a blank white image.
        public Task<byte[]> CaptureAsync()
        {
            using (SKBitmap bitmap = new SKBitmap(720, 1280))
            {
                bitmap.Erase(SKColors.White);
                return Task.FromResult(trEncodePng(bitmap));
            }
        }

        // IShare
        public Task<string> trShareTextAsyncWhatsapp(string title, string message)
        {
            string strFile = trOutboxFile(".txt");
            File.WriteAllText(strFile, message);
            phone.trPrint("shared to WhatsApp (" + title + "): text \"" + message + "\" -> " + strFile);
            return Task.FromResult("Done");
        }

        public async Task<string> trShareTextAndImageAsyncWhatsapp(string title, string message, ImageSource image)
        {
            StreamImageSource streamSource = image as StreamImageSource;
            if (streamSource == null)
            {
                return "Error:Only stream images can be shared from the device host";
            }
            string strFile = trOutboxFile(".png");
            using (Stream stream = await streamSource.Stream(CancellationToken.None))
            using (FileStream file = File.Create(strFile))
            {
                await stream.CopyToAsync(file);
            }
            phone.trPrint("shared to WhatsApp (" + title + "): image " + strFile + (string.IsNullOrEmpty(message) ? "" : " with text \"" + message + "\""));
            return "Done";
        }

        string trOutboxFile(string strExt)
        {
            return Path.Combine(OutboxDir, DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + Interlocked.Increment(ref intShared) + strExt);
        }

        // IQrService
        public Stream trConvertImageStream(string text, int width, int height)
        {
            var hints = new System.Collections.Generic.Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 2 } };
            BitMatrix matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, width, height, hints);
            using (SKBitmap bitmap = new SKBitmap(matrix.Width, matrix.Height))
            {
                for (int y = 0; y < matrix.Height; y++)
                {
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        bitmap.SetPixel(x, y, matrix[x, y] ? SKColors.Black : SKColors.White);
                    }
                }
                return new MemoryStream(trEncodePng(bitmap));
            }
        }

        /// <summary>
        /// Lays the texts out as the phone does: company and merchant ID above the QR image,
        /// footer and date below it, on a white square.
        /// </summary>
        public Stream trAddWatermark(byte[] imgByteArray, string strText1, string strText2, string strText3, string strText4)
        {
            using (SKBitmap image = SKBitmap.Decode(imgByteArray))
            {
                int borderWidth = 20;
                int maxImageSize = Math.Max(image.Width, image.Height);
                int newImageHeight = maxImageSize + 210 + 2 * borderWidth;
                maxImageSize = Math.Max(maxImageSize, newImageHeight);

                using (SKBitmap overlay = new SKBitmap(maxImageSize, newImageHeight))
                using (SKCanvas canvas = new SKCanvas(overlay))
                using (SKFont font = new SKFont(SKTypeface.FromFamilyName(null, SKFontStyle.Bold), 35))
                using (SKPaint paint = new SKPaint { Color = SKColors.Black, IsAntialias = true })
                {
                    canvas.Clear(SKColors.White);
                    int textX = maxImageSize / 2;
                    int textY = borderWidth + 50;
                    canvas.DrawText(strText1, textX, textY, SKTextAlign.Center, font, paint);
                    textY += 40;
                    canvas.DrawText(strText2, textX, textY, SKTextAlign.Center, font, paint);
                    int imageY = textY + 10;
                    canvas.DrawBitmap(image, (maxImageSize - image.Width) / 2, imageY);
                    textY = imageY + image.Height + 40;
                    canvas.DrawText(strText3, textX, textY, SKTextAlign.Center, font, paint);
                    textY += 40;
                    canvas.DrawText(strText4, textX, textY, SKTextAlign.Center, font, paint);
                    return new MemoryStream(trEncodePng(overlay));
                }
            }
        }

        // IKeyboard: the device host has no soft keyboard, so there is nothing to hide.
        public void trHideCtrl()
        {
        }

        static byte[] trEncodePng(SKBitmap bitmap)
        {
            using (SKData data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
            {
                return data.ToArray();
            }
        }

        /// <summary>
        /// Answers an interface's call with the member of PhoneServices of the same name; a member
        /// that the shared code does not call is not on the device host.
        /// </summary>
        public class ServiceProxy : DispatchProxy
        {
            public PhoneServices Target { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                MethodInfo method = typeof(PhoneServices).GetMethods()
                    .FirstOrDefault(m => m.Name == targetMethod.Name && m.GetParameters().Length == args.Length);
                if (method == null)
                {
                    throw new NotSupportedException(targetMethod.DeclaringType.Name + "." + targetMethod.Name + " is not on the device host.");
                }
                try
                {
                    return method.Invoke(Target, args);
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
            }
        }
    }
}

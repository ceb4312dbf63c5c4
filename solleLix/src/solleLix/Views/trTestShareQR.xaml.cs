/*
 * Page that, when the generate button is pressed, splits strInput into mId, qr and createDate
 * values. It renders qr as a 500 by 500 QR image through IQrService, watermarks it with four text
 * lines including mId and the date, and shows the result in trQRIV.
 */
using System;
using System.IO;
using obleRex;
using solleLix.Services;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace solleLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class trTestShareQR : ContentPage
    {
        string strInput = "mId=M100121&qr=10012120241113134316028366&createDate=2024-11-13\u00A013:43:16";
        public trTestShareQR()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Contains no await, so it finishes before returning and the button is re-enabled only
        /// after display. Parts are read by position in the order mId, qr, createDate. Null or
        /// empty input leaves the image unchanged.
        /// </summary>
        async void trCreateQRCtrl(string strInput)
        {
            string[] f = new string[0];
            string strMid = string.Empty;
            string strQR = string.Empty;
            string strDateTime = string.Empty;
            ImageSource imgSource = null;

            if (!string.IsNullOrEmpty(strInput))
            {
                f = strInput.Split('&');
                strMid = f[0];
                strQR = f[1];
                strDateTime = f[2];

                strMid = strMid.Replace("mId=", "");
                strQR = strQR.Replace("qr=", "");
                strDateTime = strDateTime.Replace("createDate=", "");

                g1Util.trDebug("strMid : " + strMid);
                g1Util.trDebug("strQR : " + strQR);
                g1Util.trDebug("strDateTime : " + strDateTime);

                imgSource = ImageSource.FromStream(() => DependencyService.Get<IQrService>().trConvertImageStream(strQR, 500, 500));
                byte[] imgByteArray = g1Api.trConvertImgSourceToBytes(imgSource);

                byte[] watermarkedImageBytes = g1Api.trConvertImgSourceToBytes(
                 ImageSource.FromStream(() => DependencyService.Get<IQrService>().trAddWatermark
                 (imgByteArray, "G1 Marketing Sdn. Bhd.", strMid, "Powered by MinoLia PLT", strDateTime)));

                if (watermarkedImageBytes != null)
                {
                    // A new MemoryStream is created on each read, so the image source can be
                    // loaded more than once.
                    trQRIV.Source = ImageSource.FromStream(() => new MemoryStream(watermarkedImageBytes));
                }
            }
        }

        private void trGenerateBut_Clicked(object sender, EventArgs e)
        {
            trGenerateBut.IsEnabled = false;
            trCreateQRCtrl(strInput);
            trGenerateBut.IsEnabled = true;
        }

    }
}

/*
 * QR contract: render text to a sized image stream, save a QR image, and stamp four text lines
 * onto image bytes.
 */
using System.IO;
using System.Threading.Tasks;

namespace solleLix.Services
{
    public interface IQrService
    {
        Stream trConvertImageStream(string text, int width, int height);
        Task<string> trSaveQRAsImage(string text);
        Stream trAddWatermark(byte[] imgByteArray, string strText1, string strText2, string strText3, string strText4);
    }
}

/*
 * Sharing contract for a title, message and ImageSource, sent generally, through a given package,
 * or to WhatsApp; the WhatsApp variants return a string.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace solleLix.Services
{
    public interface IShare
    {
        Task trShareTextAndImageAsync(string title, string message, ImageSource image);
        Task<string> trShareTextAndImageAsyncWhatsapp(string title, string message, ImageSource image);
        Task<string> trShareTextAsyncWhatsapp(string title, string message);
        void trShare(string Title, string Message, ImageSource image);
        void trShareViaSpecificApp(string Package, string Title, string Message, ImageSource image);
    }
}

/*
 * WebView subclass adding no members, giving a type distinct from plain WebView.
 */
using Xamarin.Forms;

namespace solleLix.Controls
{
    public class ctrlWebView : WebView
    {
        public ctrlWebView()
        {
        }
    }
}

using obleRex;
using solleLix.Views;
using Xamarin.Forms;

namespace solleLix
{
    public class App : Application
    {
        public App()
        {
            // Defaults first: the server fields, the theme sizes that the pages bind to, and the
            // setup values (alert width, report URL) that the pages read before any login.
            vellaNix.trLoadDefaultVariable();
            g1AppCore.trCheckDeviceType("no");
            g1SetupCore.trLoadDefSetup();

            MainPage = new NavigationPage(new trSplashPage());
        }
    }
}

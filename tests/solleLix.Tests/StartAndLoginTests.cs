/*
 * Follows the app's start from the splash page to the login page, with and without the permission
 * granted.
 */
using System.IO;
using DeviceHost;
using obleRex;
using Xunit;

namespace solleLix.Tests
{
    public class StartAndLoginTests
    {
        [Fact]
        public void Splash_prepares_the_phone_then_opens_login_with_the_version()
        {
            string strDir = Harness.NewDir();
            Phone phone = Harness.StartPhone(strDir);
            // Reaching login means the splash has switched Wi-Fi on, made the login database and
            // stored wifi as the connection type. The page also shows the assembly version after V
            // -.
            string strScreen = Harness.WaitFor(phone, "screen: trLoginPage");

            Assert.Contains("Wi-Fi switched on", phone.Log);
            Assert.True(File.Exists(Path.Combine(strDir, "DevLog", "login.db")));
            Assert.StartsWith("Done:", g1ConnType.trGetConnTypeInfo());
            Assert.Equal("wifi", g1AppCore.strNetworkConnType);
            Assert.Contains("trAppVerLB: label \"V -" + typeof(App).Assembly.GetName().Version + "\"", strScreen);
            phone.Run("quit");
        }

        [Fact]
        public void Refused_permission_keeps_the_splash_until_granted()
        {
            string strDir = Harness.NewDir();
            // Without the permission, the splash is still showing after three seconds and no login
            // database has been written. Granting the permission lets the start go on to login.
            Phone phone = Harness.StartPhone(strDir, isPermitted: false);
            System.Threading.Thread.Sleep(3000);
            Assert.Contains("screen: trSplashPage", phone.Run("show"));
            Assert.False(File.Exists(Path.Combine(strDir, "DevLog", "login.db")));

            phone.Run("permissions grant");
            Harness.WaitFor(phone, "screen: trLoginPage");
            phone.Run("quit");
        }
    }
}

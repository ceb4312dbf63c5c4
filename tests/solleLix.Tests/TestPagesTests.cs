/*
 * Starts the phone on two test pages in place of the usual start, and checks station switching,
 * reload and logout on one page and QR generation on the other.
 */
using DeviceHost;
using Xunit;

namespace solleLix.Tests
{
    public class TestPagesTests
    {
        [Fact]
        public void Test_page_shows_the_stations_reloads_and_logs_out()
        {
            Phone phone = Harness.StartPhone(strRootPage: "trTestPage");
            // The first page load targets the first station with placeholder credentials and must
            // get a 200 reply.
            Harness.WaitFor(phone, "trReportWV: web view http://192.168.0.72/1station/index.cgi?mId=MERCHANT_ID_PLACEHOLDER&mPass=MERCHANT_PASSWORD_PLACEHOLDER&logoutHide=yes&mobile=yes -> 200 OK");

            // Switching station changes both the web view and the IP label. Reload runs a script
            // alert, and three seconds later exactly one platform timer is still running.
            phone.Run("click tr73But");
            Harness.WaitFor(phone, "trReportWV: web view http://192.168.0.73/1station/index.cgi");
            Assert.Contains("trIpLB: label \"192.168.0.73\"", phone.Run("show"));
            phone.Run("tap trReloadIV");
            Harness.WaitForLog(phone, "alert('Hello from C#!');");
            System.Threading.Thread.Sleep(3000);
            Assert.Equal(1, phone.Platform.RunningTimers);

            // Logout on the test page also asks first and returns to login after ok.
            phone.Run("tap trLogoutIV");
            Harness.WaitFor(phone, "alert \"Logout\"");
            phone.Run("ok");
            Harness.WaitFor(phone, "screen: trLoginPage");
            phone.Run("quit");
        }

        [Fact]
        public void Test_qr_page_generates_the_watermarked_qr()
        {
            Phone phone = Harness.StartPhone(strRootPage: "trTestShareQR");
            Harness.WaitFor(phone, "screen: trTestShareQR");
            phone.Run("click trGenerateBut");
            // The generated QR is saved as a PNG named after its control in the screen folder. It
            // decodes to the same voucher id that the main screen shares.
            Harness.WaitFor(phone, "trQRIV: image picture saved to");
            Assert.Equal("10012120241113134316028366", MainScreenTests.DecodeQr(System.IO.Path.Combine(phone.DataDir, "screen", "trQRIV.png")));
            phone.Run("quit");
        }
    }
}

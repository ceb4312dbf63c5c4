/*
 * Checks what follows a successful login: the report web view, the header icons, the error panel,
 * logout and sharing from report links. Each test signs in through the harness and then reads the
 * screen text or the phone log. One test writes two JSON data files and starts two servers, so the
 * report host differs from the login host. DecodeQr turns a saved PNG into the text held in its QR
 * code, and the test page tests use it as well.
 */
using System.IO;
using System.Linq;
using DeviceHost;
using g1Server;
using obleRex;
using SkiaSharp;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace solleLix.Tests
{
    public class MainScreenTests
    {
        [Fact]
        public void Report_of_the_merchant_with_notification_icon_and_home_script()
        {
            Phone phone = Harness.StartPhone();
            string strScreen = Harness.Login(phone);

            // The report address is built from the harness server's base URL, with the m-prefixed
            // merchant id and the password as query values.
            Assert.Contains("trReportWV: web view " + Harness.Server.BaseUrl + "/mercV5/index.cgi?mId=m100121&mPass=246810", strScreen);
            Assert.Contains("trNotificationIV: image ic_notification", strScreen);
            // Tapping home sends a script into the web view instead of changing screen.
            phone.Run("tap trHomeIV");
            Harness.WaitFor(phone, "script: receiveAppMessage('appHome=yes');");
            phone.Run("quit");
        }

        [Fact]
        public void Notification_icon_stays_hidden_when_the_setup_disables_it()
        {
            Phone phone = Harness.StartPhone();
            // The setup of this second merchant turns the notification icon off, so the icon is
            // missing from the screen altogether.
            string strScreen = Harness.Login(phone, "200344", "135790");
            Assert.DoesNotContain("trNotificationIV", strScreen);
            phone.Run("quit");
        }

        [Fact]
        public void Report_refused_by_its_server_shows_the_status_panel()
        {
            string strDir = Harness.NewDir();
            string strReportData = Path.Combine(strDir, "report.json");
            // The report server's record holds a different password than the login server's. The
            // login server's setup points the report address at the report server, so login
            // succeeds but the report request is refused with 401.
            File.WriteAllText(strReportData, "{\"merchants\":[{\"id\":\"100121\",\"password\":\"changed\",\"email\":\"\",\"name\":\"Harbor Lane Cafe\",\"setup\":{},\"transactions\":[],\"vouchers\":[]}]}");
            MerchantServer reportServer = Harness.StartServer(strReportData);
            string strLoginData = Path.Combine(strDir, "login.json");
            File.WriteAllText(strLoginData, "{\"merchants\":[{\"id\":\"100121\",\"password\":\"246810\",\"email\":\"\",\"name\":\"Harbor Lane Cafe\",\"setup\":{\"isCmsUrlMain\":\""
                + reportServer.BaseUrl + "/mercV5/\"},\"transactions\":[],\"vouchers\":[]}]}");
            MerchantServer loginServer = Harness.StartServer(strLoginData);

            Phone phone = Harness.StartPhone(merchantServer: loginServer);
            Harness.WaitFor(phone, "screen: trLoginPage");
            phone.Run("type trIdTB 100121");
            phone.Run("type trPassTB 246810");
            phone.Run("click trLoginBut");
            // The status panel takes the place of the web view and shows the HTTP reason with its
            // code, plus a Reload button.
            string strScreen = Harness.WaitFor(phone, "trErrMsgLB: label \"Unauthorized (401)\"");
            Assert.Contains("trReloadBut: button \"Reload\"", strScreen);
            Assert.DoesNotContain("trReportWV", strScreen);
            phone.Run("quit");
            loginServer.Stop();
            reportServer.Stop();
        }

        [Fact]
        public void Lost_connection_shows_the_panel_and_reload_brings_the_report_back()
        {
            Phone phone = Harness.StartPhone();
            Harness.Login(phone);
            // Switching the network off while the report is open gives the connection lost
            // message. Once the network is back, Reload loads the report again with a 200, and the
            // error layout trErrSL is gone.
            phone.Run("network off");
            Harness.WaitFor(phone, "trErrMsgLB: label \"Connection lost, please try again!\"");

            phone.Run("network on");
            phone.Run("click trReloadBut");
            Assert.DoesNotContain("trErrSL", Harness.WaitFor(phone, "-> 200 OK"));
            phone.Run("quit");
        }

        [Fact]
        public void Logout_asks_then_removes_the_records_and_returns_to_login()
        {
            string strDir = Harness.NewDir();
            Phone phone = Harness.StartPhone(strDir);
            // Remember me is ticked so that logout has a stored login to remove.
            Harness.Login(phone, isRemembered: true);
            phone.Run("tap trLogoutIV");
            Harness.WaitFor(phone, "alert \"Logout\"");
            // Cancel leaves the main page in place. Ok wipes the stored login and clears the
            // merchant id. It also drops the themeInfo key from properties.json, which is read
            // only after quit.
            phone.Run("cancel");
            Assert.Contains("screen: trMainPage", phone.Run("show"));

            phone.Run("tap trLogoutIV");
            Harness.WaitFor(phone, "alert \"Logout\"");
            phone.Run("ok");
            Harness.WaitFor(phone, "screen: trLoginPage");
            Assert.StartsWith("Error:", g1Login.trGetLoginInfo());
            Assert.Equal(string.Empty, vellaNix.strMercId);
            phone.Run("quit");
            Assert.DoesNotContain("themeInfo", File.ReadAllText(Path.Combine(strDir, "properties.json")));
        }

        [Fact]
        public void Report_links_share_the_voucher_qr_its_text_and_a_screenshot()
        {
            Phone phone = Harness.StartPhone();
            Harness.Login(phone);
            // Shared files land in the outbox folder of the phone's data directory. Each Single
            // call therefore expects exactly one file of its type.
            string strOutbox = Path.Combine(phone.DataDir, "outbox");

            // go 1 and go 2 follow the first and second report links. The first shares a QR
            // picture 750 pixels tall holding the voucher id, and the second shares the voucher as
            // text with that same id.
            phone.Run("go 1");
            Harness.WaitForLog(phone, ".png");
            string strQr = Directory.GetFiles(strOutbox, "*.png").Single();
            Assert.Equal("10012120241113134316028366", DecodeQr(strQr));
            using (SKBitmap picture = SKBitmap.Decode(strQr))
            {
                Assert.Equal(750, picture.Height);
            }

            phone.Run("go 2");
            Harness.WaitForLog(phone, ".txt");
            Assert.Equal("Voucher 10012120241113134316028366 worth 50.00 from Harbor Lane Cafe, created 2024-11-13 13:43:16",
                File.ReadAllText(Directory.GetFiles(strOutbox, "*.txt").Single()));

            // A screenshot request saves a picture whose name ends in -3 and leaves the main page
            // showing.
            phone.Run("go appscheme://sendData?screenshot=yes");
            Harness.WaitForLog(phone, "-3.png");
            Assert.Contains("screen: trMainPage", phone.Run("show"));
            phone.Run("quit");
        }

        /// <summary>
        /// Reads the PNG with SkiaSharp and takes each pixel's red channel as its gray level, which
        /// matches the true gray for pictures whose three channels are equal. The gray levels are
        /// binarized and handed to the ZXing QR reader, and the decoded text is returned.
        /// </summary>
        public static string DecodeQr(string strFile)
        {
            using (SKBitmap bitmap = SKBitmap.Decode(strFile))
            {
                // There is one byte per pixel, row by row: pixel (x, y) sits at y times width plus
                // x, so in a 10-pixel-wide image pixel (2, 1) lands at 12.
                byte[] luminance = new byte[bitmap.Width * bitmap.Height];
                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        luminance[y * bitmap.Width + x] = bitmap.GetPixel(x, y).Red;
                    }
                }
                LuminanceSource source = new RGBLuminanceSource(luminance, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.Gray8);
                // HybridBinarizer turns the gray levels into black and white before the reader
                // searches for the code.
                return new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text;
            }
        }
    }
}

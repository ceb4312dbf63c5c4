/*
 * Drives the login screen of a started phone with typed commands and asserts on the screen text
 * that each command or wait returns. Each test starts its own phone through the harness, acts on
 * named controls, waits until an expected snippet appears and ends with quit. Some tests also read
 * static fields that a login fills. Two tests reuse one data directory across two starts, so what
 * the first run stored is what the second run sees.
 */
using System.IO;
using System.Linq;
using DeviceHost;
using obleRex;
using Xunit;

namespace solleLix.Tests
{
    public class LoginScreenTests
    {
        [Fact]
        public void Login_checked_by_the_server_opens_the_main_screen()
        {
            Phone phone = Harness.StartPhone();
            // Harness.Login returns the screen text after signing in. The asserts then check that
            // the server's reply filled the merchant id with an m prefix, the merchant name and
            // the alert width from the setup.
            string strScreen = Harness.Login(phone);

            Assert.Contains("screen: trMainPage", strScreen);
            Assert.Equal("m" + Harness.strMerchantId, vellaNix.strMercId);
            Assert.Equal("Harbor Lane Cafe", g1AppCore.strMName);
            Assert.Equal(420, g1SetupCore.intMsgAlertWidth);
            phone.Run("quit");
        }

        [Fact]
        public void Short_id_empty_password_and_wrong_password_are_told()
        {
            Phone phone = Harness.StartPhone();
            Harness.WaitFor(phone, "screen: trLoginPage");
            // Five characters is one short of the six needed, and the password box is still empty,
            // so both messages come back in one alert joined by a newline.
            phone.Run("type trIdTB 12345");
            phone.Run("click trLoginBut");
            Harness.WaitFor(phone, "Id cannot less than 6 characters!\nInvalid password!");

            // The alert must be dismissed before typing again. The second attempt has an id of
            // valid length but a password the server refuses, so the page stays on login with the
            // Login button showing.
            phone.Run("click trAlertOKBut");
            phone.Run("type trIdTB " + Harness.strMerchantId);
            phone.Run("type trPassTB 999999");
            phone.Run("click trLoginBut");
            string strScreen = Harness.WaitFor(phone, "Invalid merchant ID or password!");
            Assert.Contains("screen: trLoginPage", strScreen);
            Assert.Contains("trLoginBut: button \"Login\"\n", strScreen);
            phone.Run("quit");
        }

        [Fact]
        public void Remember_me_signs_in_by_itself_on_the_next_start()
        {
            // One fresh directory is passed to both starts, so the second phone finds what the
            // first one stored.
            string strDir = Harness.NewDir();
            Phone phone = Harness.StartPhone(strDir);
            Harness.Login(phone, isRemembered: true);
            phone.Run("quit");
            // The stored file is read as Latin-1, where every byte maps to one character, so the
            // check sees the raw bytes. The password must not appear in them as plain text.
            Assert.DoesNotContain(Harness.strMerchantPass, System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(Path.Combine(strDir, "DevLog", "login.db"))));

            Phone next = Harness.StartPhone(strDir);
            // Nothing is typed on the second start. Reaching the main page after a 200 reply shows
            // that the stored login was used by itself.
            Assert.Contains("screen: trMainPage", Harness.WaitFor(next, "-> 200 OK"));
            next.Run("quit");
        }

        [Fact]
        public void Unticked_remember_me_stores_nothing()
        {
            string strDir = Harness.NewDir();
            Phone phone = Harness.StartPhone(strDir);
            Harness.Login(phone);
            phone.Run("quit");

            Phone next = Harness.StartPhone(strDir);
            string strScreen = Harness.WaitFor(next, "screen: trLoginPage");
            Assert.Contains("trIdTB: entry \"\"", strScreen);
            // trGetLoginInfo answers with an Error prefix when no login was stored.
            Assert.StartsWith("Error:", g1Login.trGetLoginInfo());
            next.Run("quit");
        }

        [Fact]
        public void Eye_icon_shows_and_hides_the_password()
        {
            Phone phone = Harness.StartPhone();
            Harness.WaitFor(phone, "screen: trLoginPage");
            phone.Run("type trPassTB 246810");
            // The entry shows one asterisk per typed character, so six digits give six asterisks.
            Harness.WaitFor(phone, "trPassTB: entry \"******\"");

            // Each tap toggles the mask. While the password is shown, the icon switches to the
            // hide image.
            phone.Run("tap trPassIV");
            Harness.WaitFor(phone, "trPassTB: entry \"246810\"");
            Assert.Contains("trPassIV: image ic_hide", phone.Run("show"));
            phone.Run("tap trPassIV");
            Harness.WaitFor(phone, "trPassTB: entry \"******\"");
            phone.Run("quit");
        }

        [Fact]
        public void Forgot_password_checks_the_email_and_asks_the_server()
        {
            Phone phone = Harness.StartPhone();
            Harness.WaitFor(phone, "screen: trLoginPage");
            phone.Run("tap trResetPassLB");
            Harness.WaitFor(phone, "trEmailTB: entry \"\"");
            // Text without an at sign fails the format check before any request. The next address
            // passes the check but is refused by the server, and the third gets a Succeed alert.
            phone.Run("type trEmailTB owner.example");
            phone.Run("click trRPSubmitBut");
            Harness.WaitFor(phone, "trAlertMsgLB: label \"Invalid email format!\"");

            phone.Run("click trAlertOKBut");
            phone.Run("type trEmailTB nobody@nowhere.example");
            phone.Run("click trRPSubmitBut");
            Harness.WaitFor(phone, "Email nobody@nowhere.example is not registered!");

            phone.Run("click trAlertOKBut");
            phone.Run("type trEmailTB owner@harbor-lane.example");
            phone.Run("click trRPSubmitBut");
            Harness.WaitFor(phone, "trAlertTitleLB: label \"Succeed\"");
            phone.Run("click trAlertOKBut");
            // After success the reset panel closes, so the screen that shows the login button no
            // longer lists the panel.
            Assert.DoesNotContain("trResetPassCV", Harness.WaitFor(phone, "trLoginBut"));

            phone.Run("tap trResetPassLB");
            Harness.WaitFor(phone, "trResetPassCV");
            // Cancel also closes the panel without sending anything.
            phone.Run("click trRPCancelBut");
            Assert.DoesNotContain("trResetPassCV", Harness.WaitFor(phone, "trLoginBut"));
            phone.Run("quit");
        }

        [Fact]
        public void Offline_device_is_told_on_the_login_screen()
        {
            Phone phone = Harness.StartPhone(isOnline: false);
            // With the network off from the start, the login page shows the offline message
            // without any user action.
            Harness.WaitFor(phone, "Device offline.\nPlease check your data connection!");
            phone.Run("quit");
        }

        [Fact]
        public void Back_button_asks_before_the_app_exits()
        {
            Phone phone = Harness.StartPhone();
            Harness.WaitFor(phone, "screen: trLoginPage");
            // Back raises an exit confirmation, and cancel keeps the app running. Only ok makes
            // the app close itself, which is seen in the phone log rather than on the screen.
            phone.Run("back");
            Harness.WaitFor(phone, "alert \"Exit\": Are you sure you want to exit app?");
            phone.Run("cancel");
            Assert.False(phone.IsClosed);

            phone.Run("back");
            Harness.WaitFor(phone, "alert \"Exit\"");
            phone.Run("ok");
            Harness.WaitForLog(phone, "closed: the app closed itself");
        }
    }
}

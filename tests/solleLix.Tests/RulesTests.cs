/*
 * Tests the static helpers behind the screens one at a time: building post data, turning JSON into
 * tables, applying setup values, the SQLite helper, the stores for connection type, setup and
 * login, and small library helpers. Many steps read or write static fields, so values left by one
 * step feed the next, and defaults are reloaded with trLoadDefaultVariable or trLoadDefSetup
 * around them. Store tests point HOME or the phone's data directory at a fresh folder so they
 * begin with no files. The last test calls private page methods by reflection on the UI thread.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using DeviceHost;
using g1SqLiteCore;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using obleRex;
using Xunit;

namespace solleLix.Tests
{
    public class RulesTests
    {
        [Fact]
        public void Post_data_always_carries_act_method_and_company_and_only_the_filled_fields()
        {
            // Defaults are loaded first so fields left by earlier tests do not leak into the
            // expected string. Empty fields are left out, while act, method and cCode are written
            // even when method is empty.
            vellaNix.trLoadDefaultVariable();
            vellaNix.strAction = "mercReqResetPass";
            vellaNix.strRemark = "act=byEmail;target=owner@harbor-lane.example";
            Assert.Equal("act:mercReqResetPass|method:|cCode:g0001|remark:act=byEmail;target=owner@harbor-lane.example", vellaNix.trPreparePostData());

            // Setting id, password and hid adds their pairs in that order after cCode, and
            // emptying remark drops its pair.
            vellaNix.strMercId = "m100121";
            vellaNix.strMercPass = "246810";
            vellaNix.strMercHid = "abc";
            vellaNix.strRemark = string.Empty;
            Assert.Equal("act:mercReqResetPass|method:|cCode:g0001|mId:m100121|mPass:246810|mHid:abc", vellaNix.trPreparePostData());

            Assert.Equal("https://www.company-site.example/oneBizSuit/g0001/oneStation/banner/", vellaNix.strUrlBanner);
            // The agent IC loses its dashes in the post data. It is emptied again afterwards so
            // later builds do not carry it.
            vellaNix.strAgentIc = "900101-14-5555";
            Assert.EndsWith("|agentIc:900101145555", vellaNix.trPreparePostData());
            vellaNix.strAgentIc = string.Empty;
        }

        [Fact]
        public void Json_reply_becomes_a_table_of_text_columns()
        {
            DataTable dt;
            // A single JSON object becomes one row and the call answers Done. An array gives one
            // row per element, with columns for every key seen.
            Assert.Equal("Done", vellaNix.trPutJsonIntoDataTable("{\"format\":\"json\",\"txnMsg\":\"OK: Verification Passed!\"}", out dt));
            Assert.Equal("OK: Verification Passed!", dt.Rows[0]["txnMsg"]);

            vellaNix.trPutJsonIntoDataTable("[{\"a\":\"1\"},{\"b\":{\"c\":2}}]", out dt);
            Assert.Equal(2, dt.Rows.Count);
            // A key missing from an element reads as DBNull, and a nested object is kept as JSON
            // text that can be parsed back.
            Assert.Equal(DBNull.Value, dt.Rows[1]["a"]);
            Assert.Equal(2, (int)JObject.Parse(dt.Rows[1]["b"].ToString())["c"]);

            // Text that is not JSON is not turned into an error string; the call throws a
            // JsonException instead.
            Assert.ThrowsAny<JsonException>(() => vellaNix.trPutJsonIntoDataTable("Error: Server connection timeout!", out dt));
        }

        [Fact]
        public void Setup_info_applies_the_cms_keys_of_row_zero_and_goes_on_past_a_bad_value()
        {
            g1SetupCore.trLoadDefSetup();
            DataTable dt;
            vellaNix.trPutJsonIntoDataTable("{\"isCmsUrlMain\":\"http://127.0.0.1:1/r/\",\"isVendUrlMain\":\"http://vend/\",\"isCmsEwalletDefault\":\"A;B\","
                + "\"isCmsMenuNotificationEn\":\"yes\",\"isCmsMsgAlertWidth\":\"wide\"}", out dt);

            // The width value wide is not a number. The call therefore returns an Error text and
            // sets the width to -1, yet it still applies the report URL and the notification flag.
            string strReturn = g1SetupCore.trDefineSetupInfo(dt);

            Assert.StartsWith("Error: ", strReturn);
            Assert.Equal("http://127.0.0.1:1/r/", g1SetupCore.strRptUrlMain);
            Assert.Equal("yes", g1SetupCore.strUMenuNotificationEn);
            Assert.Equal(-1, g1SetupCore.intMsgAlertWidth);
            // An empty table has no row zero, which gives the invalid setup message.
            Assert.Equal("Error: Invalid setup info!", g1SetupCore.trDefineSetupInfo(new DataTable()));

            g1SetupCore.trLoadDefSetup();
            // trDefineSetup with server applies the table held in g1AppCore.dtMercSetup. Reloading
            // the defaults afterwards puts the width back to 400.
            g1AppCore.dtMercSetup = dt;
            Assert.Equal("Done: Setup file contain data!", g1SetupCore.trDefineSetup("server"));
            Assert.Equal("yes", g1SetupCore.strUMenuNotificationEn);
            g1SetupCore.trLoadDefSetup();
            Assert.Equal(400, g1SetupCore.intMsgAlertWidth);
        }

        [Fact]
        public void Sqlite_helper_inserts_reads_and_reports_its_errors()
        {
            string strFile = Path.Combine(Harness.NewDir(), "t.db");
            Assert.StartsWith("Done:", g1SqLite.trSqDbCreate(strFile));
            SqliteConnection sqDbh = g1SqLite.trSqDbConnect(strFile);
            g1SqLite.trSqQueryExecution(sqDbh, "CREATE TABLE t ([id] INTEGER PRIMARY KEY AUTOINCREMENT, [v] TEXT)");
            // Check finds the table and drop removes it. The table is then made again for the
            // insert, whose value is passed as a SQL literal with its quote doubled and reads back
            // as it's.
            Assert.Equal("Found t", g1SqLite.trSqTableFunction(sqDbh, "check", "t"));
            Assert.Equal("Done: t has been removed!", g1SqLite.trSqTableFunction(sqDbh, "drop", "t"));
            g1SqLite.trSqQueryExecution(sqDbh, "CREATE TABLE t ([id] INTEGER PRIMARY KEY AUTOINCREMENT, [v] TEXT)");
            Assert.Equal("Done: Data inserted into database!", g1SqLite.trSqInsertIntoTable(sqDbh, "t", "v", "'it''s'"));
            Assert.Equal("it's", g1SqLite.trSqGetRowHash(sqDbh, "SELECT * FROM t").Rows[0]["v"]);
            // A failing statement is reported as returned text rather than thrown.
            Assert.Equal("Error: Found syntax error!", g1SqLite.trSqQueryExecution(sqDbh, "INSERT INTO nowhere VALUES (1)"));

            // After disconnect, the same connection object gives the lost connection message, and
            // a null connection asks for one. trNSqTableFunction takes the file path instead of a
            // connection.
            g1SqLite.trSqDbDisconnect(sqDbh);
            Assert.Equal("Error: Database connection lost!", g1SqLite.trSqQueryExecution(sqDbh, "DELETE FROM t"));
            Assert.Equal("Error: Please connect to database!", g1SqLite.trSqTableFunction(null, "check", "t"));
            Assert.Equal("Done: t has been removed!", g1SqLite.trNSqTableFunction(strFile, "drop2", "t"));
        }

        [Fact]
        public void Connection_type_store_is_created_once_and_keeps_the_last_type()
        {
            string strDir = Harness.NewDir();
            // The store is created under HOME, so a Documents folder is made there first. A second
            // init finds the existing table instead of creating it.
            Directory.CreateDirectory(Path.Combine(strDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", strDir);

            Assert.StartsWith("OK: New conntype table created!", g1ConnType.trConnTypeInit());
            Assert.StartsWith("OK: User conntype table found!", g1ConnType.trConnTypeInit());
            // Before any row is written, the info call reports invalid.
            Assert.Equal("Error:Invalid conntype info!", g1ConnType.trGetConnTypeInfo());

            // After two writes in a row, wifi is the current type.
            Assert.Equal("Done: Data inserted into database!", g1ConnType.trConnTypeCtrl("sim").Result);
            Assert.Equal("Done: Data inserted into database!", g1ConnType.trConnTypeCtrl("wifi").Result);
            Assert.Equal("Done:Valid conntype info!", g1ConnType.trGetConnTypeInfo());
            Assert.Equal("wifi", g1AppCore.strNetworkConnType);
            Assert.Equal("1", g1ConnType.trConnTypeReadLastRowCount(""));

            // A second fresh HOME shows that init creates the table again and that a write works
            // there too.
            strDir = Harness.NewDir();
            Directory.CreateDirectory(Path.Combine(strDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", strDir);
            Assert.StartsWith("OK: New conntype table created!", g1ConnType.trConnTypeInit());
            Assert.Equal("Done: Data inserted into database!", g1ConnType.trConnTypeCtrl("wifi").Result);
        }

        [Fact]
        public void Setup_store_is_created_once_starts_empty_and_applies_its_rows()
        {
            Phone phone = Harness.StartPhone();
            Harness.WaitFor(phone, "screen: trLoginPage");
            // Init returns the setup folder inside the phone's data directory. The first verify
            // creates the table and the second finds it, still empty.
            Assert.Equal(Path.Combine(phone.DataDir, "setup"), g1SetupCore.trSetupInit());
            Assert.Equal("OK: New setup table created!", g1SetupCore.trSqEnvVerify());
            Assert.Equal("OK: User setup table found!", g1SetupCore.trSqEnvVerify());
            Assert.Equal("Error: Does not contain any setup info!", g1SetupCore.trSqTableSetupCheck());

            // Rows go straight into the setup file as var,val SQL literals. Applying them with
            // local sets the notification flag, and the 1x2 grid gives a span of 2. The defaults
            // are reloaded after the check.
            foreach (string strRow in new[] { "'isCmsEwalletQrDefault','A;B'", "'isCmsMenuNotificationEn','yes'", "'isCmsProductViewGridMain','1x2'" })
            {
                g1SqLite.trNSqInsertIntoTable(g1SetupCore.strSqFileSetup, g1SetupCore.strSqTableSetup, "var,val", strRow);
            }
            g1SetupCore.trLoadDefSetup();
            Assert.Equal("Done: Setup file contain data!", g1SetupCore.trDefineSetup("local"));
            Assert.Equal("yes", g1SetupCore.strUMenuNotificationEn);
            Assert.Equal(2, g1SetupCore.dPGISpan);
            g1SetupCore.trLoadDefSetup();
            phone.Run("quit");
        }

        [Fact]
        public void Login_store_and_user_record_keep_no_plain_password_and_read_back()
        {
            Phone phone = Harness.StartPhone();
            Harness.WaitFor(phone, "screen: trLoginPage");
            // The login file is deleted so that init must create a new table.
            File.Delete(g1Login.strSqFile);
            Assert.StartsWith("OK: New login table created!", g1Login.trLoginInit());
            // Storing one login gives a row count of 1. Reading it back puts the plain password
            // into vellaNix.strMercPass.
            Assert.Equal("Done: Data inserted into database!", g1Login.trLoginCtrl("m100121", "246810", "abc").Result);
            Assert.Equal("1", g1Login.trLoginReadLastRowCount(""));
            Assert.Equal("Done:Valid login info!", g1Login.trGetLoginInfo());
            Assert.Equal("246810", vellaNix.strMercPass);
            // The info is read a second time before open file descriptors are counted on Linux.
            // Exactly one descriptor may point at the login file after two reads.
            g1Login.trGetLoginInfo();
            Assert.Single(Directory.GetFiles("/proc/self/fd"), strFd => new FileInfo(strFd).LinkTarget == g1Login.strSqFile);

            // The user record in the app properties holds no plain password, yet comparing it with
            // the same values still reports a match.
            Assert.Equal("OK: User record updated!", g1DataSync.trUserRecordUpdate("g0001", "m100121", "abc", "246810").Result);
            Assert.DoesNotContain("246810", Xamarin.Forms.Application.Current.Properties["userRecordInfo"].ToString());
            Assert.Equal("OK: Same user record!", g1DataSync.trUserRecordCompare("g0001", "m100121", "abc", "246810").Result);
            // isUserRecord fills cCode back from the stored record. The record is removed at the
            // end so later starts begin without it.
            vellaNix.strCCode = string.Empty;
            Assert.True(g1DataSync.isUserRecord("merc"));
            Assert.Equal("g0001", vellaNix.strCCode);
            g1DataSync.trUserRecordRemove();
            phone.Run("quit");
        }

        [Fact]
        public void Library_helpers_keep_their_input_and_report_bad_values()
        {
            // trReplaceFormat runs on a worker thread with a five-second limit, so a call that
            // never returns fails the test instead of hanging it. With _ as the first argument,
            // a_b comes back unchanged.
            Assert.True(System.Threading.Tasks.Task.Run(() => Assert.Equal("a_b", g1Api.trReplaceFormat("_", "a_b"))).Wait(5000));

            DataTable dt = new DataTable();
            dt.Columns.Add("say");
            dt.Rows.Add("He said \"hi\" \\o/");
            // Quotes and backslashes survive the table-to-JSON conversion, and
            // trRemoveNullColValue hands back the same table object.
            Assert.Equal("He said \"hi\" \\o/", (string)JObject.Parse(g1Api.trConvertDTToJsonString(dt))["say"]);
            Assert.Same(dt, vellaNix.trRemoveNullColValue(dt));
            // trDelNumberCtrl is called on a new, empty entry and must not throw.
            g1AppCore.trDelNumberCtrl(new Xamarin.Forms.Entry());

            // Adding one month moves the month from 05 to 06 and keeps the day. A count that is
            // not a number gives an Error text.
            Assert.Equal("2024-06-10", g1Api.trGetNewDate("2024-05-10", "month", "1"));
            Assert.StartsWith("Error:", g1Api.trGetNewDate("2024-05-10", "month", "one"));
        }

        [Fact]
        public void Login_page_checks_its_input_and_builds_the_server_conditions()
        {
            Phone phone = Harness.StartPhone();
            Harness.WaitFor(phone, "screen: trLoginPage");
            // call finds a private instance method on the current page by name and runs it on the
            // UI thread. It returns the method's string, waiting on the Task when the method is
            // async.
            Func<string, string, string> call = (strMethod, strOpt) => phone.Platform.Invoke(() =>
            {
                object result = phone.CurrentPage.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(phone.CurrentPage, new object[] { strOpt });
                return result as string ?? ((System.Threading.Tasks.Task<string>)result).Result;
            });

            phone.Run("type trIdTB m10012");
            phone.Run("type trPassTB 246810");
            // The id m10012 has six characters counting the m, so it passes. The devId in the
            // conditions is trConvertMD5Format applied to the hardware key, and the same value is
            // stored in vellaNix.strMercHid.
            Assert.Equal("Done:Valid input!", call("trCheckInput", "login"));
            string strHid = g1HwdCore.trConvertMD5Format(Xamarin.Forms.DependencyService.Get<IHardwareInfo>().trGetHardwareKey());
            Assert.Equal("act=byMidPassHideProKey;target=m10012;pass=246810;photo=yes;photoUrl=yes;devId=" + strHid + ";fcmId=error;proType=oneCms;setup=yes;format=json",
                call("trGetCond", "login"));
            Assert.Equal(strHid, vellaNix.strMercHid);

            phone.Run("tap trResetPassLB");
            // The reset panel needs a moment to open before its email box takes typing. @a has
            // nothing before the at sign and fails, while a@b passes and becomes the byEmail
            // target.
            phone.Run("wait 0.5");
            phone.Run("type trEmailTB @a");
            Assert.Equal("Error:Invalid email format!", call("trCheckInput", "reset pass"));
            phone.Run("type trEmailTB a@b");
            Assert.Equal("Done:Valid input!", call("trCheckInput", "reset pass"));
            Assert.Equal("act=byEmail;target=a@b", call("trGetCond", "reset pass"));
            phone.Run("quit");
        }
    }
}

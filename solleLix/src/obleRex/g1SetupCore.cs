/*
 * Keeps the app's setup settings in static fields and moves them between a server, a local SQLite
 * file and memory. trSetupInit must run first, because it sets the file path, table name and
 * column list that every SQLite helper here reads. trG1SetupSync fetches the settings as a
 * DataTable, keeps it in g1AppCore.dtMercSetup, rebuilds the local table and stores each setting
 * as a var/val row. trLoadDefSetup fills fixed defaults, and trDefineSetup or trDefineSetupInfo
 * then overwrite the settings whose keys are present, matching names of the form "is" +
 * g1AppCore.strSetupMode + suffix. Most status comes back as strings that start with "OK:",
 * "Done:" or "Error:".
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using System.Data;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using solleLix.Services;
using g1SqLiteCore;
using System.Threading.Tasks;
using System.Runtime.InteropServices.ComTypes;

namespace obleRex
{
    /// <summary>
    /// Holds only static members, so all callers in the process share one set of settings and one
    /// SQLite location.
    /// </summary>
    public class g1SetupCore
    {
        #region "Setup String"
        /// <summary>
        /// Suffix of the setup table name. trSetupInit reads it once, so changing it later does not
        /// rename strSqTableSetup until trSetupInit runs again.
        /// </summary>
        public static string strSqTableUserName { get; set; } = "user";
        /// <summary>
        /// Full path of the setup database file: the returned setup directory, then "/", then
        /// strSqNameSetup. It stays null until trSetupInit sets it, and every SQLite call here
        /// passes it.
        /// </summary>
        public static string strSqFileSetup { get; set; }
        public static string strSqNameSetup = "setup.cfg";
        /// <summary>
        /// Setup table name, made of strSqTablePrefixSetup followed by strSqTableUserName, so with
        /// the defaults it is setup_user.
        /// </summary>
        public static string strSqTableSetup { get; set; }
        /// <summary>
        /// Comma list of setup columns whose first entry must be the id column. trSqTableCreate
        /// drops index 0 under the pKey option, and trG1SetupSync drops it again to build the
        /// insert list "var,val".
        /// </summary>
        public static string strSqTableColSetup { get; set; }
        public static string strSqTablePrefixSetup = "setup_";
        /// <summary>
        /// Settings from here on start empty or zero. trLoadDefSetup fills them, then trDefineSetup
        /// or trDefineSetupInfo overwrite them. Most are kept as raw strings such as "yes" or "no",
        /// and only a few are converted to numbers.
        /// </summary>
        public static string strPViewTypeMain { get; set; } = string.Empty;
        public static string strPProductDbMode { get; set; } = string.Empty;
        public static string strPPhotoMode { get; set; } = string.Empty;
        public static string strPQtyDecimalEn { get; set; } = string.Empty;
        public static string strPCurrency { get; set; } = string.Empty;
        public static string strPDefProdCode { get; set; } = string.Empty;
        public static string strPMainItemDisplayMode { get; set; } = string.Empty;
        public static string strPPriceDisplay { get; set; } = string.Empty;
        public static string strPPhotoHeightItem { get; set; } = string.Empty;
        public static string strPAddMode { get; set; } = string.Empty;
        public static string strPShowQtyEn { get; set; } = string.Empty;
        /// <summary>
        /// Grid span read from a ProductViewGridMain value. The value is lowercased and its "1x" is
        /// removed before conversion, so "1X3" becomes "3" and then 3.
        /// </summary>
        public static double dPGISpan { get; set; } = 0.0F;
        public static double dUOrderQtyItemMax { get; set; } = 0.0F;
        public static string strUDeviceType { get; set; } = string.Empty;
        public static string strUMultiUserMode { get; set; } = string.Empty;
        public static string strUMultiUserHq { get; set; } = string.Empty;
        public static string strUUrlBanner { get; set; } = string.Empty;
        public static string strUNfcType { get; set; } = string.Empty;
        public static string strUAppType { get; set; } = string.Empty;
        public static string strUAppMode { get; set; } = string.Empty;
        public static string strUSetupPass { get; set; } = string.Empty;
        public static string strUMenuSetupEn { get; set; } = string.Empty;
        public static string strUMemRewardsEn { get; set; } = string.Empty;
        public static string strUCustInfoEn { get; set; } = string.Empty;
        public static string strUCustServiceHp { get; set; } = string.Empty;
        public static string strUAppKybMode { get; set; } = string.Empty;
        public static string strUSoldOutEn { get; set; } = string.Empty;
        public static string strUPayFastMode { get; set; } = string.Empty;
        public static string strUMainPage { get; set; } = string.Empty;
        public static string strUMenuAdminCtrlEn { get; set; } = string.Empty;
        public static string strUDraviBexEn { get; set; } = string.Empty;
        public static string strUMenuNotificationEn { get; set; } = string.Empty;
        public static int intTimeoutToMain { get; set; } = 0;
        public static double dBannerHeight { get; set; } = 0.0F;
        public static string strPRemarkEn { get; set; } = string.Empty;
        public static double dUOrderQtyCartMax { get; set; } = 0.0F;
        public static string strPayCCEn { get; set; } = string.Empty;
        public static string strPayEwalletQrEn { get; set; } = string.Empty;
        public static string strPayEwalletScanEn { get; set; } = string.Empty;
        public static string strPayG1PayEn { get; set; } = string.Empty;
        public static string strPayWalletPhotoType { get; set; } = string.Empty;
        public static string strPayWalletDirectEn { get; set; } = string.Empty;
        public static string strPayWalletDefault { get; set; } = string.Empty;
        public static string strPayWalletQRDefault { get; set; } = string.Empty;
        public static string strPayPayCCType { get; set; } = string.Empty;
        public static string strPayPayCCIp { get; set; } = string.Empty;
        public static string strPayPayCCId { get; set; } = string.Empty;
        public static string strPayDebugLogEn { get; set; } = string.Empty;
        public static int iPRetryTime { get; set; } = 0;
        public static int iPayRetry { get; set; } = 0;
        public static string strRptUrlMain { get; set; } = string.Empty;
        public static int iPulseWaitTime { get; set; } = 0;
        public static int iPayStatusRetry { get; set; } = 0;
        public static int intMsgAlertWidth { get; set; } = 0;
        #endregion

        #region "Setup Root Directory"
        public static SqliteConnection sqDbh { get; set; } = null;
        /// <summary>
        /// Scratch list that trSqTableCreate clears and refills with column definitions on each
        /// call. Because it is static, every caller shares it, and after a call it still holds the
        /// last table's definitions.
        /// </summary>
        public static List<string> lstX = new List<string>();
        /// <summary>
        /// Must run before any other SQLite method here, since it sets strSqFileSetup,
        /// strSqTableSetup and strSqTableColSetup, which they all read. It asks the IDirectory
        /// service registered with DependencyService for a "setup" directory and returns that path
        /// unchanged.
        /// </summary>
        public static string trSetupInit()
        {
            string strDir = string.Empty;
            var service = DependencyService.Get<IDirectory>();
            strDir = service.trCreateDir("setup");
            strSqFileSetup = strDir + "/" + strSqNameSetup;
            strSqTableSetup = strSqTablePrefixSetup + strSqTableUserName;
            strSqTableColSetup = "id,var,val";
            return strDir;
        }
        #endregion
        #region "G1 SQLite"
        /// <summary>
        /// Makes sure both the setup file and the setup table exist, creating whichever is missing
        /// and checking again after each creation. File presence is tested with File.Exists rather
        /// than read from the create call's message. Table presence is tested by looking for "Not
        /// Found" in the check result. Returns an "OK:" message on success or an "Error:" message,
        /// including the full exception text when anything throws.
        /// </summary>
        public static string trSqEnvVerify()
        {
            string strReturn = string.Empty;
            try
            {
                // A file already on disk is accepted as it is; no check of its content is made
                // here.
                if (File.Exists(strSqFileSetup)) //true = file exist
                    strReturn = "OK: File DB setup exist!";
                else
                {
                    //file not found, create new
                    strReturn = g1SqLiteCore.g1SqLite.trSqDbCreate(strSqFileSetup);
                    if (File.Exists(strSqFileSetup))
                        strReturn = "OK: File DB setup exist!";
                    else
                        strReturn = "Error: File DB setup not found!";
                }
                // The table steps run only when the file step produced an "OK:" message; otherwise
                // the file error is returned unchanged.
                if (strReturn.Contains("OK:"))
                {
                    //verify table exist
                    strReturn = g1SqLiteCore.g1SqLite.trNSqTableFunction(strSqFileSetup, "check", strSqTableSetup);
                    if (strReturn.Contains("Not Found"))
                    {
                        //create new table  
                        strReturn = trSqTableSetupCreate();
                        //verify once again
                        strReturn = g1SqLiteCore.g1SqLite.trNSqTableFunction(strSqFileSetup, "check", strSqTableSetup);
                        if (strReturn.Contains("Not Found"))
                            strReturn = "Error: Failed to create setup table!";
                        else
                            strReturn = "OK: New setup table created!";
                    }
                    else
                        strReturn = "OK: User setup table found!";
                }
            }
            catch (Exception e)
            {
                // e.ToString() keeps the exception type and stack trace in the message, so the
                // returned text can be long.
                strReturn = "Error: " + e.ToString();
            }
            return strReturn;
        }
        /// <summary>
        /// Builds and runs a CREATE TABLE statement whose columns are all nullable TEXT, each name
        /// wrapped in square brackets. With strOpt "pKey", the first listed column is dropped
        /// whatever its name, and an autoincrement integer primary key named id is put first
        /// instead. For example, setup_user with "id,var,val" and pKey gives CREATE TABLE
        /// [setup_user] ([id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [var] TEXT NULL,[val]
        /// TEXT NULL). The return value is the execution helper's result string.
        /// </summary>
        private static string trSqTableCreate(String strSqFile, String strSqTable, String strSqCol, String strOpt)
        {
            string strReturn = string.Empty;
            string strCol = string.Empty;
            string strSql = string.Empty;
            string strT = string.Empty;
            String[] strArr1;
            String[] strArr = null;

            strArr1 = strSqCol.Split(',');
            // Cleared first because lstX is shared and would otherwise still hold definitions from
            // an earlier call.
            lstX.Clear();
            foreach (String s in strArr1)
            {
                strT = "[" + s + "] TEXT NULL";
                lstX.Add(strT);
            }
            // Only the exact string "pKey" selects the primary-key layout. Any other value,
            // including null, keeps every listed column as TEXT.
            if (strOpt == "pKey")
            {
                lstX.RemoveAt(0);
                strCol = String.Join(",", lstX.ToArray());
                strSql = "CREATE TABLE [" + strSqTable + "] ([id] " +
                             "INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, " +
                              strCol + ")";
            }
            else
            {
                strCol = String.Join(",", lstX.ToArray());
                strSql = "CREATE TABLE [" + strSqTable + "] (" +
                         strCol + ")";
            }
            strReturn = g1SqLiteCore.g1SqLite.trNSqQueryExecution(strSqFile, strSql);
            return strReturn;
        }
        /// <summary>
        /// Reports whether the setup table holds any row whose id is above zero: "OK:" for one or
        /// more rows, "Error:" for none. It needs trSetupInit and an existing table, because the
        /// query is sent without checking either.
        /// </summary>
        public static string trSqTableSetupCheck()
        {
            string strReturn = string.Empty;
            string strSql = string.Empty;
            DataTable dt = new DataTable();
            // Rows whose id is zero, negative or NULL fail the id > 0 test and are not counted.
            strSql = "SELECT * FROM " +  strSqTableSetup + " WHERE id > 0";
            dt = g1SqLiteCore.g1SqLite.trNSqGetRowHash(strSqFileSetup, strSql);
            if (dt.Rows.Count > 0)
               strReturn = "OK: Setup info is ready!";
            else
               strReturn = "Error: Does not contain any setup info!";
            return strReturn;
        }
        /// <summary>
        /// Creates the setup table from strSqTableColSetup with the pKey option, which gives an
        /// autoincrement id plus var and val text columns.
        /// </summary>
        private static string trSqTableSetupCreate()
        {
            string strReturn = string.Empty;
            string strSql = string.Empty;
            strReturn = trSqTableCreate(strSqFileSetup, strSqTableSetup, strSqTableColSetup, "pKey");
            return strReturn;
        }
        /// <summary>
        /// Drops the whole setup table. trG1SetupSync calls this before trSqEnvVerify recreates an
        /// empty table, so a sync replaces the stored settings instead of merging with them.
        /// </summary>
        public static string trSqTableSetupVendDrop()
        {
            string strReturn = string.Empty;
            strReturn = g1SqLiteCore.g1SqLite.trNSqTableFunction(strSqFileSetup, "drop", strSqTableSetup);
            return strReturn;
        }
        /// <summary>
        /// Builds the server request condition as key=value pairs joined by semicolons, for example
        /// format=json;targetId=&lt;vellaNix.strMercId&gt;;type=oneVend. The list always holds
        /// three entries, so the join always runs and the result is never empty.
        /// </summary>
        public static string trGetSetupCond()
        {
            string strReturn = string.Empty;
            string strCond = string.Empty;
            List<string> lstC = new List<string>();
         
            strCond = "format=" + "json";
            lstC.Add(strCond);

            strCond = "targetId=" + vellaNix.strMercId;
            lstC.Add(strCond);

            strCond = "type=" + "oneVend";
            lstC.Add(strCond);
           
            if (lstC.Count > 0)
            {
                strReturn = string.Join(";", lstC.ToArray());
            }
            return strReturn;
        }
        /// <summary>
        /// Downloads setup from the server and replaces the local setup table with it. The steps
        /// run in this order: build the condition, fetch on a pool thread, require
        /// vellaNix.strJsonCond in the response, parse it into a DataTable, publish that table as
        /// g1AppCore.dtMercSetup, drop and recreate the local table, then insert one var/val row
        /// per kept column of every response row. A response without strJsonCond is returned raw. A
        /// failed verify returns its own message.
        /// </summary>
        public static async Task<string> trG1SetupSync()
        {
            string strReturn = string.Empty;
            string strCond = string.Empty;
            string strSql = string.Empty;
            string strCol = string.Empty;
            string strT1 = string.Empty;
            string strVal = string.Empty;
            String[] strArr1;
            DataTable dt = new DataTable();
            DataRow dr = null;
            DataRow dr2 = null;
            List<string> lstCol1;
            List<string> lstErr = new List<string>();

            List<string> lstCol = new List<string>();
            strCond = trGetSetupCond();
            if (!string.IsNullOrEmpty(strCond))
            {
                // The fetch runs inside Task.Run and is awaited, so this method resumes only after
                // strReturn holds the server response.
                await Task.Run(async () =>
                {
                    strReturn = await g1DataSync.trGetSetupInfoFromServer(strCond);
                });
                if (strReturn.Contains(vellaNix.strJsonCond))
                {
                    // trPutJsonIntoDataTable fills dt through its out parameter. Its return string
                    // replaces the raw response, which is not needed after parsing.
                    strReturn = vellaNix.trPutJsonIntoDataTable(strReturn, out dt);
                    if(dt.Rows.Count > 0)
                    {
                        // Stored before anything local changes, so trDefineSetup in non-local mode
                        // can read the fresh server values even if the local rewrite fails later.
                        g1AppCore.dtMercSetup = dt;

                        // Dropping first and letting trSqEnvVerify recreate the table leaves it
                        // empty, so old settings the server no longer sends do not remain.
                        trSqTableSetupVendDrop();
                        strReturn = trSqEnvVerify();

                        // Removes the id entry so the insert names only "var,val"; the id column
                        // fills itself through autoincrement.
                        lstCol1 = new List<string>(strSqTableColSetup.Split(','));
                        lstCol1.RemoveAt(0);
                        strT1 = string.Join(",", lstCol1.ToArray());
                        // When the verify step did not return "OK:", nothing is inserted and the
                        // verify message is returned.
                        if (strReturn.StartsWith("OK:"))
                        {
                            for (int j = 0; j < dt.Columns.Count; j++)
                            {
                                strCol = dt.Columns[j].ToString();
                                //exclude
                                if (!strCol.StartsWith("txnMsg") && !strCol.StartsWith("format") && !strCol.StartsWith("g1Mid"))
                                {
                                    lstCol.Add(strCol);
                                }
                            }
                            // Each response row yields one stored row per kept column, so 2
                            // response rows with 40 kept columns insert 80 rows. trDefineSetup in
                            // local mode assigns each stored row in turn, so for the same name a
                            // later row overwrites an earlier one.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                dr = dt.Rows[i];
                                for (int j = 0; j < lstCol.Count; j++)
                                {
                                    strCol = lstCol[j].ToString();

                                    // Builds the quoted value list for var and val, doubling each
                                    // single quote as SQL string literals require. A name it's
                                    // with value a'b becomes 'it''s','a''b', and a DBNull cell
                                    // becomes ''.
                                    strVal = "'" + strCol.Replace("'", "''") + "','" + dr[strCol].ToString().Replace("'", "''") + "'";
                                    strReturn = g1SqLiteCore.g1SqLite.trNSqInsertIntoTable(strSqFileSetup, strSqTableSetup, strT1, strVal);
                                    // The insert's return value is replaced by g1SqLite.strSqMsg.
                                    // Only messages starting with "Error:" are collected, so each
                                    // failed insert adds one line and the loop goes on to the next
                                    // value.
                                    strReturn = g1SqLiteCore.g1SqLite.strSqMsg;
                                    if (strReturn.StartsWith("Error:"))
                                    {
                                        lstErr.Add(strReturn);
                                    }
                                }
                            }
                            if (lstErr.Count > 0)
                            {
                                strReturn = string.Join("\n", lstErr.ToArray());
                            }
                            else
                                strReturn = "Done: Setup info downloaded successfully!";
                        }
                    }
                    else
                        strReturn = "Error: Server has no setup to be downloaded!";
                }
            }
            else
                strReturn = "Error: Invalid string condition!";
           return strReturn;
        }
        #endregion
        #region "Setup Variable"

        /// <summary>
        /// Copies setup values into the static fields. With strMode "local" it reads every row of
        /// the setup table and takes the name from var and the value from val. Any other mode reads
        /// row 0 of g1AppCore.dtMercSetup and takes each column name and its cell. Returns "Done:
        /// ..." once any non-blank name is seen, whether or not it matches a setting, and an empty
        /// string when there are no rows or only blank names.
        /// </summary>
        public static string trDefineSetup(string strMode)
        {
            string strReturn = string.Empty;
            string strSql = string.Empty;
            string strPar = string.Empty;
            string strCol = string.Empty;
            string strVal = string.Empty;
            DataTable dt = new DataTable();
            DataRow dr = null;
            DataColumn dc = null;

            // Only the exact string "local" reads the SQLite table. Every other value, including
            // null, uses g1AppCore.dtMercSetup, which trG1SetupSync sets.
            if (strMode == "local")
            {
                strSql = "SELECT * FROM " + strSqTableSetup;
                dt = g1SqLiteCore.g1SqLite.trNSqGetRowHash(strSqFileSetup, strSql);
            }
            else
            {
                dt = g1AppCore.dtMercSetup;
            }
            if (dt.Rows.Count > 0)
            {
                // The loop bound follows the layout: the row count for local and the column count
                // for server, so in both modes every setting is read once.
                for (int i = 0; i < (strMode == "local" ? dt.Rows.Count : dt.Columns.Count); i++)
                {
                    // In server mode every pass reads row 0, so any further rows in dtMercSetup
                    // are ignored.
                    dr = dt.Rows[strMode == "local" ? i : 0];
                    // The local table stores one setting per row in var/val. The server table
                    // carries one setting per column of row 0, so the name and value are taken
                    // from different places in each mode.
                    if (strMode == "local")
                    {
                        strCol = dr["var"].ToString();
                        strVal = dr["val"].ToString();
                    }
                    else
                    {
                        dc = dt.Columns[i];
                        strCol = dc.ToString();
                        strVal = dr[strCol].ToString();
                    }
                    // Trimming lets a name stored with surrounding spaces still match a key; the
                    // value keeps its spaces.
                    strCol = strCol.TrimStart();
                    strCol = strCol.TrimEnd();
                    if (!String.IsNullOrEmpty(strCol))
                    {
                        strReturn = "Done: Setup file contain data!";
                        // Keys are matched as "is" + g1AppCore.strSetupMode + suffix. With a mode
                        // of Abc, the name isAbcCurrency sets strPCurrency, while a name built for
                        // another mode matches nothing and is ignored.
                        strPar = g1AppCore.strSetupMode;
                        
                        // The if/else chain applies only the first match, and names that match no
                        // branch leave every field unchanged. The fixed name isVendCashBillEn has
                        // its own empty branch and so assigns nothing. Numeric settings go through
                        // g1Api.trConvertStringToDouble or trConvertStringToInteger.
                        if (strCol == "is" + strPar + "ProductViewTypeMain") { strPViewTypeMain = strVal; }
                        else if (strCol == "isVendCashBillEn") { 
                            //do nothing
                        }
                        else if (strCol == "is" + strPar + "ProductDbMode") { strPProductDbMode = strVal; }
                        else if (strCol == "is" + strPar + "ProductPhotoMode") { strPPhotoMode = strVal; }
                        else if (strCol == "is" + strPar + "QtyDecimalEn") { strPQtyDecimalEn = strVal; }
                        else if (strCol == "is" + strPar + "Currency") { strPCurrency = strVal; }
                        else if (strCol == "is" + strPar + "DefProdCode") { strPDefProdCode = strVal; }
                        else if (strCol == "is" + strPar + "MainItemDisplayMode") { strPMainItemDisplayMode = strVal; }
                        else if (strCol == "is" + strPar + "PriceDisplay") { strPPriceDisplay = strVal; }
                        else if (strCol == "is" + strPar + "PhotoHeightItem") { strPPhotoHeightItem = strVal; }
                        else if (strCol == "is" + strPar + "ProductAddMode") { strPAddMode = strVal; }
                        else if (strCol == "is" + strPar + "ShowQtyEn") { strPShowQtyEn = strVal; }
                        else if (strCol == "is" + strPar + "ProductViewGridMain") { dPGISpan = g1Api.trConvertStringToDouble(strVal.ToLower().Replace("1x", "")); }
                        else if (strCol == "is" + strPar + "OrderQtyItemMax") { dUOrderQtyItemMax = g1Api.trConvertStringToDouble(strVal); }
                        else if (strCol == "is" + strPar + "MultiUserMode") { strUMultiUserMode = strVal; }
                        else if (strCol == "is" + strPar + "MultiUserHq") { strUMultiUserHq = strVal; }
                        else if (strCol == "is" + strPar + "UrlBanner") { strUUrlBanner = strVal; }
                        else if (strCol == "is" + strPar + "NfcType") { strUNfcType = strVal; }
                        else if (strCol == "is" + strPar + "AppType") { strUAppType = strVal; }
                        else if (strCol == "is" + strPar + "AppMode") { strUAppMode = strVal; }
                        else if (strCol == "is" + strPar + "SetupPass") { strUSetupPass = strVal; }
                        else if (strCol == "is" + strPar + "MenuSetupEn") { strUMenuSetupEn = strVal; }
                        else if (strCol == "is" + strPar + "RewardsEn") { strUMemRewardsEn = strVal; }
                        else if (strCol == "is" + strPar + "CustInfoEn") { strUCustInfoEn = strVal; }
                        else if (strCol == "is" + strPar + "CustServHp") { strUCustServiceHp = strVal; }
                        else if (strCol == "is" + strPar + "AppKybMode") { strUAppKybMode = strVal; }
                        else if (strCol == "is" + strPar + "ShowSoldOutEn") { strUSoldOutEn = strVal; }
                        else if (strCol == "is" + strPar + "PayFastMode") { strUPayFastMode = strVal; }
                        else if (strCol == "is" + strPar + "MainPage") { strUMainPage = strVal; }
                        else if (strCol == "is" + strPar + "MenuAdminCtrlEn") { strUMenuAdminCtrlEn = strVal; }
                        else if (strCol == "is" + strPar + "DraviBexEn") { strUDraviBexEn = strVal; }
                        else if (strCol == "is" + strPar + "MenuNotificationEn") { strUMenuNotificationEn = strVal; }
                        else if (strCol == "is" + strPar + "TimeoutToMain") { intTimeoutToMain = g1Api.trConvertStringToInteger(strVal); }
                        else if (strCol == "is" + strPar + "BannerHeight") { dBannerHeight = g1Api.trConvertStringToDouble(strVal); }
                        else if (strCol == "is" + strPar + "ProductRemarkEn") { strPRemarkEn = strVal; }
                        else if (strCol == "is" + strPar + "OrderQtyCartMax") { dUOrderQtyCartMax = g1Api.trConvertStringToDouble(strVal); }
                        else if (strCol == "is" + strPar + "PayCcEn") { strPayCCEn = strVal; }
                        //Entering E-Wallet section
                        else if (strCol == "is" + strPar + "EwalletEn") { strPayEwalletScanEn = strVal; }
                        else if (strCol == "is" + strPar + "EwalletQrEn") { strPayEwalletQrEn = strVal; }
                        else if (strCol == "is" + strPar + "G1PayEn") { strPayG1PayEn = strVal; }
                        else if (strCol == "is" + strPar + "PhotoType") { strPayWalletPhotoType = strVal; }
                        else if (strCol == "is" + strPar + "EwalletDirectEn") { strPayWalletDirectEn = strVal; }
                        else if (strCol == "is" + strPar + "EwalletDefault")
                        {
                            // The full string is stored even when it cannot be split into a
                            // wallet; without a semicolon, the g1AppCore wallet fields keep their
                            // earlier values.
                            strPayWalletDefault = strVal;
                            if (!string.IsNullOrEmpty(strPayWalletDefault) && strPayWalletDefault.Contains(";"))
                            {
                                String[] strArr1 = strPayWalletDefault.Split(';');
                                // A value with fewer than four parts sets no wallet.
                                if (strArr1.Length > 3)
                                {
                                   
                                    // Parts follow code;name;?;key. For "A;B;C;D" the code is A,
                                    // the name is B and the key is D, and the third part is not
                                    // read.
                                    g1AppCore.strScanWalletCode = strArr1[0];
                                    g1AppCore.strScanWalletName = strArr1[1];
                                    g1AppCore.strScanWalletKey = strArr1[3];
                                }
                            }
                        }
                        else if (strCol == "is" + strPar + "EwalletQrDefault")
                        {
                            // Uses the same four-part layout as the scan wallet above, written to
                            // the QR wallet fields of g1AppCore.
                            strPayWalletQRDefault = strVal;
                            if (!string.IsNullOrEmpty(strPayWalletQRDefault) && strPayWalletQRDefault.Contains(";"))
                            {
                               
                                String[] strArr1 = strPayWalletQRDefault.Split(';');
                                if (strArr1.Length > 3)
                                {
                                  
                                    g1AppCore.strQRWalletCode = strArr1[0];
                                    g1AppCore.strQRWalletName = strArr1[1];
                                    g1AppCore.strQRWalletKey = strArr1[3];
                                }
                            }
                        }
                        else if (strCol == "is" + strPar + "PayCcType") { strPayPayCCType = strVal; }
                        else if (strCol == "is" + strPar + "PayCcIp") { strPayPayCCIp = strVal; }
                        else if (strCol == "is" + strPar + "PayCcId") { strPayPayCCId = strVal; }
                        else if (strCol == "is" + strPar + "DebugLogEn") { strPayDebugLogEn = strVal; }
                        else if (strCol == "is" + strPar + "RetryTime") { iPRetryTime = g1Api.trConvertStringToInteger(strVal); }
                        else if (strCol == "is" + strPar + "PaymentRetry") { iPayRetry = g1Api.trConvertStringToInteger(strVal); }
                        else if (strCol == "is" + strPar + "UrlMain") { strRptUrlMain = strVal; }
                        else if (strCol == "is" + strPar + "PulseWaitTime") { iPulseWaitTime = g1Api.trConvertStringToInteger(strVal); }
                        else if (strCol == "is" + strPar + "StatusRetry") { iPayStatusRetry = g1Api.trConvertStringToInteger(strVal); }
                        else if (strCol == "is" + strPar + "MsgAlertWidth") { intMsgAlertWidth = g1Api.trConvertStringToInteger(strVal); }
                    }
                }
            }
            return strReturn;
        }
        /// <summary>
        /// Applies row 0 of dt to the static fields, matching each trimmed column name as "is" +
        /// g1AppCore.strSetupMode + suffix, as trDefineSetup does in server mode. Unlike
        /// trDefineSetup, it also maps ThemeColor into g1AppCore.strThemeColor. Each pass through
        /// the if/else chain runs under its own try, so a failing column records its message and
        /// the loop moves on. Returns the last such "Error:" message, an empty string when none
        /// failed, or "Error: Invalid setup info!" for a table with no rows.
        /// </summary>
        public static string trDefineSetupInfo(DataTable dt)
        {
            string strReturn = string.Empty;
            string strCol = string.Empty;
            string strPar = string.Empty;
            string strVal = string.Empty;
            DataRow dr = null;
            DataColumn dc = null;
            String[] strArr;


            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    strPar = g1AppCore.strSetupMode;
                    strCol = dt.Columns[i].ToString();
                    strCol = strCol.TrimStart();
                    strCol = strCol.TrimEnd();

                   // strVal holds the cell text for the few branches that use it; the other
                   // branches read dr[strCol] again, which gives the same text.
                   strVal = dr[strCol].ToString();
                    try
                    {
                        if (strCol == "is" + strPar + "ProductViewTypeMain") { strPViewTypeMain = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "ProductDbMode") { strPProductDbMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "ProductPhotoMode") { strPPhotoMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "QtyDecimalEn") { strPQtyDecimalEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "Currency") { strPCurrency = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "DefProdCode") { strPDefProdCode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "MainItemDisplayMode") { strPMainItemDisplayMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "PriceDisplay") { strPPriceDisplay = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "PhotoHeightItem") { strPPhotoHeightItem = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "ProductAddMode") { strPAddMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "ShowQtyEn") { strPShowQtyEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "ProductViewGridMain") { dPGISpan = g1Api.trConvertStringToDouble(dr[strCol].ToString().ToLower().Replace("1x", "")); }
                        else if (strCol == "is" + strPar + "OrderQtyItemMax") { dUOrderQtyItemMax = g1Api.trConvertStringToDouble(dr[strCol].ToString()); }
                        else if (strCol == "is" + strPar + "MultiUserMode") { strUMultiUserMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "MultiUserHq") { strUMultiUserHq = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "UrlBanner") { strUUrlBanner = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "NfcType") { strUNfcType = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "AppType") { strUAppType = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "AppMode") { strUAppMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "SetupPass") { strUSetupPass = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "MenuSetupEn") { strUMenuSetupEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "RewardsEn") { strUMemRewardsEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "CustInfoEn") { strUCustInfoEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "CustServHp") { strUCustServiceHp = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "AppKybMode") { strUAppKybMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "ShowSoldOutEn") { strUSoldOutEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "PayFastMode") { strUPayFastMode = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "MainPage") { strUMainPage = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "MenuAdminCtrlEn") { strUMenuAdminCtrlEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "DraviBexEn") { strUDraviBexEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "ThemeColor") { g1AppCore.strThemeColor = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "MenuNotificationEn") { strUMenuNotificationEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "TimeoutToMain") { intTimeoutToMain = g1Api.trConvertStringToInteger(dr[strCol].ToString()); }
                        else if (strCol == "is" + strPar + "BannerHeight") { dBannerHeight = g1Api.trConvertStringToDouble(dr[strCol].ToString()); }
                        else if (strCol == "is" + strPar + "ProductRemarkEn") { strPRemarkEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "OrderQtyCartMax") { dUOrderQtyCartMax = g1Api.trConvertStringToDouble(dr[strCol].ToString()); }
                        else if (strCol == "is" + strPar + "PayCcEn") { strPayCCEn = dr[strCol].ToString(); }
                        //Entering E-Wallet section
                        else if (strCol == "is" + strPar + "EwalletEn") { strPayEwalletScanEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "EwalletQrEn") { strPayEwalletQrEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "G1PayEn") { strPayG1PayEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "PhotoType") { strPayWalletPhotoType = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "EwalletDirectEn") { strPayWalletDirectEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "EwalletDefault") 
                        {
                            // The whole string is kept even without a semicolon, in which case the
                            // wallet fields in g1AppCore keep their previous values.
                            strPayWalletDefault = dr[strCol].ToString(); 
                            if (!string.IsNullOrEmpty(strPayWalletDefault) && strPayWalletDefault.Contains(";"))
                            {
                                strArr = strPayWalletDefault.Split(';');
                                if (strArr.Length > 0)
                                {
                                    g1AppCore.strScanWalletCode = strArr[0];
                                    g1AppCore.strScanWalletName = strArr[1];
                                    g1AppCore.strScanWalletKey = strArr[3];
                                }
                            }
                        }
                        else if (strCol == "is" + strPar + "EwalletQrDefault") 
                        {
                            // The QR default uses the same code;name;?;key layout as the scan
                            // default, with parts 0, 1 and 3 going to the QR wallet fields.
                            strPayWalletQRDefault = strVal;
                            if (!string.IsNullOrEmpty(strPayWalletQRDefault) && strPayWalletQRDefault.Contains(";"))
                            {
                                strArr = strPayWalletQRDefault.Split(';');
                                if (strArr.Length > 0)
                                {
                                    g1AppCore.strQRWalletCode = strArr[0];
                                    g1AppCore.strQRWalletName = strArr[1];
                                    g1AppCore.strQRWalletKey = strArr[3];
                                }

                            }
                        }
                        else if (strCol == "is" + strPar + "PayCcType") { strPayPayCCType = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "PayCcIp") { strPayPayCCIp = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "PayCcId") { strPayPayCCId = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "DebugLogEn") { strPayDebugLogEn = dr[strCol].ToString(); }
                        else if (strCol == "is" + strPar + "RetryTime") { iPRetryTime = g1Api.trConvertStringToInteger(dr[strCol].ToString()); }
                        else if (strCol == "is" + strPar + "PaymentRetry") { iPayRetry = g1Api.trConvertStringToInteger(dr[strCol].ToString()); }
                        else if (strCol == "is" + strPar + "UrlMain") { strRptUrlMain = strVal; }
                        else if (strCol == "is" + strPar + "PulseWaitTime") { iPulseWaitTime = g1Api.trConvertStringToInteger(strVal); }
                        else if (strCol == "is" + strPar + "StatusRetry") { iPayStatusRetry = g1Api.trConvertStringToInteger(dr[strCol].ToString()); }
                        else if (strCol == "is" + strPar + "MsgAlertWidth") { intMsgAlertWidth = g1Api.trConvertStringToInteger(dr[strCol].ToString()); }
                    }
                    catch (Exception e)
                    {
                        // Each error overwrites strReturn, so only the latest failure is reported,
                        // while the remaining columns are still applied.
                        strReturn = "Error: " + e.Message;
                    }
                }
            }
            else
                strReturn = "Error: Invalid setup info!";
            return strReturn;
        }
        /// <summary>
        /// Resets most settings to fixed defaults, including g1AppCore.strThemeColor. It reads no
        /// stored setup, so calling it after trDefineSetup or trDefineSetupInfo undoes their
        /// values; values loaded afterwards overwrite only the keys they contain. A few defaults
        /// depend on g1AppCore.strDevOrien and strDevType, and when no case matches, the fields
        /// tied to them keep the values they already had.
        /// </summary>
        public static void trLoadDefSetup()
        {
            #region "User Default"
            strPViewTypeMain = "product";
            strPProductDbMode = "server";
            strPPhotoMode = "url";
            strPQtyDecimalEn = "no";
            strPCurrency  = "RM";
            strPDefProdCode = "";
            strPMainItemDisplayMode = "normal";
            strPPriceDisplay = "yes";
            // Grid span and photo height are set only when the orientation is not "landscape" and
            // the device type is 10inch or cm30; both types get span 3, with photo height 150 or
            // 100. Other combinations keep the values already in the fields.
            if (g1AppCore.strDevOrien != "landscape")
            {
                if (g1AppCore.strDevType == "10inch")
                {
                    dPGISpan = 3;
                    strPPhotoHeightItem = "150";
                }
                else if (g1AppCore.strDevType == "cm30")
                {
                    dPGISpan = 3;
                    strPPhotoHeightItem = "100";
                }
            }
            strPAddMode = "normal";
            strPShowQtyEn = "no";
            dUOrderQtyItemMax = 5;
            strUMultiUserMode = "client";
            strUMultiUserHq = "";
            strUUrlBanner = "";
            strUNfcType = "nfc";
            strUAppType = "";
            strUAppMode = "rvs";
            strUSetupPass = "123456";
            strUMenuSetupEn = "no";
            strUMemRewardsEn = "no";
            strUCustInfoEn = "no";
            strUCustServiceHp = "nil";
            strUAppKybMode = "default";
            strUSoldOutEn = "no";
            strUPayFastMode = "normal";
            strUMainPage = "order";
            strUMenuAdminCtrlEn = "no";
            strUDraviBexEn = "no";
            g1AppCore.strThemeColor = "#000000";
            strUMenuNotificationEn = "no";
            intTimeoutToMain  = 180;
            dBannerHeight = 150;
            strPRemarkEn = "no";
            dUOrderQtyCartMax = 5;
            strPayCCEn = "no";
            strPayEwalletScanEn = "no";
            strPayEwalletQrEn = "no";
            strPayG1PayEn = "no";
            strPayWalletPhotoType = "url";
            strPayWalletDirectEn = "no";
            strPayWalletDefault = "";
            strPayWalletQRDefault = "";
            strPayPayCCType = "appLink";
            strPayPayCCIp = "nil";
            strPayPayCCId = "molTap";
            strPayDebugLogEn = "no";
            iPRetryTime = 30;
            iPayRetry = 1;
            strRptUrlMain = "https://merchant.example/mercV5/";
            iPulseWaitTime = 120;
            iPayStatusRetry = 3;
            // Alert width is 400 for any orientation other than "landscape". In landscape it is
            // 500 for device types m3, default and kiosk, and any other type keeps its previous
            // value.
            if (g1AppCore.strDevOrien == "landscape")
            {
                if (g1AppCore.strDevType == "m3")
                {
                    intMsgAlertWidth = 500;
                }
                else if (g1AppCore.strDevType == "default")
                {
                    intMsgAlertWidth = 500;
                }
                else if (g1AppCore.strDevType == "kiosk")
                {
                    intMsgAlertWidth = 500;
                }
            }
            else
            {
                intMsgAlertWidth = 400;
            }
            
            #endregion
        }
        #endregion

    }
}

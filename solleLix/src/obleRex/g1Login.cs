/*
 * Keeps a single login record in a SQLite table inside a device directory, with the password held
 * in secure storage rather than in the file. trLoginInit must run first: it sets the file path,
 * table name and column list, ensures the database and table exist, and builds the in-memory row
 * that trLoginCtrl later fills and inserts. Every read or insert first calls trSqEnvVerify, which
 * reopens the shared static connection sqDbh and recreates the table if it is missing.
 * trGetLoginInfo reads the stored row back and copies its values into static fields of vellaNix.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using System.Data;
using Mono.Data.Sqlite;
using Xamarin.Forms;
using solleLix.Services;
using g1SqLiteCore;

namespace obleRex
{
    public class g1Login
    {
        static string strSqName = "login";                //SQLITE DB Name of login
        public static string strSqTableUserName = "user";        //SQLITE Table name suffix
        public static string strG1ServerId = "server";
        static string strSqTablePrefix = "login_";                //SQLITE Table name prefix
        public static string strSqFile { get; set; }              //SQLITE DB file path
        static string strSqTable { get; set; }                  //SQLITE Table name for login data
        static string strSqTableCol { get; set; }               //SQLITE Table columns
        /// <summary>
        /// Scratch list reused by trSqTableLoginCreate; it is cleared at the start of each call.
        /// </summary>
        static List<string> lst { get; set; } = new List<string>();
        public static DataTable dtLogin { get; set; }
        public static DataRow drLoginItem { get; set; }
        public static SqliteConnection sqDbh { get; set; }
        static List<string> lstErr { get; set; } = new List<string>();
        public static List<string> lstLog { get; set; } = new List<string>();

        public static string trLoginInit()
        {
            // The database lives in the "DevLog" directory returned by the platform's IDirectory
            // service.
            string strSqDir = DependencyService.Get<IDirectory>().trCreateDir("DevLog");

            strSqFile = strSqDir + "/" + strSqName + ".db";
            strSqTable = strSqTablePrefix + strSqTableUserName;
            // The column order matters: id must stay first and be spelled "id", because table
            // creation and insertion both strip the first entry as the id column.
            strSqTableCol = "id,mId,mPass,mhid";
            g1Util.trDebug("strSqFileLog: " + strSqFile);
            g1Util.trDebug("strSqTableLog: " + strSqTable);
            string strMsgEnv = trSqEnvVerify("login");
            g1Util.trDebug("trSqEnvVerify: " + strMsgEnv);
            // On failure the error is returned alone and no in-memory row is built, so drLoginItem
            // stays unset.
            if (strMsgEnv.StartsWith("Error:"))
            {
                return strMsgEnv;
            }
            trLoginItemNew();

            // On success the result is three lines: the verify status, the database path and the
            // table name.
            return string.Join("\n", new List<string> { strMsgEnv, strSqFile, strSqTable });
        }

        /// <summary>
        /// Only "login" is accepted. Returns a string starting "OK:" when the table exists or was
        /// just created, and "Error..." otherwise. Callers test that prefix before they touch
        /// sqDbh.
        /// </summary>
        public static string trSqEnvVerify(string strOpt)
        {

            if (strOpt != "login")
            {
                return "Error: Invalid table name for data table creation!";
            }
            string db = strSqFile;
            string tbl = strSqTable;

            if (!File.Exists(db))
            {
                try
                {
                    string strStatus1 = g1SqLite.trSqDbCreate(db);
                    if (strStatus1.StartsWith("Error:"))
                    {
                        return strStatus1;
                    }
                    else if (!File.Exists(db))
                    {
                        return "Error: File DB " + strOpt + " not found!";
                    }
                }
                catch (Exception ex)
                {
                    return "Error: " + ex.ToString();
                }
            }

            // Any earlier connection is closed before a new one is opened, so each verify leaves
            // exactly one open handle in sqDbh.
            g1SqLite.trSqDbDisconnect(sqDbh);
            sqDbh = g1SqLite.trSqDbConnect(db);
            string strTableStatus = g1SqLite.trSqTableFunction(sqDbh, "check", tbl);
            g1Util.trDebug("tableFunc: " + strTableStatus);
            if (strTableStatus.StartsWith("Error"))
            {
                g1SqLite.trSqDbDisconnect(sqDbh);
                return strTableStatus;
            }
            else if (strTableStatus.StartsWith("Found"))
            {
                return "OK: User " + strOpt + " table found!";
            }

            strTableStatus = trSqTableLoginCreate();
            if (strTableStatus.StartsWith("Error:"))
            {
                g1SqLite.trSqDbDisconnect(sqDbh);
                return strTableStatus;
            }
            // The table is checked again after creation, so a create that reported OK but left no
            // table still returns an error.
            strTableStatus = g1SqLite.trSqTableFunction(sqDbh, "check", tbl);
            if (strTableStatus.StartsWith("Error:"))
            {
                g1SqLite.trSqDbDisconnect(sqDbh);
                return strTableStatus;
            }
            if (strTableStatus.Contains("Not Found"))
            {
                g1SqLite.trSqDbDisconnect(sqDbh);
                return "Error: Failed to create " + strOpt + " table!";
            }

            return "OK: New " + strOpt + " table created!";
        }
        /// <summary>
        /// Builds CREATE TABLE from strSqTableCol with every column except id as nullable TEXT; id
        /// is declared separately as the autoincrement key. For "id,mId,mPass,mhid" the column part
        /// is "[mId] TEXT NULL,[mPass] TEXT NULL,[mhid] TEXT NULL".
        /// </summary>
        private static string trSqTableLoginCreate()
        {
            lst.Clear();
            string strCol;
            int intResult;
            foreach (string mStr in strSqTableCol.Split(','))
            {
                string mStr2 = "[" + mStr + "] TEXT NULL";
                lst.Add(mStr2);
            }
            // Drops the "[id] TEXT NULL" entry so id is not declared twice.
            lst.RemoveAt(0);
            strCol = string.Join(",", lst.ToArray());
            string strSql = "CREATE TABLE [" + strSqTable +
                 "] (" + "[id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, " + strCol +
                 ")";
            g1Util.trDebug(strSql);
            SqliteCommand cmd = new SqliteCommand(strSql, sqDbh);
            intResult = cmd.ExecuteNonQuery();
            cmd.Dispose();
            g1Util.trDebug(intResult, true);
            // Only a negative result is treated as failure.
            if (intResult < 0)
            {
                return "Error: Fail to create table.";
            }
            return "OK";
        }
        private static void trLoginDtRebuild()
        {
            dtLogin = new DataTable();
            foreach (string mStr in strSqTableCol.Split(','))
            {
                // Every column is string-typed, matching the TEXT columns in the table.
                dtLogin.Columns.Add(mStr, System.Type.GetType("System.String"));
            }
        }

        public static void trLoginItemNew()
        {
            trLoginDtRebuild();
            // The row is created from dtLogin but not added to it, so later reads that replace or
            // clear dtLogin leave this row's values alone.
            drLoginItem = dtLogin.NewRow();
        }

        public static string trLoginItemAdd()
        {
            return trLoginItemAddDb();
        }

        private static string trLoginItemAddDb()
        {
            string strErr = string.Empty;
            string strCol = string.Empty;
            List<string> lstData = new List<string>();
            string strVal = string.Empty;

            // Strips the leading "id," so the column list reads "mId,mPass,mhid"; this relies on
            // id being first in strSqTableCol.
            strCol = strSqTableCol.Substring(3, (strSqTableCol.Length - 3)); //remove (id,)
            foreach (var mVal in drLoginItem.ItemArray)
            {
                // Unset fields are DBNull, whose ToString is empty, so they are inserted as ''.
                strVal = mVal.ToString();
                // Single quotes are doubled for SQL, e.g. O'Neil becomes 'O''Neil'.
                lstData.Add("'" + strVal.Replace("'", "''") + "'");
            }
            // Drops the id value so SQLite assigns the key itself.
            lstData.RemoveAt(0);
            strVal = string.Join(",", lstData.ToArray());
            strErr = trSqEnvVerify("login");
            if (strErr.StartsWith("OK:"))
            {
                strErr = g1SqLiteCore.g1SqLite.trSqInsertIntoTable(sqDbh, strSqTable, strCol, strVal);
                // The returned status is the library's last message, strSqMsg, not the insert
                // call's own return value.
                strErr = g1SqLiteCore.g1SqLite.strSqMsg;
            }
            return strErr;
        }

        /// <summary>
        /// Takes an optional raw SQL condition and loads the newest matching row, by highest id,
        /// into dtLogin.
        /// </summary>
        public static string trLoginReadLastRow(string strSqCond)
        {
            string strRv = string.Empty;
            string strSql = string.Empty;

            strRv = trSqEnvVerify("login");
            if (strRv.StartsWith("OK:"))
            {
                // Needs dtLogin from trLoginInit; the table is then replaced with the query
                // result.
                dtLogin.Rows.Clear();
                if (string.IsNullOrEmpty(strSqCond))
                {
                    strSql = "SELECT * FROM " + strSqTable + " ORDER BY id DESC LIMIT 1";
                }
                else
                {
                    strSql = "SELECT * FROM " + strSqTable + " WHERE " + strSqCond + " ORDER BY id DESC LIMIT 1";
                }
                dtLogin = g1SqLiteCore.g1SqLite.trSqGetRowHash(sqDbh, strSql);
                strRv = g1SqLiteCore.g1SqLite.strSqMsg;
            }
            return strRv;
        }

        /// <summary>
        /// Returns the id of the newest matching row as text, "0" when no row matches, or an error
        /// string when that id is not an integer.
        /// </summary>
        public static string trLoginReadLastRowCount(string strSqCond)
        {
            string strRv = string.Empty;
            string strOrderCount = string.Empty;
            strRv = trSqEnvVerify("login");
            if (strRv.StartsWith("OK:"))
            {
                strRv = trLoginReadLastRow(strSqCond);
                if (dtLogin.Rows.Count > 0)
                {
                    strOrderCount = dtLogin.Rows[0]["id"].ToString();
                    // Only the part before a dash is used, e.g. "12-3" gives "12".
                    if (strOrderCount.Contains("-"))
                    {
                        strOrderCount = strOrderCount.Split('-')[0];
                    }
                    if (!int.TryParse(strOrderCount, out int intCt))
                    {
                        strOrderCount = "Error: Invalid OrderCount (" + strOrderCount + ") !";
                    }
                }
                else
                {
                    strOrderCount = "0";
                }
                // On success the id replaces the read status from trLoginReadLastRow.
                strRv = strOrderCount;
            }
            return strRv;
        }
        public static string trLoginRead()
        {
            string strRv = string.Empty;
            strRv = trLoginRead("");
            return strRv;
        }
        /// <summary>
        /// strSqCond is inserted into the SQL as written, so the caller must quote any values in
        /// it.
        /// </summary>
        public static string trLoginRead(string strSqCond)
        {
            string strRv = string.Empty;
            string strSql = string.Empty;
            strRv = trSqEnvVerify("login");
            if (strRv.StartsWith("OK:"))
            {
                dtLogin.Rows.Clear();
                strSql = "SELECT * FROM " + strSqTable;
                if (!string.IsNullOrEmpty(strSqCond))
                {
                    strSql += " WHERE " + strSqCond;
                }

                dtLogin = g1SqLiteCore.g1SqLite.trSqGetRowHash(sqDbh, strSql);
                strRv = g1SqLiteCore.g1SqLite.strSqMsg;
            }
            return strRv;
        }
        public static string trLoginRead(string strCol, string strValue)
        {
            // Builds a column='value' condition with quotes doubled, e.g. ("mId", "a'b") gives
            // mId='a''b'. A null value becomes ''.
            return trLoginRead(strCol + "='" + (strValue ?? string.Empty).Replace("'", "''") + "'");
        }

        /// <summary>
        /// Clears all stored login data: drops the table, deletes the secure-storage password and
        /// creates an empty table again. It returns only the create status.
        /// </summary>
        public static string trLoginDrop()
        {
            g1SqLiteCore.g1SqLite.trSqTableFunction(sqDbh, "drop", strSqTable);
            Xamarin.Essentials.SecureStorage.Remove("mPass");
            return trSqTableLoginCreate();
        }

        /// <summary>
        /// Replaces any stored login with a new one. drLoginItem must already exist from
        /// trLoginInit or trLoginItemNew.
        /// </summary>
        public static async Task<string> trLoginCtrl(string strMid, string strPass, string strMhid)
        {
            trLoginDrop();
            await Task.Delay(1000);
            drLoginItem["mId"] = strMid;
            // The password is kept in the phone's secure storage, not in the database file.
            drLoginItem["mPass"] = string.Empty;
            await Xamarin.Essentials.SecureStorage.SetAsync("mPass", strPass);
            drLoginItem["mhid"] = strMhid;
            // The insert runs trSqEnvVerify again, which finds the table that trLoginDrop just
            // recreated.
            return trLoginItemAdd();
        }

        /// <summary>
        /// Returns "Done:Valid login info!" only when exactly one row is read and the id, the
        /// password from secure storage and mhid are all non-empty. Otherwise it returns every
        /// error found, one per line.
        /// </summary>
        public static string trGetLoginInfo()
        {
            List<string> lstStatus = new List<string>();
            DataRow dr = null;
            try
            {
                // The status must start with "Done:", which is what a successful trSqGetRowHash
                // message is expected to carry.
                if (trLoginRead().StartsWith("Done:") && dtLogin.Rows.Count == 1)
                {
                    dr = dtLogin.Rows[0];
                    try
                    {
                        vellaNix.strMercId = dr["mId"].ToString();
                    }
                    catch (Exception)
                    {
                        lstStatus.Add("Error:Invalid mId!");
                    }
                    try
                    {
                        // Blocks on the asynchronous secure-storage read until it finishes.
                        vellaNix.strMercPass = Xamarin.Essentials.SecureStorage.GetAsync("mPass").Result;
                    }
                    catch (Exception)
                    {
                        lstStatus.Add("Error:Invalid mPass!");
                    }
                    try
                    {
                        vellaNix.strMercHid = dr["mhid"].ToString();
                    }
                    catch (Exception)
                    {
                        lstStatus.Add("Error:Invalid mhid!");
                    }
                    // These checks also catch values that were read without an exception but are
                    // empty. One field can therefore add two messages.
                    if (string.IsNullOrEmpty(vellaNix.strMercId))
                    {
                        lstStatus.Add("Error:Invalid mId!");
                    }
                    if (string.IsNullOrEmpty(vellaNix.strMercPass))
                    {
                        lstStatus.Add("Error:Invalid mPass!");
                    }
                    if (string.IsNullOrEmpty(vellaNix.strMercHid))
                    {
                        lstStatus.Add("Error:Invalid mhid!");
                    }
                }
                else
                {
                    lstStatus.Add("Error:Invalid login info!");
                }
            }
            catch (Exception ex)
            {
                lstStatus.Add("Error:" + ex.Message);
            }
            if (lstStatus.Count > 0)
            {
                return string.Join("\n", lstStatus.ToArray());
            }
            return "Done:Valid login info!";
        }
    }
}

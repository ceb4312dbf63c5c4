/*
 * Keeps one connection-type setting in a local SQLite file in the user's documents folder, in a
 * table named from a prefix plus a user name. trConnTypeInit must run first: it sets the file
 * path, table name and column list, lets trSqEnvVerify create the file and table when absent and
 * open the shared connection sqDbh, and builds the in-memory DataTable and a blank row. Reads and
 * inserts call trSqEnvVerify again before touching the table. They return strings that start with
 * "OK:" or "Error:", or the message the SQLite helper leaves in strSqMsg. Reads replace
 * dtConnType, and trGetConnTypeInfo copies the stored type into g1AppCore.strNetworkConnType.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace obleRex
{
    class g1ConnType
    {
        // data connection type information for mivanor, local and server db 

        public static string strSqFile { get; set; }
        /// <summary>
        /// Base name of the database file; trConnTypeInit appends ".db" and puts it under the
        /// documents folder.
        /// </summary>
        static string strSqName = "conntype";
        /// <summary>
        /// Scratch list reused by trSqTableConnTypeCreate, which clears it first; the locals named
        /// lst in other methods hide it.
        /// </summary>
        static List<string> lst { get; set; } = new List<string>();
        static List<string> lstErr { get; set; } = new List<string>();
        public static List<string> lstLog { get; set; } = new List<string>();
        /// <summary>
        /// Table name and column list stay null until trConnTypeInit sets them, so every table
        /// method depends on init having run.
        /// </summary>
        static string strSqTable { get; set; }
        static string strSqTableCol { get; set; }
        public static string strSqTableUserName = "user";
        public static string strG1ServerId = "server";
        /// <summary>
        /// Joined with strSqTableUserName in init, giving "conntype_user" for the default user
        /// name.
        /// </summary>
        static string strSqTablePrefix = "conntype_";
        /// <summary>
        /// Replaced wholesale by each read; it only has the strSqTableCol columns after
        /// trConnTypeItemNew rebuilds it.
        /// </summary>
        public static DataTable dtConnType { get; set; }
        /// <summary>
        /// Detached row that holds the values for the next insert; it is never added to dtConnType.
        /// </summary>
        public static DataRow drConnTypeItem { get; set; }
        /// <summary>
        /// Closed and reopened on every trSqEnvVerify call, so it always points at the current
        /// strSqFile.
        /// </summary>
        public static SqliteConnection sqDbh { get; set; }

        public static string trConnTypeInit()
        {
            // With the default name this yields "<Documents>/conntype.db".
            strSqFile = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/" + strSqName + ".db";

            strSqTable = strSqTablePrefix + g1ConnType.strSqTableUserName;

            // The first entry must be id, because table creation and insert both drop the first
            // column and value.
            strSqTableCol = "id,connType";

            string strChk = g1ConnType.trSqEnvVerify("conntype");

            if (strChk.StartsWith("Error:"))
            {
                return strChk;
            }
            else
            {
                // Reached only on success, so after an error dtConnType and drConnTypeItem are not
                // built and later reads that use dtConnType.Rows need a successful init.
                g1ConnType.trConnTypeItemNew();
            }
            // On success the caller receives three lines: the verify status, the file path and the
            // table name.
            List<string> lst = new List<string> { strChk, g1ConnType.strSqFile, g1ConnType.strSqTable };

            return String.Join("\n", lst.ToArray());
        }

        // sqlite db table operation
        public static string trSqEnvVerify(string strOpt)
        {
            // verify the environment is valid for transaction data saving
            if (strOpt != "conntype")
            {
                return "Error: Invalid table name for data table creation!";
            }

            string strFile = g1ConnType.strSqFile;
            string strTable = g1ConnType.strSqTable;
            string strReturn;

            if (!File.Exists(strFile))
            {
                try
                {
                    strReturn = g1SqLiteCore.g1SqLite.trSqDbCreate(strFile);

                    if (strReturn.StartsWith("Error:"))
                    {
                        return strReturn;
                    }

                    // Existence is checked again after creation, because a failed create is
                    // reported either by an "Error:" string or by the file still being absent.
                    if (!File.Exists(strFile))
                    {
                        return "Error: File DB " + strOpt + " not found!";
                    }
                }
                catch (Exception e)
                {
                    return "Error: " + e.ToString();
                }
            }

            // The old handle is released before the new one is opened, so repeated calls do not
            // leave earlier connections open.
            g1SqLiteCore.g1SqLite.trSqDbDisconnect(g1ConnType.sqDbh);
            g1ConnType.sqDbh = g1SqLiteCore.g1SqLite.trSqDbConnect(strFile);

            // The check result is read by prefix: "Error" fails, "Found" means the table exists,
            // and anything else (such as "Not Found", which does not start with "Found") leads to
            // creation.
            strReturn = g1SqLiteCore.g1SqLite.trSqTableFunction(g1ConnType.sqDbh, "check", strTable);
            g1Util.trDebug("tableFunc: " + strReturn);

            if (strReturn.StartsWith("Error"))
            {
                g1SqLiteCore.g1SqLite.trSqDbDisconnect(g1ConnType.sqDbh);
                return strReturn;
            }
            else if (strReturn.StartsWith("Found"))
            {
                return "OK: User " + strOpt + " table found!";
            }
            else
            {
                // After creating the table the check is run again, so success is reported only
                // when the table can actually be seen.
                strReturn = trSqTableConnTypeCreate();

                if (strReturn.StartsWith("Error:"))
                {
                    g1SqLiteCore.g1SqLite.trSqDbDisconnect(g1ConnType.sqDbh);
                    return strReturn;
                }
                else
                {
                    strReturn = g1SqLiteCore.g1SqLite.trSqTableFunction(g1ConnType.sqDbh, "check", strTable);

                    if (strReturn.StartsWith("Error:"))
                    {
                        g1SqLiteCore.g1SqLite.trSqDbDisconnect(g1ConnType.sqDbh);
                        return strReturn;
                    }
                    else if (strReturn.Contains("Not Found"))
                    {
                        g1SqLiteCore.g1SqLite.trSqDbDisconnect(g1ConnType.sqDbh);
                        return "Error: Failed to create " + strOpt + " table!";
                    }
                    else
                    {
                        // On the OK paths sqDbh stays open for the caller's query; every error
                        // path closes it first.
                        return "OK: New " + strOpt + " table created!";
                    }
                }
            }
        }

        static string trSqTableConnTypeCreate()
        {
            lst.Clear();

            string strSqCol;

            // Each column becomes "[name] TEXT NULL"; with "id,connType" the list is "[id] TEXT
            // NULL","[connType] TEXT NULL".
            foreach (var item in strSqTableCol.Split(','))
            {
                string strCol = "[" + item + "] TEXT NULL";
                lst.Add(strCol);
            }

            // Dropping the first entry leaves "[connType] TEXT NULL", since id is declared
            // separately as the autoincrement key.
            lst.RemoveAt(0);  // id exclude below as compulsory

            strSqCol = string.Join(",", lst.ToArray());

            // must ensure id as init table ( PRIMARY KEY AUTOINCREMENT NOT NULL) 
            string strSql = "CREATE TABLE [" + strSqTable + "] ([id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, " + strSqCol + ")";
            g1Util.trDebug(strSql);

            SqliteCommand sqFn = new SqliteCommand(strSql, sqDbh);

            // A negative result is reported as failure; an exception from ExecuteNonQuery is not
            // caught here and reaches the caller.
            int intChk = sqFn.ExecuteNonQuery();
            sqFn.Dispose();

            g1Util.trDebug(intChk, true);

            if (intChk < 0)
            {
                return "Error: Fail to create table.";
            }

            return "OK";
        }

        /// <summary>
        /// Builds a fresh table with one string column per entry in strSqTableCol, which discards
        /// any rows read earlier.
        /// </summary>
        static void trConnTypeDtRebuild()
        {
            dtConnType = new DataTable();
            foreach (var item in strSqTableCol.Split(','))
            {
                dtConnType.Columns.Add(item, typeof(string));
            }
        }

        /// <summary>
        /// Call this before setting values for an insert; each call replaces the row, so earlier
        /// values are lost.
        /// </summary>
        public static void trConnTypeItemNew()
        {
            trConnTypeDtRebuild();
            g1ConnType.drConnTypeItem = g1ConnType.dtConnType.NewRow();
        }

        public static string trConnTypeItemAdd()
        {
            return trConnTypeItemAddDb();
        }

        static string trConnTypeItemAddDb()
        {
            string strValue;
            List<string> lst;
            string strChk;
            string strValues;

            strValue = string.Empty;

            string strRefCol;
            strRefCol = string.Empty;
            strValues = string.Empty;
            lst = new List<string>();

            // trim prefix "id," from "id,connType"
            strRefCol = strSqTableCol.Substring(3, strSqTableCol.Length - 3);

            foreach (var item in drConnTypeItem.ItemArray)
            {
                strValue = item.ToString();
                // Each value is quoted with embedded single quotes doubled, so O'Neil becomes
                // 'O''Neil'; an unset field gives ''.
                lst.Add("'" + strValue.Replace("'", "''") + "'");
            }

            // The id value is dropped so SQLite assigns the autoincrement id.
            lst.RemoveAt(0);
            strValues = String.Join(",", lst.ToArray());

            strChk = trSqEnvVerify("conntype");

            if (strChk.StartsWith("OK:"))
            {
                // The returned status is the helper's strSqMsg, which overwrites the insert call's
                // own return value.
                strChk = g1SqLiteCore.g1SqLite.trSqInsertIntoTable(g1ConnType.sqDbh, g1ConnType.strSqTable, strRefCol, strValues);
                strChk = g1SqLiteCore.g1SqLite.strSqMsg;
            }

            return strChk;
        }

        /// <summary>
        /// strSqCond is inserted as raw SQL after WHERE; an empty or null condition selects the
        /// newest row of the whole table.
        /// </summary>
        public static string trConnTypeReadLastRow(string strSqCond)
        {
            string strChk;
            string strSql;

            strChk = string.Empty;
            strSql = string.Empty;

            strChk = trSqEnvVerify("conntype");

            if (strChk.StartsWith("OK:"))
            {
                dtConnType.Rows.Clear();

                if (string.IsNullOrEmpty(strSqCond))
                {
                    // Descending id with LIMIT 1 picks the row inserted last.
                    strSql = "SELECT * FROM " + strSqTable + " ORDER BY id DESC LIMIT 1";
                }
                else
                {
                    strSql = "SELECT * FROM " + strSqTable + " WHERE " + strSqCond + " ORDER BY id DESC LIMIT 1";
                }

                g1ConnType.dtConnType = g1SqLiteCore.g1SqLite.trSqGetRowHash(sqDbh, strSql);

                strChk = g1SqLiteCore.g1SqLite.strSqMsg;
            }

            return strChk;
        }

        /// <summary>
        /// Returns the id of the newest matching row as text, "0" when no row matches, or an error
        /// string. An id such as "12-3" is cut to "12" before it is checked as an integer.
        /// </summary>
        public static string trConnTypeReadLastRowCount(string strSqCond)
        {
            string strChk;
            string strCount;
            int intNum;

            strChk = string.Empty;
            strCount = string.Empty;

            strChk = trSqEnvVerify("conntype");

            if (strChk.StartsWith("OK:"))
            {
                // This runs trSqEnvVerify a second time inside the read, so the connection is
                // reopened again.
                strChk = trConnTypeReadLastRow(strSqCond);

                if (dtConnType.Rows.Count > 0)
                {
                    strCount = dtConnType.Rows[0]["id"].ToString();
                    if (strCount.Contains("-"))
                    {
                        strCount = strCount.Split('-')[0];
                    }

                    if (!int.TryParse(strCount, out intNum))
                    {
                        strCount = "Error: Invalid OrderCount (" + strCount + ") !";
                    }
                }
                else
                {
                    strCount = "0"; // no any record
                }
            }
            else
            {
                strCount = strChk;
            }

            return strCount;
        }

        public static string trConnTypeRead()
        {
            // An empty condition reads every row.
            return trConnTypeRead("");
        }

        public static string trConnTypeRead(string strSqCond)
        {
            string strChk;
            string strSql;

            strChk = string.Empty;
            strSql = string.Empty;

            strChk = trSqEnvVerify("conntype");

            if (strChk.StartsWith("OK:"))
            {
                dtConnType.Rows.Clear();

                strSql = "SELECT * FROM " + strSqTable;

                if (!string.IsNullOrEmpty(strSqCond))
                {
                    strSql += " WHERE " + strSqCond;
                }

                dtConnType = g1SqLiteCore.g1SqLite.trSqGetRowHash(sqDbh, strSql);

                strChk = g1SqLiteCore.g1SqLite.strSqMsg;
            }

            return strChk;
        }

        public static string trConnTypeRead(string strCol, string strValue)
        {
            // Builds a quoted equality condition, e.g. ("connType","wifi") gives connType='wifi';
            // a null value becomes ''. The column name is used unquoted.
            return trConnTypeRead(strCol + "=" + "'" + (strValue ?? string.Empty).Replace("'", "''") + "'");
        }

        /// <summary>
        /// Drops and recreates the table, leaving it empty; the drop result is ignored and sqDbh
        /// must already be open.
        /// </summary>
        public static string trConnTypeDrop()
        {
            g1SqLiteCore.g1SqLite.trSqTableFunction(sqDbh, "drop", strSqTable);

            return trSqTableConnTypeCreate();
        }

        /// <summary>
        /// Replaces the stored setting: the table is emptied, the method waits one second, sets the
        /// row field and inserts, so the table then holds one row.
        /// </summary>
        public static async Task<String> trConnTypeCtrl(string strConnType)
        {

            trConnTypeDrop();
            await Task.Delay(1000);

            // DataTable column lookup ignores case when only one column matches, so "conntype"
            // resolves to the connType column.
            g1ConnType.drConnTypeItem["conntype"] = strConnType;

            return g1ConnType.trConnTypeItemAdd();

        }

        /// <summary>
        /// Succeeds only when the read status starts with "Done:" and exactly one row exists; the
        /// local lstErr and drConnTypeItem hide the static fields of the same names.
        /// </summary>
        public static string trGetConnTypeInfo()
        {
            List<string> lstErr = new List<string>();
            DataRow drConnTypeItem = null;

            if (trConnTypeRead().StartsWith("Done:") && dtConnType.Rows.Count == 1)
            {
                drConnTypeItem = g1ConnType.dtConnType.Rows[0];
                try
                {
                    g1AppCore.strNetworkConnType = drConnTypeItem["conntype"].ToString();
                }
                catch (Exception)
                {
                    // A column lookup failure on the row is turned into an error line instead of
                    // an exception.
                    lstErr.Add("Error:Invalid Connection Type!");
                }
            }
            else
            {
                lstErr.Add("Error:Invalid conntype info!");
            }

            if (lstErr.Count > 0)
            {
                // Error lines are joined with newlines; on success the fixed "Done:" message is
                // returned.
                return String.Join("\n", lstErr.ToArray());
            }

            return "Done:Valid conntype info!";
        }
    }
}

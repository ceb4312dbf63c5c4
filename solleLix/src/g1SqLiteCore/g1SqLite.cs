/*
 * Wraps Mono.Data.Sqlite to create and delete SQLite database files, open connections, run
 * statements and queries, and list, check or drop tables, reporting each outcome as a status
 * string that mostly begins with "Done" or "Error". Methods that take a connection work on one the
 * caller opened with trSqDbConnect or trSqDbConnectWithPassword and leave it open. The trNSq
 * methods take a file path instead: they open their own connection into the shared static sqDbh,
 * run the same logic (inline or by calling the connection-based methods) and disconnect before
 * returning. Every method except trSqDbCreate and trSqDbDrop clears strSqMsg and strSqErr on entry
 * and writes its final status into strSqMsg, so nested calls overwrite those fields and a caller
 * must read them straight after the call it cares about. Insert, update and delete follow the
 * write with a read-back query that confirms the change, and strSqDbPassEn with strSqDbPass must
 * be set before any trNSq call that needs a password.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace g1SqLiteCore
{
    /// <summary>
    /// All members are static, so one pair of status fields, one password setting and one wrapper
    /// connection serve every caller in the process.
    /// </summary>
    class g1SqLite
    {
        #region "Variable"
        /// <summary>
        /// Connection used only by the trNSq wrapper methods. Each wrapper assigns a fresh
        /// connection here, works through it and disconnects it before returning, so its value
        /// matters only during one wrapper call. A nested wrapper call, as in the "drop2" option,
        /// replaces it.
        /// </summary>
        private static Mono.Data.Sqlite.SqliteConnection sqDbh;
        /// <summary>
        /// Status of the most recent call. Almost every method clears it on entry and stores its
        /// final result here. This is the only outcome report for methods that return a connection
        /// or a DataTable.
        /// </summary>
        public static string strSqMsg { get; set; }
        /// <summary>
        /// Cleared on entry like strSqMsg, but set only on some failure paths of insert, update and
        /// delete. An empty value therefore does not prove that the last call succeeded.
        /// </summary>
        public static string strSqErr { get; set; }
        /// <summary>
        /// Password placed into the connection string by the wrappers, but only when strSqDbPassEn
        /// enables it.
        /// </summary>
        public static string strSqDbPass { get; set; }
        /// <summary>
        /// The wrappers compare this with the exact, case-sensitive text "yes". Any other value,
        /// including null or "Yes", makes them connect without a password.
        /// </summary>
        public static string strSqDbPassEn { get; set; }
        #endregion

        #region "Inner Func"
        /// <summary>
        /// Opens the given SQLite file as version 3 and returns the connection whether or not it
        /// opened, so the caller must test strSqMsg for a "Done" prefix before using it. If the
        /// constructor throws, the returned value is null. If only Open throws, an unopened
        /// connection object is returned.
        /// </summary>
        public static Mono.Data.Sqlite.SqliteConnection trSqDbConnect(string strSqFile)
        {
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            Mono.Data.Sqlite.SqliteConnection sqliteDbh = default;

            try
            {
                sqliteDbh = new Mono.Data.Sqlite.SqliteConnection($"Data Source={strSqFile};Version=3");
                sqliteDbh.Open();

                // Compares the State enum by its name, so any state other than Open counts as a
                // failure even though no exception was raised.
                if (sqliteDbh.State.ToString() == "Open")
                {
                    strResult = "Done: Database connected!";
                }
                else
                {
                    strResult = "Error: Failed to open database!";
                }
            }
            catch
            {
                // Any exception from building or opening the connection lands here, and its
                // details are not kept; only the fixed message reaches strSqMsg.
                strResult = "Error: Failed to connect to database!";
            }

            strSqMsg = strResult;
            return sqliteDbh;
        }

        /// <summary>
        /// Follows the same flow and result rules as trSqDbConnect. The only difference is the
        /// Password entry, which is appended to the connection string exactly as passed.
        /// </summary>
        public static Mono.Data.Sqlite.SqliteConnection
            trSqDbConnectWithPassword(string strSqFile, string strSqPass)
        {
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            Mono.Data.Sqlite.SqliteConnection sqliteDbh = default;

            try
            {
                sqliteDbh = new Mono.Data.Sqlite.SqliteConnection( 
                    "Data Source=" + strSqFile + ";Version=3;Password=" + strSqPass);
                sqliteDbh.Open();
                
                if (sqliteDbh.State.ToString() == "Open")
                {
                    strResult = "Done: Database connected!";
                }
                else
                {
                    strResult = "Error: Failed to open database!";
                }
            }
            catch
            {
                strResult = "Error: Failed to connect to database!";
            }

            strSqMsg = strResult;
            return sqliteDbh;
        }

        /// <summary>
        /// Closes the connection only when it is open; for any other state strSqMsg ends up empty.
        /// The outer empty catch absorbs the exception that reading State on a null connection
        /// raises, so wrappers can call this on every path, even after a failed connect.
        /// </summary>
        public static void trSqDbDisconnect(Mono.Data.Sqlite.SqliteConnection sqCon)
        {
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;

            try
            {
                if (sqCon.State.ToString() == "Open")
                {
                    try
                    {
                        sqCon.Close();
                        strResult = "Done: Database closed!";
                    }
                    catch
                    {
                        strResult = "Error: Failed to closed database!";
                    }
                }
            }
            catch
            {
            }

            strSqMsg = strResult;
        }

        /// <summary>
        /// Dispatches on strSqOpt, which must be exactly "list", "check" or "drop". The list and
        /// check results ("a:b", "Found x", "Not Found x") begin with neither "Done" nor "Error",
        /// so callers must compare them by their own text.
        /// </summary>
        public static string trSqTableFunction(Mono.Data.Sqlite.SqliteConnection sqCon, string strSqOpt,
            string strSqTable)
        {
            #region " Table functions"
            // "Can list, check, and drop table"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;
            string strResult = string.Empty;
            string strGet = string.Empty;

            if (sqCon != null)
            {
                if (sqCon.State.ToString() == "Open")
                {
                    if (strSqOpt == "list")
                    {
                        // GetSchema("Tables") yields one row per table, and Select() with no
                        // filter returns all of them as an array.
                        DataRow[] dataRow = sqCon.GetSchema("Tables").Select();
                        if (dataRow.Length > 0)
                        {
                            strResult = string.Empty;
                            foreach (DataRow dr in dataRow)
                            {
                                strGet = dr["Table_Name"].ToString();
                                // Uses a substring test, so any table whose name merely contains
                                // "sqlite_sequence" is left out as well. Example: tables users,
                                // sqlite_sequence and logs build ":users:logs", which the trim
                                // turns into "users:logs". If sqlite_sequence is the only table,
                                // the result is an empty string rather than the "no table"
                                // message.
                                if (!strGet.Contains("sqlite_sequence"))
                                {
                                    strResult = strResult + ":" + strGet;
                                }
                            }

                            strResult = strResult.TrimStart(':');
                        }
                        else
                        {
                            strResult = "Database does not have any table!";
                        }
                    }
                    else if (strSqOpt == "check")
                    {
                        // The filter is a DataTable expression that compares the Table_Name column
                        // with the name wrapped in single quotes; the number of matching rows
                        // decides the answer.
                        DataRow[] dataRow = sqCon.GetSchema("Tables")
                            .Select(string.Format("Table_Name = '{0}'", strSqTable));
                        if (dataRow.Length > 0)
                        {
                            strResult = "Found " + strSqTable;
                        }
                        else
                        {
                            strResult = "Not Found " + strSqTable;
                        }
                    }
                    else if (strSqOpt == "drop")
                    {
                        // strResult briefly holds the SQL text before the executor replaces it
                        // with a status.
                        strResult = "DROP TABLE IF EXISTS " + strSqTable;
                        // Any executor result other than "not affected", such as "Done: Query
                        // executed!" or an error message, is returned unchanged.
                        strResult = trSqQueryExecution(sqCon, strResult);
                        // A drop changes no rows, so "not affected" is its success.
                        if (strResult == "Error: Database not affected by query!")
                        {
                            strResult = "Done: " + strSqTable + " has been removed!";
                        }
                    }
                    else
                    {
                        strResult = "Error: Invalid option defined!";
                    }
                }
                else
                {
                    strResult = "Error: Database connection lost!";
                }
            }
            else
            {
                strResult = "Error: Please connect to database!";
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Always returns a DataTable: it stays empty when validation fails or the query throws, so
        /// the outcome must be read from strSqMsg, for example "Done: 3 items fetched !". An open
        /// connection and a non-empty query are the only preconditions checked.
        /// </summary>
        public static DataTable trSqGetRowHash(Mono.Data.Sqlite.SqliteConnection sqCon, string strQuery)
        {
            #region "Query DataTable"
            
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            DataTable dt = new DataTable();

            if (string.IsNullOrEmpty(strQuery))
            {
                strResult = "Error: Query statement is empty!";
            }
            else
            {
                // Adds a semicolon only when the text does not already end with one. Example:
                // "SELECT * FROM t" becomes "SELECT * FROM t;", while "SELECT 1; " with a trailing
                // space also gets a second one.
                if (!strQuery.EndsWith(";"))
                {
                    strQuery = strQuery + ";";
                }

                if (sqCon != null)
                {
                    if (sqCon.State.ToString() == "Open")
                    {
                        try
                        {
                            // The using blocks dispose the reader and then the command even when
                            // Load throws. Every exception, not only syntax errors, maps to the
                            // same message below.
                            using (Mono.Data.Sqlite.SqliteCommand sqCmd = new Mono.Data.Sqlite.SqliteCommand(strQuery, sqCon))
                            using (Mono.Data.Sqlite.SqliteDataReader mdr = sqCmd.ExecuteReader())
                            {
                                dt.Clear();
                                // DataTable.Load builds the columns from the reader's schema and
                                // reads all remaining rows into the table.
                                dt.Load(mdr);
                            }

                            strResult = "Done: " + dt.Rows.Count.ToString() + " items fetched !";
                        }
                        catch
                        {
                            strResult = "Error: Found syntax error!";
                        }
                    }
                    else
                    {
                        strResult = "Error: Database connection lost!";
                    }
                }
                else
                {
                    strResult = "Error: Please connect to database!";
                }
            }

            strSqMsg = strResult;
            return dt;
            
            #endregion
        }

        /// <summary>
        /// Returns the first column of the first row as text through ExecuteScalar. A statement
        /// that yields no row gives null, and a NULL value gives DBNull, whose ToString is "", so
        /// both come back as an empty string. Errors are returned in the same string, so callers
        /// test for the "Error" prefix.
        /// </summary>
        public static string trSqGetQueryResult(Mono.Data.Sqlite.SqliteConnection sqCon, string strQuery)
        {
            #region " Query function"
            
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;

            if (string.IsNullOrEmpty(strQuery))
            {
                strResult = "Error: Query statement is empty!";
            }
            else
            {
                if (!strQuery.EndsWith(";"))
                {
                    strQuery = strQuery + ";";
                }

                if (sqCon != null)
                {
                    if (sqCon.State.ToString() == "Open")
                    {
                        try
                        {
                            Mono.Data.Sqlite.SqliteCommand sqCmd = new Mono.Data.Sqlite.SqliteCommand(strQuery, sqCon);
                            // ExecuteScalar runs the whole statement but reads only one value, so
                            // extra columns and rows are ignored.
                            object sqFind = sqCmd.ExecuteScalar();
                            sqCmd.Dispose();

                            if (sqFind != null)
                            {
                                strResult = sqFind.ToString();
                            }
                            else
                            {
                                strResult = "";
                            }
                        }
                        catch
                        {
                            strResult = "Error: Found syntax error!";
                        }
                    }
                    else
                    {
                        strResult = "Error: Database connection lost !";
                    }
                }
                else
                {
                    strResult = "Error: Please connect to database!";
                }
            }

            strSqMsg = strResult;
            return strResult;
            
            #endregion
        }

        /// <summary>
        /// Maps the row count from ExecuteNonQuery: above zero is success, zero is "not affected"
        /// and a negative count is an error. Example: an UPDATE matching two rows returns 2 and
        /// reports "Done: Query executed!", while one matching none returns 0. Because of this, the
        /// update and delete helpers stop before their checks when no row matched.
        /// </summary>
        public static string trSqQueryExecution(Mono.Data.Sqlite.SqliteConnection sqCon, string strQuery)
        {
            #region "Query execution"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            int intResult = 0;
            string strResult = string.Empty;

            if (string.IsNullOrEmpty(strQuery))
            {
                strResult = "Error: Query statement is empty!";
            }
            else
            {
                if (!strQuery.EndsWith(";"))
                {
                    strQuery = strQuery + ";";
                }

                if (sqCon != null)
                {
                    if (sqCon.State.ToString() == "Open")
                    {
                        try
                        {
                            Mono.Data.Sqlite.SqliteCommand sqCmd = new Mono.Data.Sqlite.SqliteCommand(strQuery, sqCon);
                            // The returned count is the number of rows changed by INSERT, UPDATE
                            // or DELETE.
                            intResult = sqCmd.ExecuteNonQuery();
                            sqCmd.Dispose();

                            if (intResult > 0)
                            {
                                strResult = "Done: Query executed!";
                            }
                            else if (intResult == 0)
                            {
                                strResult = "Error: Database not affected by query!";
                            }
                            else
                            {
                                strResult = "Error: Found error during query execution!";
                            }
                        }
                        catch
                        {
                            strResult = "Error: Found syntax error!";
                        }
                    }
                    else
                    {
                        strResult = "Error: Database connection lost!";
                    }
                }
                else
                {
                    strResult = "Error: Please connect to database!";
                }
            }

            strSqMsg = strResult;
            return strResult;
            
            #endregion
        }

        /// <summary>
        /// Column and value lists are comma-separated SQL fragments placed into the statement as
        /// written, so text values must already carry their quotes. After a successful insert it
        /// confirms the row by counting rows that equal the inserted values.
        /// </summary>
        public static string trSqInsertIntoTable(Mono.Data.Sqlite.SqliteConnection sqCon,
            string strSqTable, string strSqColumn, string strSqValue)
        {
            #region " Insert row to table"
            
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            string strQuery = string.Empty;
            string[] getItem;
            string[] getValue;

            // Only null is rejected; an empty string passes on to the SQL. The null prints as
            // nothing, so the message reads "Error: Unspecified sqlTable ()!".
            if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqColumn == null)
            {
                strResult = "Error: Unspecified update item (" + strSqColumn + ")!";
            }
            else if (strSqValue == null)
            {
                strResult = "Error: Unspecified condition item (" + strSqValue + ")!";
            }
            else
            {
                // Example: table users, columns "name,age" and values "'bob',30" produce "INSERT
                // INTO users ( name,age ) VALUES ( 'bob',30 );".
                strQuery = "INSERT INTO " + strSqTable + " ( " + strSqColumn + " ) VALUES ( " + strSqValue + " );";

                strResult = trSqQueryExecution(sqCon, strQuery);
                if (strResult.StartsWith("Done:"))
                {
                    strQuery = string.Empty;

                    // split the values
                    getItem = strSqColumn.Split(',');
                    // Both lists are split on every comma, so a quoted value that contains a comma
                    // gives more parts than columns. The lengths then differ, the check is skipped
                    // and the result stays "Done: Query executed!".
                    getValue = strSqValue.Split(',');

                    if (getItem.Length == getValue.Length)
                    {
                        for (int i = 0; i < getItem.Length; i++)
                        {
                            // NULL values use IS because "= NULL" is never true in SQL. Example:
                            // name with 'bob' and age with NULL give "name='bob' AND age IS NULL".
                            // Column parts are not trimmed, so "name, age" keeps its leading
                            // space.
                            strResult = getItem[i] + (getValue[i].Trim().ToUpper() == "NULL" ? " IS " : "=") + getValue[i];
                            if (i == 0)
                            {
                                strQuery = strResult;
                            }
                            else
                            {
                                strQuery = strQuery + " AND " + strResult;
                            }
                        }

                        // Returns the number of matching rows as text. Any count above zero
                        // reports success, which includes identical rows that existed before this
                        // insert.
                        strResult = trSqGetRowCount(sqCon, strSqTable, strQuery);
                        // An error string from the count passes through unchanged as the method's
                        // result.
                        if (!strResult.StartsWith("Error"))
                        {
                            if (strResult == null)
                            {
                                strResult = "Erorr: Failed to insert into database!";
                            }
                            else if (Convert.ToInt16(strResult) > 0)
                            {
                                strResult = "Done: Data inserted into database!";
                            }
                            else
                            {
                                strResult = "Error: Unknown error occur during insert!";
                            }
                        }
                    }
                }
                else
                {
                    // strSqErr is set here only when the INSERT itself failed.
                    strSqErr = strResult;
                }
            }

            strSqMsg = strResult;
            return strResult;
            
            #endregion
        }

        /// <summary>
        /// Builds "SELECT COUNT(*), * FROM table [WHERE condition];" and returns the first column,
        /// the count, as text. COUNT(*) is an aggregate, so SQLite returns one row even when
        /// nothing matches, giving "0" rather than "". Example: users with "age&gt;20" runs "SELECT
        /// COUNT(*), * FROM users WHERE age&gt;20;". A null or empty condition counts the whole
        /// table, and the table name is not validated.
        /// </summary>
        public static string trSqGetRowCount(Mono.Data.Sqlite.SqliteConnection sqCon,
            string strSqTable, string strSqOpt)
        {
            #region " Get row count "
            
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strQuery = string.Empty;
            string strResult = string.Empty;
            
            strQuery = "SELECT COUNT(*), * FROM " + strSqTable;
            if (!string.IsNullOrEmpty(strSqOpt))
            {
                strQuery = strQuery + " WHERE " + strSqOpt;
            }

            if (!strQuery.EndsWith(";"))
            {
                strQuery = strQuery + ";";
            }

            strResult = trSqGetQueryResult(sqCon, strQuery);
            strSqMsg = strResult;
            
            return strResult;
            
            #endregion
        }

        /// <summary>
        /// Handles exactly one "column=value" assignment. After the UPDATE succeeds, it reads that
        /// column back with the same condition and compares the text with the assigned value.
        /// </summary>
        public static string trSqUpdateRowItem(Mono.Data.Sqlite.SqliteConnection sqCon,
            string strSqTable, string strSqItem, string strSqOpt)
        {
            #region " Update Item with condition."
            // "Condition Statement (strSqOpt) just like 'ID=1'"
            
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            string strQuery = string.Empty;
            string[] sLoop = new string[0];

            if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqItem == null)
            {
                strResult = "Error: Unspecified update item (" + strSqItem + ")!";
            }
            else if (strSqOpt == null)
            {
                strResult = "Error: Unspecified condition item (" + strSqOpt + ")!";
            }
            else
            {
                strQuery = "UPDATE " + strSqTable + " SET " + strSqItem + " WHERE " + strSqOpt + ";";

                strResult = trSqQueryExecution(sqCon, strQuery);
                if (strResult.StartsWith("Done:"))
                {
                    // Example: "name = 'bob'" splits into "name" and "bob" once the spaces and
                    // outer quotes are trimmed, and "age=30" gives "age" and "30". Only the first
                    // two parts of the split are used.
                    sLoop = strSqItem.Split('=');
                    sLoop[0] = sLoop[0].Trim();
                    sLoop[1] = sLoop[1].Trim().TrimStart('\'');
                    sLoop[1] = sLoop[1].TrimEnd('\'');

                    strQuery = "SELECT " + sLoop[0] + " FROM " + strSqTable + " WHERE " + strSqOpt + ";";
                    // ExecuteScalar returns the value from the first matching row only, so a
                    // condition that matches several rows is confirmed by that row alone. The
                    // comparison is textual: a stored 30 reads back as "30" and equals "30".
                    strResult = trSqGetQueryResult(sqCon, strQuery);

                    if (strResult == sLoop[1])
                    {
                        strResult = "Done: Item [" + sLoop[0] + "] updated to [" + sLoop[1] + "] !";
                    }
                    else
                    {
                        strResult = "Error: Failed to update Item [" + sLoop[0] + "] to [" + sLoop[1] + "] from ["
                                    + strResult + "] !";
                        // strSqErr receives the mismatch message, which includes the value
                        // actually read back.
                        strSqErr = strResult;
                    }
                }
                else
                {
                    strSqErr = strResult;
                }
            }

            strSqMsg = strResult;
            return strResult;
            
            #endregion
        }

        /// <summary>
        /// Deletes the rows that match the condition, then counts the rows that still match it; the
        /// count must be exactly "0" for success. If no row matched in the first place, the
        /// executor's "not affected" error is returned and copied into strSqErr.
        /// </summary>
        public static string trSqDeleteFromTable(Mono.Data.Sqlite.SqliteConnection sqCon,
            string strSqTable, string strSqOpt)
        {
            #region "Delete from table with condition."
            // "Condition Statement (strSqOpt) just like 'ID=1'"
            
            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            string strQuery = string.Empty;

            if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqOpt == null)
            {
                strResult = "Error: Unspecified condition item (" + strSqOpt + ")!";
            }
            else
            {
                strQuery = "DELETE FROM " + strSqTable + " WHERE " + strSqOpt + ";";
                strResult = trSqQueryExecution(sqCon, strQuery);

                if (strResult.StartsWith("Done:"))
                {
                    strResult = trSqGetRowCount(sqCon, strSqTable, strSqOpt);
                    // The count is compared as text, so an error string from the count query also
                    // lands in the failure branch.
                    if (strResult == "0")
                    {
                        strResult = "Done: Data deletion completed!";
                    }
                    else
                    {
                        strResult = "Error: Failed to delete data from database!";
                        strSqErr = strResult;
                    }
                }
                else
                {
                    strSqErr = strResult;
                }
            }

            strSqMsg = strResult;
            return strResult;
            
            #endregion
        }

        #endregion

        #region "Wrapper"
        /// <summary>
        /// Self-contained version of trSqTableFunction that opens and closes its own connection.
        /// All three arguments must be non-null even for "list", where the table name is unused, so
        /// callers pass "" there. It adds a "drop2" option that confirms the drop on a fresh
        /// connection.
        /// </summary>
        public static string
            trNSqTableFunction(string strSqFile, string strSqOpt, string strSqTable)
        {
            #region " Table functions"
            // "Can list, check, and drop table"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;
            string strResult = string.Empty;
            string strGet = string.Empty;

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqOpt == null)
            {
                strResult = "Error: Unspecified  option (" + strSqOpt + ")!";
            }
            else
            {
                // The password switch is read on each call, so changing strSqDbPassEn between
                // calls takes effect at once.
                if (strSqDbPassEn == "yes")
                {
                    
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }
                // A failed connect replaces the specific connect message with a generic one; the
                // disconnect below still runs.
                if (strResult.StartsWith("Done"))
                {

                    if (strSqOpt == "list")
                    {
                        DataRow[] dataRow = sqDbh.GetSchema("Tables").Select();
                        if (dataRow.Length > 0)
                        {
                            strResult = string.Empty;
                            foreach (DataRow dr in dataRow)
                            {
                                strGet = dr["Table_Name"].ToString();
                                if (!strGet.Contains("sqlite_sequence"))
                                {
                                    strResult = strResult + ":" + strGet;
                                }
                            }
                            strResult = strResult.TrimStart(':');
                        }
                        else
                        {
                            strResult = "Database does not have any table!";
                        }

                    }
                    else if (strSqOpt == "check")
                    {
                        DataRow[] dataRow = sqDbh.GetSchema("Tables")
                            .Select(string.Format("Table_Name = '{0}'", strSqTable));
                        if (dataRow.Length > 0)
                        {
                            strResult = "Found " + strSqTable;
                        }
                        else
                        {
                            strResult = "Not Found " + strSqTable;
                        }
                    }
                    else if (strSqOpt == "drop")
                    {
                        strResult = "DROP TABLE IF EXISTS " + strSqTable;
                        strResult = trSqQueryExecution(sqDbh, strResult);
                        if (strResult == "Error: Database not affected by query!")
                        {
                            strResult = "Done: " + strSqTable + " has been removed!";
                        }
                    }
                    else if (strSqOpt == "drop2")
                    {
                        // In drop2 the DROP result is overwritten. The method closes the
                        // connection and calls itself with "check", which opens a new connection
                        // and reads the schema again; "Not Found" counts as removed. The nested
                        // call also reassigns sqDbh and closes it, so the final disconnect below
                        // finds it closed and only clears strSqMsg, which is set again at the end.
                        strResult = "DROP TABLE IF EXISTS " + strSqTable;
                        strResult = trSqQueryExecution(sqDbh, strResult);
                        trSqDbDisconnect(sqDbh);

                        strResult = trNSqTableFunction(strSqFile, "check", strSqTable);
                        if (strResult.StartsWith("Not Found"))
                        {
                            strResult = "Done: " + strSqTable + " has been removed!";
                        }
                        else
                        {
                            strResult = "Error: Failed to remove " + strSqTable + " !!";
                        }

                    }
                    else
                    {
                        strResult = "Error: Invalid option defined!";
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                // Runs on every path after validation, including a failed connect where sqDbh may
                // be null or unopened; trSqDbDisconnect tolerates both.
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Same insert and count check as trSqInsertIntoTable, repeated inline on a connection this
        /// method opens into sqDbh and closes before returning.
        /// </summary>
        public static string trNSqInsertIntoTable(string strSqFile,
            string strSqTable, string strSqColumn, string strSqValue)
        {
            #region " Insert row to table"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            string strQuery = string.Empty;
            string[] getItem;
            string[] getValue;

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqColumn == null)
            {
                strResult = "Error: Unspecified update item (" + strSqColumn + ")!";
            }
            else if (strSqValue == null)
            {
                strResult = "Error: Unspecified condition item (" + strSqValue + ")!";
            }
            else
            {
                if (strSqDbPassEn == "yes")
                {
                    
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }

                if (strResult.StartsWith("Done"))
                {
                    // The statement is built the same way as in trSqInsertIntoTable: column and
                    // value fragments go in unchanged between the parentheses.
                    strQuery = "INSERT INTO " + strSqTable + " ( " + strSqColumn + " ) VALUES ( " + strSqValue + " );";

                    strResult = trSqQueryExecution(sqDbh, strQuery);
                    if (strResult.StartsWith("Done:"))
                    {
                        strQuery = string.Empty;

                        // split the values
                        getItem = strSqColumn.Split(',');
                        getValue = strSqValue.Split(',');

                        if (getItem.Length == getValue.Length)
                        {
                            for (int i = 0; i < getItem.Length; i++)
                            {
                                // Builds the same AND-joined check condition, using IS for NULL
                                // values, from position-matched column and value parts.
                                strResult = getItem[i] + (getValue[i].Trim().ToUpper() == "NULL" ? " IS " : "=") + getValue[i];
                                if (i == 0)
                                {
                                    strQuery = strResult;
                                }
                                else
                                {
                                    strQuery = strQuery + " AND " + strResult;
                                }
                            }

                            strResult = trSqGetRowCount(sqDbh, strSqTable, strQuery);
                            if (!strResult.StartsWith("Error"))
                            {
                                if (strResult == null)
                                {
                                    strResult = "Erorr: Failed to insert into database!";
                                }
                                else if (Convert.ToInt16(strResult) > 0)
                                {
                                    strResult = "Done: Data inserted into database!";
                                }
                                else
                                {
                                    strResult = "Error: Unknown error occur during insert!";
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only a failed INSERT sets strSqErr; a failed connect reports through
                        // strSqMsg alone.
                        strSqErr = strResult;
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Rejects a null condition but accepts "", which adds no WHERE clause and counts every
        /// row. Otherwise it returns the count text or an error from its own connection.
        /// </summary>
        public static string trNSqGetRowCount(string strSqFile,
            string strSqTable, string strSqOpt)
        {
            #region " Get row count "

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strQuery = string.Empty;
            string strResult = string.Empty;

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqOpt == null)
            {
                strResult = "Error: Unspecified  option (" + strSqOpt + ")!";
            }
            else
            {
                if (strSqDbPassEn == "yes")
                {
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }
                if (strResult.StartsWith("Done"))
                {

                    strQuery = "SELECT COUNT(*), * FROM " + strSqTable;
                    if (!string.IsNullOrEmpty(strSqOpt))
                    {
                        strQuery = strQuery + " WHERE " + strSqOpt;
                    }

                    if (!strQuery.EndsWith(";"))
                    {
                        strQuery = strQuery + ";";
                    }

                    strResult = trSqGetQueryResult(sqDbh, strQuery);
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Single-assignment update with a read-back check, like trSqUpdateRowItem but on a
        /// connection opened and closed inside this call.
        /// </summary>
        public static string trNSqUpdateRowItem(string strSqFile,
            string strSqTable, string strSqItem, string strSqOpt)
        {
            #region " Update Item with condition."
            // "Condition Statement (strSqOpt) just like 'ID=1'"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            string strQuery = string.Empty;
            string[] sLoop = new string[0];

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqItem == null)
            {
                strResult = "Error: Unspecified update item (" + strSqItem + ")!";
            }
            else if (strSqOpt == null)
            {
                strResult = "Error: Unspecified condition item (" + strSqOpt + ")!";
            }
            else
            {
                if (strSqDbPassEn == "yes")
                {
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }
                if (strResult.StartsWith("Done"))
                {

                    strQuery = "UPDATE " + strSqTable + " SET " + strSqItem + " WHERE " + strSqOpt + ";";

                    strResult = trSqQueryExecution(sqDbh, strQuery);
                    if (strResult.StartsWith("Done:"))
                    {
                        // Example: "status='on'" gives the column status and the value on, which
                        // must equal the text read back for the first row matching the condition.
                        sLoop = strSqItem.Split('=');
                        sLoop[0] = sLoop[0].Trim();
                        sLoop[1] = sLoop[1].Trim().TrimStart('\'');
                        sLoop[1] = sLoop[1].TrimEnd('\'');

                        strQuery = "SELECT " + sLoop[0] + " FROM " + strSqTable + " WHERE " + strSqOpt + ";";
                        strResult = trSqGetQueryResult(sqDbh, strQuery);

                        if (strResult == sLoop[1])
                        {
                            strResult = "Done: Item [" + sLoop[0] + "] updated to [" + sLoop[1] + "] !";
                        }
                        else
                        {
                            strResult = "Error: Failed to update Item [" + sLoop[0] + "] to [" + sLoop[1] + "] from ["
                                        + strResult + "] !";
                            strSqErr = strResult;
                        }
                    }
                    else
                    {
                        strSqErr = strResult;
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Accepts several comma-separated assignments. To verify, it selects the rows that now
        /// hold all the assigned values and looks among them for one that also meets each
        /// "column=value" pair of the condition. Success reports how many assignments were given,
        /// not how many rows changed.
        /// </summary>
        public static string trNSqUpdateRowItems(string strSqFile,
    string strSqTable, string strSqItem, string strSqOpt)
        {
            #region " Update Item with condition."
            // "Condition Statement (strSqOpt) just like 'ID=1'"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            string strQuery = string.Empty;
            string[] sLoop = new string[0];
            string[] sLoop2 = new string[0];
            string strTmp = string.Empty;
            string strItem = string.Empty;
            string strValue = string.Empty;
            List<string> lsItemCheck = new List<string>();
            List<string> lsValueCheck = new List<string>();

            int intRowCnt = 0;
            int intItemCnt = 0;

            DataTable dtGet = null;
            DataRow drGet = null;

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqItem == null)
            {
                strResult = "Error: Unspecified update item (" + strSqItem + ")!";
            }
            else if (strSqOpt == null)
            {
                strResult = "Error: Unspecified condition item (" + strSqOpt + ")!";
            }
            else
            {
                if (strSqDbPassEn == "yes")
                {
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }
                if (strResult.StartsWith("Done"))
                {
                    strQuery = "UPDATE " + strSqTable + " SET " + strSqItem + " WHERE " + strSqOpt + ";";

                    strResult = trSqQueryExecution(sqDbh, strQuery);
                    if (strResult.StartsWith("Done:"))
                    {
                        // Reuses the SET list as WHERE conditions, which works because each
                        // "column=value" is also a valid comparison. Example: "a=1,b='x'" becomes
                        // "a=1 AND b='x'" with intItemCnt 2.
                        sLoop = strSqItem.Split(',');
                        strTmp = string.Join(" AND ", sLoop);
                        intItemCnt = sLoop.Length;

                        strQuery = "SELECT * FROM " + strSqTable + " WHERE " + strTmp + ";";
                        // trSqGetRowHash always returns a table, so its real status is read from
                        // strSqMsg right away, before any other call replaces it.
                        dtGet = trSqGetRowHash(sqDbh, strQuery);
                        if (strSqMsg.StartsWith("Done:"))
                        {
                            if (dtGet.Rows.Count > 0)
                            {
                                lsItemCheck.Clear();
                                lsValueCheck.Clear();

                                // put all keyword and value into list ( lsItemCheck and lsValueCheck )
                                sLoop = System.Text.RegularExpressions.Regex.Split(strSqOpt, "AND");
                                foreach (string s in sLoop)
                                {
                                    sLoop2 = s.Split('=');
                                    if (sLoop2.Length == 2)
                                    {
                                        strItem = sLoop2[0].Trim();
                                        strValue = sLoop2[1].Trim();
                                        strValue = strValue.TrimStart('\'');
                                        strValue = strValue.TrimEnd('\'');

                                        lsItemCheck.Add(strItem);
                                        lsValueCheck.Add(strValue);
                                    }
                                }

                                // This stays the result unless some fetched row matches every
                                // parsed pair.
                                strResult = "Error: Failed to get updated item for checking!";
                                // use dtGet.Rows to search for the changes
                                // search with item and value
                                for (int i = 0; i < dtGet.Rows.Count; i++)
                                {
                                    drGet = dtGet.Rows[i];
                                    intRowCnt = 0;

                                    // match count for item and value
                                    for (int x = 0; x < lsItemCheck.Count; x++)
                                    {
                                        strTmp = lsItemCheck[x].ToString();
                                        // Compares as text after ToString. A condition column that
                                        // is not in the fetched table counts as a mismatch.
                                        if (dtGet.Columns.Contains(strTmp) && drGet[strTmp].ToString() == lsValueCheck[x])
                                        {
                                            intRowCnt = intRowCnt + 1;
                                        }
                                    }

                                    // When all pairs match, setting i to the row count ends the
                                    // outer loop at the first matching row. If no pair was parsed,
                                    // the count is 0 and the first row matches at once. Example:
                                    // two assignments give "Done: 2 Items updated!".
                                    if (intRowCnt == lsItemCheck.Count)
                                    {
                                        // one row found
                                        i = dtGet.Rows.Count;
                                        strResult = "Done: " + intItemCnt.ToString() + " Items updated!";
                                    }
                                }
                            }
                            else
                            {
                                strResult = "Error: Failed to get updated item for checking!";
                            }
                        }
                        else
                        {
                            strResult = "Error: Failed to get updated item for checking!";
                        }
                    }
                    else
                    {
                        strSqErr = strResult;
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Same scalar rules as trSqGetQueryResult, run on a connection this method opens and
        /// closes. A null file is reported before an empty query is.
        /// </summary>
        public static string trNSqGetQueryResult(string strSqFile, string strQuery)
        {
            #region " Query function"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (string.IsNullOrEmpty(strQuery))
            {
                strResult = "Error: Query statement is empty!";
            }
            else
            {
                if (!strQuery.EndsWith(";"))
                {
                    strQuery = strQuery + ";";
                }

                if (strSqDbPassEn == "yes")
                {
                    
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }

                if (strResult.StartsWith("Done"))
                {

                    try
                    {
                        Mono.Data.Sqlite.SqliteCommand sqCmd = new Mono.Data.Sqlite.SqliteCommand(strQuery, sqDbh);
                        object sqFind = sqCmd.ExecuteScalar();
                        sqCmd.Dispose();

                        if (sqFind != null)
                        {
                            strResult = sqFind.ToString();
                        }
                        else
                        {
                            strResult = "";
                        }
                    }
                    catch
                    {
                        strResult = "Error: Found syntax error!";
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Same row-count mapping as trSqQueryExecution, run on a connection this method opens and
        /// closes, so a zero-row statement also reports "not affected" here.
        /// </summary>
        public static string trNSqQueryExecution(string strSqFile, string strQuery)
        {
            #region "Query execution"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            int intResult = 0;
            string strResult = string.Empty;

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (string.IsNullOrEmpty(strQuery))
            {
                strResult = "Error: Query statement is empty!";
            }
            else
            {
                if (!strQuery.EndsWith(";"))
                {
                    strQuery = strQuery + ";";
                }

                if (strSqDbPassEn == "yes")
                {                    
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }
                if (strResult.StartsWith("Done"))
                {

                    try
                    {
                        Mono.Data.Sqlite.SqliteCommand sqCmd = new Mono.Data.Sqlite.SqliteCommand(strQuery, sqDbh);
                        intResult = sqCmd.ExecuteNonQuery();
                        sqCmd.Dispose();

                        if (intResult > 0)
                        {
                            strResult = "Done: Query executed!";
                        }
                        else if (intResult == 0)
                        {
                            strResult = "Error: Database not affected by query!";
                        }
                        else
                        {
                            strResult = "Error: Found error during query execution!";
                        }
                    }
                    catch
                    {
                        strResult = "Error: Found syntax error!";
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Delete-and-recount like trSqDeleteFromTable on its own connection. Unlike the other
        /// wrappers, a failed connect here is also copied into strSqErr.
        /// </summary>
        public static string trNSqDeleteFromTable(string strSqFile,
            string strSqTable, string strSqOpt)
        {
            #region "Delete from table with condition."
            // "Condition Statement (strSqOpt) just like 'ID=1'"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            string strQuery = string.Empty;

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (strSqTable == null)
            {
                strResult = "Error: Unspecified sqlTable (" + strSqTable + ")!";
            }
            else if (strSqOpt == null)
            {
                strResult = "Error: Unspecified condition item (" + strSqOpt + ")!";
            }
            else
            {
                if (strSqDbPassEn == "yes")
                {
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }
                if (strResult.StartsWith("Done"))
                {

                    strQuery = "DELETE FROM " + strSqTable + " WHERE " + strSqOpt + ";";
                    strResult = trSqQueryExecution(sqDbh, strQuery);

                    if (strResult.StartsWith("Done:"))
                    {
                        strResult = trSqGetRowCount(sqDbh, strSqTable, strSqOpt);
                        if (strResult == "0")
                        {
                            strResult = "Done: Data deletion completed!";
                        }
                        else
                        {
                            strResult = "Error: Failed to delete data from database!";
                            strSqErr = strResult;
                        }
                    }
                    else
                    {
                        strSqErr = strResult;
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                    strSqErr = strResult;
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return strResult;

            #endregion
        }

        /// <summary>
        /// Fills and returns a DataTable like trSqGetRowHash, but on its own connection; the table
        /// is empty on any failure and the outcome is only in strSqMsg.
        /// </summary>
        public static DataTable trNSqGetRowHash(string strSqFile, string strQuery)
        {
            #region "Query DataTable"

            strSqMsg = string.Empty;
            strSqErr = string.Empty;

            string strResult = string.Empty;
            DataTable dt = new DataTable();

            if (strSqFile == null)
            {
                strResult = "Error: Unspecified sqlFile (" + strSqFile + ")!";
            }
            else if (string.IsNullOrEmpty(strQuery))
            {
                strResult = "Error: Query statement is empty!";
            }
            else
            {
                if (!strQuery.EndsWith(";"))
                {
                    strQuery = strQuery + ";";
                }

                if (strSqDbPassEn == "yes")
                {
                    sqDbh = trSqDbConnectWithPassword(strSqFile, strSqDbPass);
                    strResult = strSqMsg;
                }
                else
                {
                    sqDbh = trSqDbConnect(strSqFile);
                    strResult = strSqMsg;
                }

                if (strResult.StartsWith("Done"))
                {

                    try
                    {
                        Mono.Data.Sqlite.SqliteCommand sqCmd = new Mono.Data.Sqlite.SqliteCommand(strQuery, sqDbh);
                        Mono.Data.Sqlite.SqliteDataReader mdr = sqCmd.ExecuteReader();

                        dt.Clear();
                        dt.Load(mdr);

                        // The reader is closed once Load has consumed all rows; the connection
                        // itself is closed by the disconnect call below.
                        mdr.Close();

                        strResult = "Done: " + dt.Rows.Count.ToString() + " items fetched !";
                    }
                    catch
                    {
                        strResult = "Error: Found syntax error!";
                    }
                }
                else
                {
                    strResult = "Error: Failed to access database!";
                }
                trSqDbDisconnect(sqDbh);
            }

            strSqMsg = strResult;
            return dt;

            #endregion
        }

        /// <summary>
        /// Creates the database file through SqliteConnection.CreateFile and confirms it with
        /// File.Exists. It does not touch strSqMsg or strSqErr, so its status is only in the
        /// returned string, for example "Done: File (app.db) is created!".
        /// </summary>
        public static string trSqDbCreate(string strFile)
        {
            string strResult = string.Empty;

            Mono.Data.Sqlite.SqliteConnection.CreateFile(strFile);
            if (File.Exists(strFile))
            {
                strResult = "Done: File (" + strFile + ") is created!";

                if (strSqDbPassEn == "yes")
                {
                   Mono.Data.Sqlite.SqliteConnection sqDBH = new Mono.Data.Sqlite.SqliteConnection( 
                        "Data Source=" + strFile + ";Version=3");
                }
            }
            else
            {
                strResult = "Error: Failed to create file (" + strFile + ") !!";
            }

            return strResult;
        }

        /// <summary>
        /// Deletes the database file and checks again that it is gone. Any exception from
        /// File.Delete, such as the file being in use or access being denied, becomes the same
        /// error message. Like trSqDbCreate it reports only through its return value, and a missing
        /// file yields "Error: Database not exist!".
        /// </summary>
        public static string trSqDbDrop(string strFile)
        {
            string strResult = string.Empty;

            if (File.Exists(strFile))
            {
                try
                {
                    File.Delete(strFile);
                    // File.Delete raises no error for some failures, so the second existence check
                    // decides the reported result.
                    if (File.Exists(strFile))
                    {
                        strResult = "Error: Failed to remove database!";
                    }
                    else
                    {
                        strResult = "Done: Database removed!";
                    }
                }
                catch (System.Exception)
                {
                    strResult = "Error: Failed to remove database!";
                }
            }
            else
            {
                strResult = "Error: Database not exist!";
            }

            return strResult;
        }

        #endregion
    }
}

/*
 * Static helpers for a Xamarin.Forms app. They cover lenient number conversion that maps bad text
 * to 0 or -1, rounding of positive amounts to the nearest five cents, left-padding of labels to
 * fixed widths, building and shifting date text, file and folder checks, image source conversion,
 * and writing DataTable rows as JSON-style text. The methods are independent except that
 * trGetNewDate parses its date parts through trConvertStringToInteger, and trCheckFile and
 * trCreateFolder report through the shared static strReturn. Status results come back as text with
 * OK, Warn or Error prefixes, though several methods still throw on malformed input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace obleRex
{
    public class g1Api
    {
        public g1Api()
        {
        }

        /// <summary>
        /// Shared across all calls and threads; trCheckFile and trCreateFolder overwrite it on
        /// every call, so a stored result lasts only until the next of those calls.
        /// </summary>
        static public string strReturn { get; set; }

        /// <summary>
        /// Text that Convert cannot parse, or that overflows decimal, gives 0, so a failure reads
        /// the same as a real zero; parsing follows the current culture.
        /// </summary>
        static public decimal trConvertStringToDecimal(string strInput)
        {
            decimal decValue = 0;
            try
            {
                decValue = Convert.ToDecimal(strInput);
            }
            catch
            {
                decValue = 0;
            }

            return decValue;
        }

        /// <summary>
        /// Same conversion as trConvertStringToDecimal, but failure gives -1, which separates a
        /// failure from zero as long as -1 is not itself a valid input.
        /// </summary>
        static public decimal trConvertStringToDecimal2(string strInput)
        {
            decimal decValue = -1;
            try
            {
                decValue = Convert.ToDecimal(strInput);
            }
            catch
            {
                decValue = -1;
            }

            return decValue;
        }

        /// <summary>
        /// Fractional text such as "3.5" does not parse as Int32 and also gives -1, as does a value
        /// outside the int range; trGetNewDate relies on this to reject bad date parts.
        /// </summary>
        static public int trConvertStringToInteger(string strInput)
        {
            int intValue = -1;
            try
            {
                // Unparseable text comes back as -1.
                intValue = Convert.ToInt32(strInput);
            }
            catch
            {
                intValue = -1;
            }

            return intValue;
        }

        /// <summary>
        /// Failure or overflow gives 0, as in trConvertStringToDecimal, using the current culture.
        /// </summary>
        static public double trConvertStringToDouble(string strInput)
        {
            double dblValue = 0;
            try
            {
                dblValue = Convert.ToDouble(strInput);
            }
            catch
            {
                dblValue = 0;
            }

            return dblValue;
        }

        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4; NaN or a value
        /// outside the int range throws and gives 0.
        /// </summary>
        static public int trConvertDoubleToInt(double douInput)
        {
            int intValue = 0;
            try
            {
                intValue = Convert.ToInt32(douInput);
            }
            catch
            {
                intValue = 0;
            }

            return intValue;
        }

        /// <summary>
        /// Rounds by the cents digit: 1 and 2 go down to 0, 3 and 4 up to 5, 6 and 7 down to 5, and
        /// 8 and 9 up to the next ten cents. Text under two characters, or text that fails to
        /// convert, returns 0.00.
        /// </summary>
        static public decimal trRound2Cents(string strInput)
        {
            string strValue = string.Empty;
            double dblValue = 0;
            double dblOrignVal = 0;
            decimal decValue = 0;

            if (strInput.Length > 1)
            {
                try
                {
                    dblOrignVal = Convert.ToDouble(strInput);
                    decValue = Convert.ToDecimal(strInput);
                    // Multiplying by 10 and taking the remainder of 1 isolates the cents digit as
                    // a tenth: 12.34 gives 123.4 % 1 = 0.4.
                    decValue = decValue * 10 % 1;

                    // Formatting to two places and multiplying by 10 turns 0.4 into 4. Formatting
                    // rounds, so 12.3496 gives 0.496, then 0.50, then 5, and the amount is
                    // unchanged. Truncation drops any remaining fraction, so 12.345 gives 4.5 and
                    // then 4.
                    decValue = Convert.ToDecimal(decValue.ToString("#0.00")) * 10;
                    decValue = Math.Truncate(decValue);

                    // A negative amount yields a negative digit, matches no case and falls to the
                    // final else, which keeps only the two-decimal formatting.
                    if (decValue == 0)
                    {
                        dblValue = dblOrignVal;
                    }
                    else if (decValue == 1)
                    {
                        dblValue = dblOrignVal - 0.01;
                    }
                    else if (decValue == 2)
                    {
                        dblValue = dblOrignVal - 0.02;
                    }
                    else if (decValue == 3)
                    {
                        // 12.33 becomes 12.35.
                        dblValue = dblOrignVal + 0.02;
                    }
                    else if (decValue == 4)
                    {
                        dblValue = dblOrignVal + 0.01;
                    }
                    else if (decValue == 5)
                    {
                        dblValue = dblOrignVal;
                    }
                    else if (decValue == 6)
                    {
                        dblValue = dblOrignVal - 0.01;
                    }
                    else if (decValue == 7)
                    {
                        dblValue = dblOrignVal - 0.02;
                    }
                    else if (decValue == 8)
                    {
                        dblValue = dblOrignVal + 0.02;
                    }
                    else if (decValue == 9)
                    {
                        // 12.39 becomes 12.40.
                        dblValue = dblOrignVal + 0.01;
                    }
                    else
                    {
                        dblValue = dblOrignVal;
                    }
                }
                catch
                {

                }
            }
            else
            {
                dblValue = dblOrignVal;
            }

            // Double additions can leave tails such as 12.350000000000001; formatting to two
            // decimals before converting back removes them.
            decValue = Convert.ToDecimal(dblValue.ToString("#0.00"));
            return decValue;
        }

        /// <summary>
        /// Right-aligns text of one to three characters in four columns and prefixes "x ", so "12"
        /// becomes "x   12"; empty text or text of four or more characters only gets the prefix.
        /// </summary>
        static public string trBuildUnitFormat(string strInput)
        {
            if (strInput.Length == 3)
            {
                strInput = " " + strInput;
            }
            else if (strInput.Length == 2)
            {
                strInput = "  " + strInput;
            }
            else if (strInput.Length == 1)
            {
                strInput = "   " + strInput;
            }

            strInput = "x " + strInput;
            return strInput;
        }

        static public string trBuildMoneyFormat(string strInput)
        {
            // A bare 0 is widened first so zero shows two decimals.
            if (strInput == "0")
            {
                strInput = "0.00";
            }

            // The argument is a string, and a string ignores the 0.00 pattern, so the text passes
            // through as given.
            strInput = string.Format("{0:0.00}", strInput);
            // Text of four to eight characters is right-aligned in nine columns before the dollar
            // sign, so "12.50" becomes "$    12.50"; shorter or longer text gets the sign with no
            // padding.
            if (strInput.Length == 8)
            {
                strInput = " " + strInput;
            }
            else if (strInput.Length == 7)
            {
                strInput = "  " + strInput;
            }
            else if (strInput.Length == 6)
            {
                strInput = "   " + strInput;
            }
            else if (strInput.Length == 5)
            {
                strInput = "    " + strInput;
            }
            else if (strInput.Length == 4)
            {
                strInput = "     " + strInput;
            }

            strInput = "$" + strInput;
            return strInput;
        }

        /// <summary>
        /// Same four-column right alignment as trBuildUnitFormat without the prefix: "kg" becomes "
        /// kg".
        /// </summary>
        static public string trBuildUomFormat(string strInput)
        {
            if (strInput.Length == 3)
            {
                strInput = " " + strInput;
            }
            else if (strInput.Length == 2)
            {
                strInput = "  " + strInput;
            }
            else if (strInput.Length == 1)
            {
                strInput = "   " + strInput;
            }

            return strInput;
        }

        /// <summary>
        /// Replace already swaps every occurrence, so the loop only repeats when the replacement
        /// forms a new match. A match of "_" is its own replacement and is left as it is.
        /// </summary>
        static public string trReplaceFormat(string strMatch, string strInput)
        {
            // For the match "a_", the text "aa_" becomes "a_" on the first pass and "_" on the
            // second. An empty match makes Replace throw.
            while (strMatch != "_" && strInput.Contains(strMatch))
            {
                strInput = strInput.Replace(strMatch, "_");
            }
            return strInput;
        }

        
        /// <summary>
        /// Left-pads with spaces up to intLength only when the text is one to five characters
        /// short; text that is exact, longer or more than five short comes back as it is. "42" with
        /// length 5 becomes "   42".
        /// </summary>
        static public string trBuildStringLength(string strInput, int intLength)
        {
            int intLength1 = intLength - 1;
            int intLength2 = intLength - 2;
            int intLength3 = intLength - 3;
            int intLength4 = intLength - 4;
            int intLength5 = intLength - 5;

            if (strInput.Length != intLength)
            {
                if (strInput.Length == intLength1)
                {
                    // These positive-length guards mean empty text is never padded, since its
                    // length can only match an offset that equals zero.
                    if (intLength1 > 0)
                    {
                        strInput = " " + strInput;
                    }
                }
                else if (strInput.Length == intLength2)
                {
                    if (intLength2 > 0)
                    {
                        strInput = "  " + strInput;
                    }
                }
                else if (strInput.Length == intLength3)
                {
                    if (intLength3 > 0)
                    {
                        strInput = "   " + strInput;
                    }
                }
                else if (strInput.Length == intLength4)
                {
                    if (intLength4 > 0)
                    {
                        strInput = "    " + strInput;
                    }
                }
                else if (strInput.Length == intLength5 && intLength5 > 0)
                {
                    strInput = "     " + strInput;
                }
            }
            return strInput;
        }

        /// <summary>
        /// Unlike trBuildStringLength, pads by any shortfall and pads empty text too: "7" with
        /// length 3 becomes "  7". Text longer than intLength is not cut.
        /// </summary>
        static public string trBuildPreStringToSpace(string strInput, int intLength)
        {
            int strLen = 0;
            int intIter = 0;

            strLen = strInput.Length;
            intIter = intLength - strLen;

            while (intIter > 0)
            {
                strInput = " " + strInput;
                intIter--;
            }
            
            return strInput;
        }

        /// <summary>
        /// "7" with length 3 becomes "007". Characters are counted without regard to a sign, so
        /// "-5" becomes "0-5".
        /// </summary>
        static public string trBuildPreStringToZero(string strInput, int intLength)
        {
            int strLen =0;
            int intIter = 0;

            strLen = strInput.Length;
            intIter = intLength - strLen;

            while (intIter > 0)
            {
                strInput = "0" + strInput;
                intIter--;
            }

            return strInput;
        }

        /// <summary>
        /// Keeps the first occurrence of each value in input order, using ordinal, case-sensitive
        /// string equality: ["b","a","b","B"] gives ["b","a","B"]. Each item is searched for
        /// linearly, so cost grows with the square of the count.
        /// </summary>
        static public List<string> trListArrayGetUniqueList(List<string> lArrayInput)
        {
            int intMatch = 0;
            List<string> lArrayRtnList = new List<string>();
            for (int i = 0; i < lArrayInput.Count; i++)
            {
                intMatch = 0;
                for (int j = 0; j < lArrayRtnList.Count; j++)
                {
                    if (lArrayInput[i] == lArrayRtnList[j])
                    {
                        // Setting j to the count ends the inner search at the first match.
                        j = lArrayRtnList.Count;
                        intMatch = 1;
                    }

                }

                if (intMatch == 0)
                {
                    lArrayRtnList.Add(lArrayInput[i]);
                }

            }

            return lArrayRtnList;
        }

        /// <summary>
        /// Splits slash-separated text, zero-pads the second and third parts to two digits and
        /// joins them with dashes in the same order, so parts Y, 3 and 7 give Y-03-07. The first
        /// part is never padded, and text with fewer than two slashes throws on the array index.
        /// </summary>
        static public string trParseForDbDateFormat(string strInput, string strOpt)
        {
            string[] strArray = new string[] { };
            string strValue = string.Empty;

            if (strOpt.Length <= 0)
            {
                strOpt = "/";
            }


            if (strInput.Length > 0)
            {
                strArray = strInput.Split('/');

                if (strArray[1].Length == 1)
                {
                    strArray[1] = "0" + strArray[1];
                }

                if (strArray[2].Length == 1)
                {
                    strArray[2] = "0" + strArray[2];
                }

                strValue = strArray[0] + "-" + strArray[1] + "-" + strArray[2];
            }
            else
            {
                // Empty input returns Error text instead of throwing, matching the prefix the date
                // and file helpers use.
                strValue = "Error: Input string is empty!";
            }

            return strValue;
        }

        static public string trGetCurDateTime(string strOpt)
        {
            string strYear = string.Empty;
            string strMonth = string.Empty;
            string strDay = string.Empty;
            string strHour = string.Empty;
            string strMinute = string.Empty;
            string strSecond = string.Empty;

            string strValue = string.Empty;
            // DateTime.Now is read once so every part comes from the same instant, in local time
            // on a 24-hour clock.
            System.DateTime dtNow = System.DateTime.Now;

            strHour = dtNow.Hour.ToString();
            // Each part below ten is zero-padded to two digits; the year is used as it is.
            if (strHour.Length < 2)
            {
                strHour = "0" + strHour;
            }

            strMinute = dtNow.Minute.ToString();
            if (strMinute.Length < 2)
            {
                strMinute = "0" + strMinute;
            }

            strSecond = dtNow.Second.ToString();
            if (strSecond.Length < 2)
            {
                strSecond = "0" + strSecond;
            }


            strYear = dtNow.Year.ToString();

            strMonth = dtNow.Month.ToString();
            if (strMonth.Length < 2)
            {
                strMonth = "0" + strMonth;
            }

            strDay = dtNow.Day.ToString();
            if (strDay.Length < 2)
            {
                strDay = "0" + strDay;
            }

            // "date" and "yyyy-mm-dd" give the same text; any option not listed, including an
            // empty one, gives date and time separated by a space.
            if (strOpt == "date")
            {
                strValue = strYear + "-" + strMonth + "-" + strDay;
            }
            else if (strOpt == "time")
            {
                strValue = strHour + ":" + strMinute + ":" + strSecond;

            }
            else if (strOpt == "yyyymmdd")
            {
                strValue = strYear + strMonth + strDay;
            }
            else if (strOpt == "ddmmyyyy")
            {
                strValue = strDay + strMonth + strYear;
            }
            else if (strOpt == "yyyy-mm-dd")
            {
                strValue = strYear + "-" + strMonth + "-" + strDay;
            }
            else if (strOpt == "yyyy/mm/dd")
            {
                strValue = strYear + "/" + strMonth + "/" + strDay;
            }
            else if (strOpt == "dd-mm-yyyy")
            {
                strValue = strDay + "-" + strMonth + "-" + strYear;
            }
            else if (strOpt == "dd/mm/yyyy")
            {
                strValue = strDay + "/" + strMonth + "/" + strYear;
            }
            else
            {
                strValue = strYear + "-" + strMonth + "-" + strDay + " " + strHour + ":" + strMinute + ":" + strSecond;
            }

            return strValue;
        }

        /// <summary>
        /// Shifts a year-month-day date by whole years or months, or by a possibly fractional
        /// number of days, and returns yyyy-MM-dd or an Error text.
        /// </summary>
        static public string trGetNewDate(string strCurDate, string strTarget, string strNum)
        {
            string strValue = string.Empty;
            string[] strArray = new string[] { };
            int intYear = 0;
            int intMonth = 0;
            int intDay = 0;
            double dblNum = 0;
            int intNum = 0;


            strArray = strCurDate.Split('-');

            // Days are read as a double so fractional counts are accepted; years and months are
            // whole numbers. A count that is not a number is an error.
            if (strTarget == "day" ? !double.TryParse(strNum, out dblNum) : !int.TryParse(strNum, out intNum))
            {
                // This text survives only when the date parses; otherwise the parse error below
                // replaces it. TryParse leaves the failed count at 0, so the shift is by zero and
                // the Error check before formatting keeps this text.
                strValue = "Error: Invalid dateTime number!";
            }

            intYear = trConvertStringToInteger(strArray[0].ToString());
            intMonth = trConvertStringToInteger(strArray[1].ToString());
            intDay = trConvertStringToInteger(strArray[2].ToString());

            // Any part that failed to convert is -1 and, like a month or day out of range, routes
            // to the parse error; an input without two dashes throws on the array index instead
            // of returning an error text.
            if (intYear > 0 && intYear < 10000 && intMonth > 0 && intMonth < 13 && intDay > 0 && intDay <= DateTime.DaysInMonth(intYear, intMonth))
            {
                // The && chain stops before DaysInMonth when the year or month is out of range,
                // where DaysInMonth would throw.
                DateTime dtTemp = new DateTime(intYear, intMonth, intDay);

                if (strTarget == "year")
                {
                    // AddYears and AddMonths clamp the day to the end of the target month, so the
                    // 31st moved by one month into a 30-day month lands on the 30th.
                    dtTemp = dtTemp.AddYears(intNum);
                }
                else if (strTarget == "month")
                {
                    dtTemp = dtTemp.AddMonths(intNum);
                }
                else if (strTarget == "day")
                {
                    // Any time of day a fractional count adds is dropped by the date-only format
                    // below; a result beyond DateTime's range throws.
                    dtTemp = dtTemp.AddDays(dblNum);
                }
                else
                {
                    strValue = "Error: Invalid dateTime target!";
                }

                // Testing for Error keeps either the count error or the target error instead of
                // overwriting it with a date.
                if (!strValue.Contains("Error"))
                {
                    strValue = dtTemp.ToString("yyyy-MM-dd");
                }
            }
            else
            {
                strValue = "Error: Failed to parse dateTime!";
            }

            return strValue;
        }

        /// <summary>
        /// Stores the text in strReturn and also returns it; the next trCheckFile or trCreateFolder
        /// call replaces the stored copy.
        /// </summary>
        static public string trCheckFile(string strFile)
        {
            try
            {
                if (File.Exists(strFile))
                {
                    strReturn = "OK: Found " + strFile;
                }
                else
                {
                    strReturn = "Error: File " + strFile + " not found!";
                }
            }
            catch (Exception)
            {
                strReturn = "Error: Failed to access " + strFile;
            }

            return strReturn;
        }

        static public string trCreateFolder(string strFolder)
        {
            // An existing folder gives a Warn text and is left untouched.
            if (Directory.Exists(strFolder))
            {
                strReturn = "Warn: Folder " + strFolder + "already exist!";
            }
            else
            {
                try
                {
                    Directory.CreateDirectory(strFolder);
                }
                catch (Exception)
                {
                    strReturn = "Error: Failed to create " + strFolder;
                }

                // This re-check decides the returned text and replaces any message the catch set,
                // so a failed create comes back as "is not ready".
                if (Directory.Exists(strFolder))
                {
                    strReturn = "OK: " + strFolder + " is ready!";
                }
                else
                {
                    strReturn = "Error: " + strFolder + " is not ready!";
                }
            }
            return strReturn;
        }
        

        /// <summary>
        /// Text that vellaNix.trBase64Check accepts goes to vellaNix.trBase64toImage; anything else
        /// is read as an absolute URI, and text the Uri constructor rejects falls back to
        /// g1AppCore.strImgNotFound through the same converter.
        /// </summary>
        static public ImageSource trGetImageSource(string strPhoto) 
        {
            ImageSource rtnImgSrc = null;
            if (vellaNix.trBase64Check(strPhoto))
            {
                rtnImgSrc = vellaNix.trBase64toImage(strPhoto);
            }
            else
            {
                try
                {
                    // With caching off, the image is fetched from the URI again instead of served
                    // from the image cache.
                    rtnImgSrc = new UriImageSource
                    {
                        Uri = new Uri(strPhoto),
                        CachingEnabled = false
                    };
                }
                catch 
                {
                    rtnImgSrc = vellaNix.trBase64toImage(g1AppCore.strImgNotFound);
                }
            }

            return rtnImgSrc;
        }

        static public ImageSource trConvertByteToImgSource(byte[] imageData)
        {
            // Null or empty data gives a null source instead of one that fails when loaded.
            if (imageData == null || imageData.Length == 0)
            {
                return null;
            }
            // The factory opens a new stream over the array on each load, so the source can be
            // read more than once.
            return ImageSource.FromStream(() => new MemoryStream(imageData));
        }

        /// <summary>
        /// Only works for stream-based image sources; any other kind throws on the cast. Blocks on
        /// the stream task, copies the whole stream and closes it.
        /// </summary>
        static public byte[] trConvertImgSourceToBytes(ImageSource imageSource)
        {
            StreamImageSource streamImageSource = (StreamImageSource)imageSource;
            System.Threading.CancellationToken cancellationToken = System.Threading.CancellationToken.None;

            // CancellationToken.None means the read cannot be cancelled.
            Task<Stream> task = streamImageSource.Stream(cancellationToken);
            using (Stream stream = task.Result)
            using (MemoryStream msBytes = new MemoryStream())
            {
                stream.CopyTo(msBytes);
                // ToArray copies the whole buffer whatever the stream position; both streams are
                // disposed as the return leaves the using blocks.
                return msBytes.ToArray();
            }
        }

        /// <summary>
        /// Builds comma-separated objects without enclosing brackets, and every value is written as
        /// quoted text, escaped as JSON strings are. An empty table gives an empty string.
        /// </summary>
        static public string trConvertDTToJsonString(DataTable table)
        {
            StringBuilder JSONString = new StringBuilder();
            if (table.Rows.Count > 0)
            {
                // Columns Id and Name with one row holding 1 and A give {"Id":"1","Name":"A"}; two
                // rows are joined as {...},{...}. A DBNull value prints as an empty string.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    JSONString.Append("{");
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        // Only the last column goes without a trailing comma. A table with rows
                        // but no columns gives {} for each row.
                        if (j < table.Columns.Count - 1)
                        {
                            JSONString.Append(JsonConvert.ToString(table.Columns[j].ColumnName) + ":" + JsonConvert.ToString(table.Rows[i][j].ToString()) + ",");
                        }
                        else if (j == table.Columns.Count - 1)
                        {
                            JSONString.Append(JsonConvert.ToString(table.Columns[j].ColumnName) + ":" + JsonConvert.ToString(table.Rows[i][j].ToString()));
                        }
                    }
                    if (i == table.Rows.Count - 1)
                    {
                        JSONString.Append("}");
                    }
                    else
                    {
                        JSONString.Append("},");
                    }
                }
            }

            return JSONString.ToString();
        }
    }
}

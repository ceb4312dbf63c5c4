/*
 * Sends account, report, payment and setup requests to the remote server, and keeps two small
 * records in Xamarin.Forms Application.Current.Properties. Most server methods follow one path:
 * check isOnline and set the static request fields on vellaNix. The action name is
 * g1AppCore.strAppMode plus a suffix, and the remark is the caller's condition string. Then they
 * await vellaNix.trSendToG1Server and return its raw string, or "Error:Data connection not
 * available." when offline. Because these request fields are shared statics, each request's fields
 * must be set and sent before the next request sets its own. The "userRecordInfo" and "modifyInfo"
 * records join fields with "-;-" and are written, compared and removed by matching Update, Compare
 * and Remove methods, while isUserRecord and isModifyRecord split them back into static fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Plugin.Permissions;
using System.Linq;

using Newtonsoft.Json;
using System.Net.Http;
using System.Net;

using Xamarin.Forms;
using solleLix.Services;

namespace obleRex
{
    public class g1DataSync
    {
        public static DataTable dt = new DataTable();
        /// <summary>
        /// When the stored connection type is "sim", the platform INetwork service decides; for any
        /// other value, including unset, the device must report Internet access.
        /// </summary>
        public static bool isOnline()
        {
            bool bolChk = false;

            if (g1AppCore.strNetworkConnType == "sim")
            {
                bolChk = Xamarin.Forms.DependencyService.Get<INetwork>().IsMobileDataConnected();
            }
            else
            {
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    bolChk = true;
                }
                else
                {
                    bolChk = false;
                }
            }
            return bolChk;
        }
        public async static Task<string> trGetLoginInfoFromServer(string strCond)
        {
            string strReturn = string.Empty;

            // The user table is cleared before the online check, so it is emptied even when no
            // request is sent.
            vellaNix.dtInfoUser.Clear();

            if (isOnline())
            {
                vellaNix.strAction = g1AppCore.strAppMode + "AccVerify";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }

            return strReturn;
        }
        /// <summary>
        /// Splits the stored record "ccode-;-id-;-hid-;-hash". "merc" loads the first three fields
        /// into the merchant fields; any other option loads the same three fields into strCCode,
        /// strUserId and strUserPass. The hash field is not read here.
        /// </summary>
        public static Boolean isUserRecord(string strOpt)
        {
            string strChk = string.Empty;
            string[] arr = new string[] { };

            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("userRecordInfo"))
            {
                object id = new object();
                Xamarin.Forms.Application.Current.Properties.TryGetValue("userRecordInfo", out id);

                strChk = id.ToString();
                if (strChk.Contains("-;-"))
                {
                    arr = strChk.Split(new[] { "-;-" }, StringSplitOptions.None);
                    if (arr.Length >= 2)
                    {
                        if (strOpt == "merc")
                        {
                            vellaNix.strCCode = arr[0];
                            vellaNix.strMercId = arr[1];
                            vellaNix.strMercHid = arr[2];
                        }
                        else
                        {
                            vellaNix.strCCode = arr[0];
                            vellaNix.strUserId = arr[1];
                            vellaNix.strUserPass = arr[2];
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the stored user record, saves properties to storage, then reads the value back
        /// and reports OK only if it matches exactly; any exception becomes a generic error string.
        /// </summary>
        public async static Task<string> trUserRecordUpdate(string strCcode, string strMId, string strMHID, string strVerifyPass)
        {
            string strInfo = string.Empty;
            string strReturn = string.Empty;

            try
            {
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("userRecordInfo"))
                {
                    // The key is removed first because Properties.Add throws when the key already
                    // exists.
                    Xamarin.Forms.Application.Current.Properties.Remove("userRecordInfo");
                }

                // For ("A","M1","H1",pw) the record is "A-;-M1-;-H1-;-" followed by 64 lowercase
                // hex characters.
                strInfo = strCcode + "-;-" + strMId + "-;-" + strMHID + "-;-" + trHashPass(strMId, strVerifyPass);
                Xamarin.Forms.Application.Current.Properties.Add("userRecordInfo", strInfo);
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();

                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("userRecordInfo"))
                {
                    object id = new object();
                    Xamarin.Forms.Application.Current.Properties.TryGetValue("userRecordInfo", out id);

                    if (strInfo == id.ToString())
                    {
                        strReturn = "OK: User record updated!";
                    }
                    else
                    {
                        strReturn = "Error: Failed to update user record";
                    }
                }
                else
                {
                    strReturn = "Error: Failed to update user record";
                }
            }
            catch (Exception)
            {
                strReturn = "Error: Unknown error to update user record";
            }
            return strReturn;
        }

        /// <summary>
        /// The record keeps only a hash of the verification password, salted with the merchant ID.
        /// </summary>
        static string trHashPass(string strMId, string strVerifyPass)
        {
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
            {
                // BitConverter gives "AB-CD-..." for the 32-byte digest; removing dashes and
                // lowercasing yields 64 hex characters.
                return BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(strMId + "-;-" + strVerifyPass))).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Builds the same string as trUserRecordUpdate; an exact match returns without writing,
        /// otherwise the record is rewritten. The stored record therefore ends up equal to the
        /// inputs unless the update reports an error.
        /// </summary>
        public async static Task<string> trUserRecordCompare(string strCcode, string strMId, string strMHID, string strVerifyPass)
        {
            string strInfo = string.Empty;
            string strReturn = string.Empty;

            strInfo = strCcode + "-;-" + strMId + "-;-" + strMHID + "-;-" + trHashPass(strMId, strVerifyPass);

            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("userRecordInfo"))
            {
                object id = new object();
                Xamarin.Forms.Application.Current.Properties.TryGetValue("userRecordInfo", out id);

                if (strInfo == id.ToString())
                {
                    strReturn = "OK: Same user record!";
                }
                else
                {
                    strReturn = await g1DataSync.trUserRecordUpdate(strCcode, strMId, strMHID, strVerifyPass);
                }
            }
            else
            {
                strReturn = await g1DataSync.trUserRecordUpdate(strCcode, strMId, strMHID, strVerifyPass);
            }

            return strReturn;
        }

        /// <summary>
        /// Removes the key and confirms it is gone; this method does not call SavePropertiesAsync,
        /// so stored storage changes only when properties are saved later.
        /// </summary>
        public static string trUserRecordRemove()
        {
            string strReturn = string.Empty;


            try
            {
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("userRecordInfo"))
                {
                    Xamarin.Forms.Application.Current.Properties.Remove("userRecordInfo");
                }

                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("userRecordInfo"))
                {
                    strReturn = "Error: Failed to remove user record!";
                }
                else
                {
                    strReturn = "OK: user record removed!";
                }
            }
            catch (Exception)
            {
                strReturn = "Error: Unknown error to remove user record";
            }
            return strReturn;
        }
        public async static Task<string> trGetUserInfoFromServer(string strCond)
        {
            string strReturn = string.Empty;

            // Same request path as the other server calls, with the "GetCustCheck" action.
            if (isOnline())
            {
                vellaNix.strAction = g1AppCore.strAppMode + "GetCustCheck";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }
        public async static Task<string> trUpdateSignUpInfoToServer(string strCond)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                // Sign-up request; the caller's condition string travels as the remark.
                vellaNix.strAction = g1AppCore.strAppMode + "NewAccSignup";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }

            return strReturn;
        }

        public async static Task<string> trResetPasswordToServer(string strCond)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                // Password reset request; the condition string carries whatever identifies the
                // account.
                vellaNix.strAction = g1AppCore.strAppMode + "ReqResetPass";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }

            return strReturn;
        }

        /// <summary>
        /// Loads the default profile into vellaNix first, then sends the new password in
        /// strAgentPass with an empty remark.
        /// </summary>
        public async static Task<string> trUpdatePasswordToServer(string strAgentPass)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                vellaNix.trLoadDefaultG1Profile();
                vellaNix.strAction = g1AppCore.strAppMode + "ChangePassword";
                vellaNix.strRemark = "";
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                vellaNix.strAgentPass = strAgentPass;
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }


        public async static Task<string> trUpdateProfileInfoToServer(string strCond)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                // Profile update request; the condition string travels as the remark.
                vellaNix.strAction = g1AppCore.strAppMode + "UpdateAgentProfile";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }

        public async static Task<string> trGetSetupInfoFromServer(string strCond)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                // Setup request; the reply is returned unparsed for the caller to process.
                vellaNix.strAction = g1AppCore.strAppMode + "GetMercSetupDb";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }

            return strReturn;
        }

        /// <summary>
        /// A condition containing "iDetail" takes the detail path, anything else the list path. The
        /// matching g1AppCore table is reset before sending, so after a failed or empty reply it is
        /// left empty. The raw reply is returned, not the parse result.
        /// </summary>
        public async static Task<string> trGetReportInfoFromServer(string strCond)
        {
            string strReturn = string.Empty;

            string strValue = string.Empty;
            DataTable tblItem = new DataTable();

            if (isOnline())
            {
                vellaNix.strAction = g1AppCore.strAppMode + "GetInvoiceInfo";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";


                if (strCond.Contains("iDetail"))
                {
                    g1AppCore.dtRptItem = new DataTable();
                }
                else
                {
                    g1AppCore.dtRptList = new DataTable();
                }

                strReturn = await vellaNix.trSendToG1Server();

                strValue = "ticketItem";

                // Only a reply containing "ticketItem" is parsed, and a table replaces the stored
                // one only when it has rows.
                if (strReturn.Contains(strValue))
                {
                    vellaNix.trPutJsonIntoDataTableByL2(strReturn, strValue, out tblItem);
                    if (tblItem.Rows.Count > 0)
                    {
                        if (strCond.Contains("iDetail"))
                        {
                            // For the "progress" report the raw reply and the parsed table are
                            // also kept in strRptModifyItem and dtClone.
                            if (g1AppCore.strSelRptId == "progress")
                            {
                                g1AppCore.strRptModifyItem = strReturn;
                                g1AppCore.dtClone = tblItem;
                            }
                            g1AppCore.dtRptItem = tblItem;
                        }
                        else
                        {
                            g1AppCore.dtRptList = tblItem;
                        }
                    }
                }
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }
        /// <summary>
        /// The only request helper here that takes ref3 from its caller; the other helpers route
        /// through it.
        /// </summary>
        public async static Task<string> trGetAdvCtrlFromServer(string strCond, string strRef3)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                vellaNix.strAction = g1AppCore.strAppMode + "CallG1AdvCtrl";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = strRef3;
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }


        /// <summary>
        /// "encrypt" selects one action and any other option the other. If strRef3 fails
        /// trBase64Check, no request is sent and an empty string is returned.
        /// </summary>
        public async static Task<string> trSetAdvtInfoToServer(string strOpt, string strRef3)
        {
            string strCond = string.Empty;

            string strReturn = string.Empty;
            if (strOpt == "encrypt")
            {
                strCond = "act=g1EncryptSet";
            }
            else
            {
                strCond = "act=g1CreateOnePayLink";
            }

            if (vellaNix.trBase64Check(strRef3))
            {
                strReturn = await trGetAdvCtrlFromServer(strCond, strRef3);
            }

            return strReturn;

        }

        /// <summary>
        /// The condition becomes
        /// "act=apkCtrlCheck;docId=&lt;ver&gt;;ordApp=&lt;type&gt;;name=&lt;app&gt;"; the online
        /// check happens inside trGetAdvCtrlFromServer.
        /// </summary>
        public async static Task<string> trGetAppUpgradeFromServer(string strVer, string strType, string strApp)
        {
            string strReturn = string.Empty;
            string strCond = string.Empty;
            string strMsg = string.Empty;

            List<string> lst = new List<string>();

            strMsg = "act=apkCtrlCheck";
            lst.Add(strMsg);
            strMsg = "docId=" + strVer;
            lst.Add(strMsg);
            strMsg = "ordApp=" + strType;
            lst.Add(strMsg);
            strMsg = "name=" + strApp;
            lst.Add(strMsg);

            if (lst.Count > 0)
            {
                strCond = String.Join(";", lst.ToArray());
            }

            if (!string.IsNullOrEmpty(strCond))
            {
                strReturn = await trGetAdvCtrlFromServer(strCond, "");
            }
            else
            {
                strReturn = "Error:Invalid string condition!";
            }
            return strReturn;
        }

        /// <summary>
        /// A reply containing "txnItem" is parsed, and the parse result, not the raw reply, is
        /// returned. Without that marker the raw reply is returned and no table changes.
        /// </summary>
        public async static Task<string> trGetMemberListInfoFromServer(string strCond)
        {
            string strReturn = string.Empty;
            string strValue = string.Empty;
            DataTable tblItem = new DataTable();

            if (isOnline())
            {
                vellaNix.strAction = g1AppCore.strAppMode + "GetProMemberList";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();

                strValue = "txnItem";
                if (strReturn.Contains(strValue))
                {
                    strReturn = vellaNix.trPutJsonIntoDataTableByL2(strReturn, strValue, out tblItem);
                    if (tblItem.Rows.Count > 0)
                    {
                        // With "targetId" the table is routed by which code the condition
                        // contains, checked in this order, with any other code going to
                        // dtMercInfo; without "targetId" it becomes the member list.
                        if (strCond.Contains("targetId"))
                        {
                            if (strCond.Contains("m100009"))
                            {
                                vellaNix.dtInfoG1 = tblItem;
                            }
                            else if (strCond.Contains("m100008"))
                            {
                                vellaNix.dtInfoDragon = tblItem;
                            }
                            else
                            {
                                vellaNix.dtMercInfo = tblItem;
                            }
                        }
                        else
                        {
                            vellaNix.dtProMemberList = tblItem;
                        }
                    }
                }
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }

        /// <summary>
        /// Uses "custPay" without the mode prefix and method "gid"; the amount is formatted with
        /// two decimals, so 5 gives "5.00" and 0.5 gives "0.50".
        /// </summary>
        public async static Task<string> trG1PayPayment(double dAmt, string strCond)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                vellaNix.strAction = "custPay";
                vellaNix.strMethod = "gid";
                vellaNix.strAmount = dAmt.ToString("#0.00");
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = string.Empty;
                vellaNix.strRef3 = string.Empty;
                strReturn = await vellaNix.trSendToG1Server();
                // Sets strMethod to "merc_midhid" after the send, so later requests use that
                // method; if the send throws, this line is skipped and "gid" remains.
                vellaNix.strMethod = "merc_midhid";
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }

        public async static Task<string> trGetFpxStatus(string strCond)
        {
            string strReturn = string.Empty;

            if (isOnline())
            {
                // FPX status request; the condition string identifies what to check.
                vellaNix.strAction = g1AppCore.strAppMode + "CheckFpxCardStatus";
                vellaNix.strRemark = strCond;
                vellaNix.strPItem = "";
                vellaNix.strRef3 = "";
                strReturn = await vellaNix.trSendToG1Server();
            }
            else
            {
                strReturn = "Error:Data connection not available.";
            }
            return strReturn;
        }

        /// <summary>
        /// Sends without an online check, with the item text Base64-encoded and iTimer passed to
        /// the send overload.
        /// </summary>
        public async static Task<string> trUpdatePaymentInfoToServer(string strPItem, string strRef3, int iTimer)
        {
            vellaNix.strAction = g1AppCore.strAppMode + "CallG1PosPayment";
            vellaNix.strRemark = "";
            vellaNix.strRef3 = strRef3;
            vellaNix.strPItem = vellaNix.trEncodeToBase64(strPItem);
            return await vellaNix.trSendToG1Server(iTimer);
        }

        public async static Task<string> trGetProductCondFromToServer(string strPItem, string strRef3, int iTimer)
        {
            // Same shape as the payment update, with the "CheckProductCond" action.
            vellaNix.strAction = g1AppCore.strAppMode + "CheckProductCond";
            vellaNix.strRemark = "";
            vellaNix.strRef3 = strRef3;
            vellaNix.strPItem = vellaNix.trEncodeToBase64(strPItem);
            return await vellaNix.trSendToG1Server(iTimer);
        }

        /// <summary>
        /// Needs exactly three fields, so an item text that itself contains "-;-" splits into more
        /// parts and the record reads as absent.
        /// </summary>
        public static Boolean isModifyRecord()
        {
            string strChk = string.Empty;
            string[] arr = new string[] { };

            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("modifyInfo"))
            {
                object id = new object();
                Xamarin.Forms.Application.Current.Properties.TryGetValue("modifyInfo", out id);

                strChk = id.ToString();
                if (strChk.Contains("-;-"))
                {
                    arr = strChk.Split(new[] { "-;-" }, StringSplitOptions.None);
                    if (arr.Length == 3)
                    {
                        g1AppCore.strRptModifyOldDocId = arr[0];
                        g1AppCore.strRptModifyOldTxnId = arr[1];
                        g1AppCore.strRptModifyItem = arr[2];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same write, save and read-back sequence as trUserRecordUpdate, but the three fields are
        /// stored as given, with no hashing.
        /// </summary>
        public async static Task<string> trModifyRecordUpdate(string strDocId, string strOldTxnId, string strItem)
        {
            string strInfo = string.Empty;
            string strReturn = string.Empty;

            try
            {
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("modifyInfo"))
                {
                    Xamarin.Forms.Application.Current.Properties.Remove("modifyInfo");
                }

                strInfo = strDocId + "-;-" + strOldTxnId + "-;-" + strItem;
                Xamarin.Forms.Application.Current.Properties.Add("modifyInfo", strInfo);
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();

                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("modifyInfo"))
                {
                    object id = new object();
                    Xamarin.Forms.Application.Current.Properties.TryGetValue("modifyInfo", out id);

                    if (strInfo == id.ToString())
                    {
                        strReturn = "OK: Modify record updated!";
                    }
                    else
                    {
                        strReturn = "Error: Failed to update modify record";
                    }
                }
                else
                {
                    strReturn = "Error: Failed to update modify record";
                }
            }
            catch (Exception)
            {
                strReturn = "Error: Unknown error to update modify record";
            }
            return strReturn;
        }

        /// <summary>
        /// An exact match returns without writing; any difference or an absent key rewrites the
        /// record.
        /// </summary>
        public async static Task<string> trModifyRecordCompare(string strDocId, string strOldTxnId, string strItem)
        {
            string strInfo = string.Empty;
            string strReturn = string.Empty;

            strInfo = strDocId + "-;-" + strOldTxnId + "-;-" + strItem;

            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("modifyInfo"))
            {
                object id = new object();
                Xamarin.Forms.Application.Current.Properties.TryGetValue("modifyInfo", out id);

                if (strInfo == id.ToString())
                {
                    strReturn = "OK: Same modify record!";
                }
                else
                {
                    strReturn = await g1DataSync.trModifyRecordUpdate(strDocId, strOldTxnId, strItem);
                }
            }
            else
            {
                strReturn = await g1DataSync.trModifyRecordUpdate(strDocId, strOldTxnId, strItem);
            }

            return strReturn;
        }

        /// <summary>
        /// On success also clears the old document and transaction ids in g1AppCore, while
        /// strRptModifyItem keeps its value.
        /// </summary>
        public static string trModifyRecordRemove()
        {
            string strReturn = string.Empty;


            try
            {
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("modifyInfo"))
                {
                    Xamarin.Forms.Application.Current.Properties.Remove("modifyInfo");
                }

                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("modifyInfo"))
                {
                    strReturn = "Error: Failed to remove modify record!";
                }
                else
                {
                    g1AppCore.strRptModifyOldDocId = string.Empty;
                    g1AppCore.strRptModifyOldTxnId = string.Empty;
                    strReturn = "OK: modify record removed!";
                }
            }
            catch (Exception)
            {
                strReturn = "Error: Unknown error to remove modify record";
            }
            return strReturn;
        }
    }
}

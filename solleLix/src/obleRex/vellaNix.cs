/*
 * Keeps the app's session and profile values in shared static properties and exchanges them with a
 * remote server as pipe-separated key:value text. Callers reset the fields with
 * trLoadDefaultVariable, set strAction, strMethod and whatever fields the request needs, then call
 * trSendToG1Server. It builds the text with trPreparePostData and posts it Base64-encoded under
 * the form key mivanor through trWebPost and trSendPostAct. A reply with that prefix is decoded,
 * and for selected actions it goes to trParseWebReturnData, which writes values back into the same
 * static fields, or to trParseDataToList, which fills strListData. The remaining helpers turn JSON
 * replies into DataTables, search and reshape those tables, handle Base64 images, and build order
 * ids and address text.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;


namespace obleRex
{
    /// <summary>
    /// Every member is static, so the class is one store per process: every page that reads or
    /// writes these properties sees the same values, and one request's fields stay set for the next
    /// until a reset method clears them.
    /// </summary>
    public class vellaNix
    {
        /// <summary>
        /// trWebPost overwrites strReturn with the last reply after decoding. trSendPostAct,
        /// trWebPostWin and several parsers declare locals or parameters named strReturn or
        /// strInput, which hide these properties inside those methods, so those methods leave the
        /// properties untouched.
        /// </summary>
        public static string strOutput { get; set; }
        public static string strInput { get; set; }
        public static string strReturn { get; set; }

        public static char [] sep = new char [] { '\n' };
        /// <summary>
        /// Holds the literal text "format":"json", quotes included, which is how that pair appears
        /// inside a JSON object.
        /// </summary>
        public static string strJsonCond = "\"format\":\"json\"";

        /// <summary>
        /// trParseDataToList replaces strListData with a new list, and trParseProductDataToList
        /// clears and refills it. It is null until trLoadDefaultVariable assigns an empty list, so
        /// calling trParseProductDataToList before that throws NullReferenceException.
        /// </summary>
        public static List<string> strListData { get; set; }
        public static List<string> strListAction{ get; set; }

        public static string strG1PosUserId { get; set; }
        public static string strG1PosUserName { get; set; }
        public static string strG1PosUserPass { get; set; }
        public static string strG1PosUserLevel { get; set; }
        public static string strG1PosCurTable { get; set; }

        /// <summary>
        /// Static initializers run once, in textual order, when the class is first used. strUrl,
        /// strUrlDateTime, strUrlFpx and strUrlCc are therefore built from the value strServerUrl
        /// has at that moment. Assigning strServerUrl later does not change them, so each one must
        /// be reassigned to move it.
        /// </summary>
        public static string strServerUrl { get; set; } = "https://www.shop-server.example/cgi-bin/";
        /// <summary>
        /// This is the endpoint both trSendToG1Server and trSendToG1ServerWin post to.
        /// </summary>
        public static string strUrl = strServerUrl + "oneCore69.cgi";
        public static string strUrlDateTime = strServerUrl + "getServerTime.cgi";
        public static string strUrlFpx { get; set; } = strServerUrl + "g1PayFpx.cgi";
        public static string strUrlCc { get; set; } = strServerUrl + "g1PayCc.cgi";
        public static string strUrlPayLink { get; set; } = "https://www.company-site.example/cgi-bin/onePayCore.cgi";

        public static string strUrlFpxPost { get; set; } = string.Empty;
        public static string strUrlCcPost { get; set; } = string.Empty;

        public static string strUrlG1 { get; set; } = "https://www.company-site.example";
        /// <summary>
        /// trPreparePostData sends strCCode as cCode in every request, even when every other
        /// optional field is empty.
        /// </summary>
        public static string strCCode { get; set; } = "g0001";
        /// <summary>
        /// These four paths are fixed at class initialization from strUrlG1 and strCCode. Changing
        /// strCCode at run time alters the cCode sent in each post but not these paths.
        /// </summary>
        public static string strUrlBanner = strUrlG1 + "/oneBizSuit/" + strCCode + "/oneStation/banner/";
        public static string strUrlInfo = strUrlG1 + "/oneBizSuit/" + strCCode + "/oneStation/info/";
        public static string strUrlMain = strUrlG1 + "/oneBizSuit/" + strCCode + "/oneStation/main/";
        public static string strUrlService = strUrlG1 + "/oneBizSuit/" + strCCode + "/oneStation/services/index.cgi";

        /// <summary>
        /// strAction selects the server operation. It also decides, in trSendToG1Server and
        /// trSendToG1ServerWin, which parser handles the reply. strMode is reset alongside these
        /// fields but is not part of the post text.
        /// </summary>
        public static string strMode { get; set; }
        public static string strMethod { get; set; }
        public static string strAction { get; set; }
        /// <summary>
        /// trPreparePostData tests strMercId, strMercPass and strMercHid with .Length, so they must
        /// be non-null before a request is built; trLoadDefaultG1Access sets them to empty.
        /// trParseMercInfoIntoDataTable also compares strMercId with the gId in a merchant-info
        /// reply.
        /// </summary>
        public static string strMercId { get; set; }
        public static string strMercPass { get; set; }
        public static string strMercHid { get; set; }

        /// <summary>
        /// Each user field is sent only when non-empty. trParseWebReturnData overwrites it only
        /// when the reply carries a non-empty value for its key, so a value from an earlier login
        /// survives a reply that leaves it out.
        /// </summary>
        public static string strUserId { get; set; }
        public static string strUserPass { get; set; }
        public static string strUserHid { get; set; }
        public static string strUserRfid { get; set; }
        public static string strUserIc { get; set; }
        public static string strUserSn { get; set; }
        public static string strUserG1No { get; set; }
   
        public static string strPItem { get; set; }
        public static string strAmount { get; set; }
        public static string strGps { get; set; }
        public static string strRemark { get; set; }

        /// <summary>
        /// Most profile fields have a key in both trPreparePostData and trParseWebReturnData, but
        /// key names differ from property names in places: strPostCode travels as addPostCode,
        /// strCAddLine1 as addCLine1 and strAgentG1Code as agentG1No.
        /// </summary>
        public static string strNameFirst { get; set; }
        public static string strNameMiddle { get; set; }
        public static string strNameLast { get; set; }
        /// <summary>
        /// trPreparePostData strips hyphens from strAgentIc in place, so after a request this
        /// property holds the hyphen-free form.
        /// </summary>
        public static string strAgentIc { get; set; }
        public static string strGender { get; set; }
        public static string strMarriedStatus { get; set; }
        public static string strAddLine1 { get; set; }
        public static string strAddLine2 { get; set; }
        public static string strPostCode { get; set; }
        public static string strCity { get; set; }
        public static string strState { get; set; }
        public static string strCountry { get; set; }
        public static string strEmail { get; set; }
        public static string strHp1 { get; set; }
        public static string strHp2 { get; set; }
        public static string strTel { get; set; }
        public static string strWhatsapp { get; set; }
        public static string strWechat { get; set; }
        public static string strMessenger { get; set; }
        public static string strLicenseNo { get; set; }
        public static string strCarType { get; set; }
        public static string strCarNo { get; set; }
        public static string strBankName { get; set; }
        public static string strBankAccName { get; set; }
        public static string strBankAccNo { get; set; }
        public static string strPhotoAgent { get; set; }
        public static string strPhotoQr { get; set; }
        public static string strPhotoIc { get; set; }
        public static string strCompany { get; set; }
        public static string strRegNo { get; set; }
        public static string strCAddLine1 { get; set; }
        public static string strCAddLine2 { get; set; }
        public static string strCPostCode { get; set; }
        public static string strCCity { get; set; }
        public static string strCState { get; set; }
        public static string strCCountry { get; set; }

        public static string strAgentId { get; set; }
        public static string strAgentPass { get; set; }
        public static string strAgentCardNo { get; set; }
        public static string strAgentRfid { get; set; }
        public static string strAgentG1Code { get; set; }
        public static string strAgentStatus { get; set; }
        public static string strAgentGroup { get; set; }
        public static string strAgentHid { get; set; }
        public static string strReferBy { get; set; }
        public static string strApproveBy { get; set; }
        public static string strRef3 { get; set; }
        public static string strPoiName { get; set; }
 
        public static bool boolChkIn { get; set; }
        public static bool boolChkOut { get; set; }
        public static string strChkInGps { get; set; }
        public static string strChkOutGps { get; set; }
        public static string strGpsCoorNow { get; set; }
        public static bool boolGeoCoorReady { get; set; }

        public static string strItem { get; set; }
        public static string strHidUser { get; set; }
        public static string strUser { get; set; }
        public static string strUserInfo { get; set; }
        public static string strPass { get; set; }
        public static string strBalance { get; set; }
        public static string strLevel { get; set; }

        public static string strHP { get; set; }

        public static int intPropListCur { get; set; }
        public static List<string> strPropList { get; set; }
        public static List<string> strContactList { get; set; }

        /// <summary>
        /// Each table starts as an empty DataTable with no columns. trParseMercInfoIntoDataTable
        /// clears dtMercInfo and, on success, replaces it with a new instance, so code holding the
        /// old reference keeps the cleared table.
        /// </summary>
        public static DataTable dtMercInfo { get; set; } = new DataTable();
        public static DataTable dtCustInfo { get; set; } = new DataTable();
        public static DataTable dtQrScanInfo { get; set; } = new DataTable();
        public static DataTable dtMercNow { get; set; } = new DataTable();
        public static DataTable dtMercSetup { get; set; } = new DataTable();
        public static DataTable dtMercAdv { get; set; } = new DataTable();
        public static DataTable dtInfoG1 { get; set; } = new DataTable();
        public static DataTable dtInfoDragon { get; set; } = new DataTable();
        public static DataTable dtInfoUser { get; set; } = new DataTable();
        public static DataTable dtInfoMerc { get; set; } = new DataTable();
        /// <summary>
        /// strProListData has no initializer, so it is null until assigned.
        /// trParseProductListDataToList calls Clear on it first and throws NullReferenceException
        /// while it is null.
        /// </summary>
        public static List<string> strProListData { get; set; }

        public static DataTable dtReportItem { get; set; } = new DataTable();
        public static DataTable dtReportOrder { get; set; } = new DataTable();
        public static DataTable dtReportEwallet { get; set; } = new DataTable();
        public static DataTable dtReportCc { get; set; } = new DataTable();
        public static DataTable dtReportType { get; set; } = new DataTable();

        public static DataTable dtProMemberList { get; set; } = new DataTable();
        public static DataTable dtProOwnerList { get; set; } = new DataTable();
        public static DataTable dtProNewsList{ get; set; } = new DataTable();
        public static DataTable dtProductList { get; set; } = new DataTable();
        public static DataRow drProMember { get; set; } = null;
        /// <summary>
        /// strCatListData likewise starts null, and trParseCategoryListDataToList calls Clear on it
        /// before anything else.
        /// </summary>
        public static List<string> strCatListData { get; set; }

        public static DataTable dtCartErrItem { get; set; } = new DataTable();
        /// <summary>
        /// A colour string in #RRGGBB hex form.
        /// </summary>
        public static string strTopBarColour = "#1B3147";

        /// <summary>
        /// Resets the session for a new user or request. It gives strListData, strPropList and
        /// strContactList new empty lists and runs the three field resets, so every string the post
        /// builder reads is empty rather than null. The DataTables, strProListData and
        /// strCatListData are left as they are. It must run before the first trPreparePostData,
        /// whose merchant checks read .Length and would throw on null.
        /// </summary>
        public static void trLoadDefaultVariable()
        {
            strInput = string.Empty;
            strOutput = string.Empty;
            strListData = new List<string>();

            trLoadDefaultG1Access();
            trLoadDefaultG1Profile();
            trLoadDefaultG1Pay();

            strPropList = new List<string>();
            strContactList = new List<string>();
        }

        /// <summary>
        /// Clearing the merchant fields here is what lets trPreparePostData call .Length on them.
        /// strAction and strMethod become empty, and trPreparePostData still sends them as "act:"
        /// and "method:" with nothing after the colon.
        /// </summary>
        public static void trLoadDefaultG1Access()
        {
            strMode = string.Empty;
            strMethod = string.Empty;
            strAction = string.Empty;

            strMercId = string.Empty;
            strMercPass = string.Empty;
            strMercHid = string.Empty;

            strUserId = string.Empty;
            strUserPass = string.Empty;
            strUserHid = string.Empty;
            strUserRfid = string.Empty;
            strUserIc = string.Empty;
            strUserSn = string.Empty;
            strUserG1No = string.Empty;

            strG1PosUserId = string.Empty;
            strG1PosUserName = string.Empty;
            strG1PosUserPass = string.Empty;
            strG1PosUserLevel = string.Empty;
        } // end of trLoadDefaultG1Access

        /// <summary>
        /// strRemark and strGps are cleared here as well as in trLoadDefaultG1Pay, so either reset
        /// on its own drops them from the next post.
        /// </summary>
        public static void trLoadDefaultG1Profile()
        {
            strNameFirst = string.Empty;
            strNameMiddle = string.Empty;
            strNameLast = string.Empty;

            strAgentIc = string.Empty;
            strGender = string.Empty;
            strMarriedStatus = string.Empty;
            strAddLine1 = string.Empty;
            strAddLine2 = string.Empty;
            strPostCode = string.Empty;
            strCity = string.Empty;
            strState = string.Empty;
            strCountry = string.Empty;
            strEmail = string.Empty;           
            strHp1 = string.Empty;
            strHp2 = string.Empty;
            strTel = string.Empty;
            strWhatsapp = string.Empty;
            strWechat = string.Empty;
            strMessenger = string.Empty;
            strLicenseNo = string.Empty;
            strCarType = string.Empty;
            strCarNo = string.Empty;
            strBankName = string.Empty;
            strBankAccName = string.Empty;
            strBankAccNo = string.Empty;
            strPhotoAgent = string.Empty;
            strPhotoQr = string.Empty;
            strPhotoIc = string.Empty;
            strCompany = string.Empty;
            strRegNo = string.Empty;
            strCAddLine1 = string.Empty;
            strCAddLine2 = string.Empty;
            strCPostCode = string.Empty;
            strCCity = string.Empty;
            strCState = string.Empty;
            strCCountry = string.Empty;

            strAgentId = string.Empty;
            strAgentPass = string.Empty;
            strAgentCardNo = string.Empty;
            strAgentRfid = string.Empty;
            strAgentG1Code = string.Empty;
            strAgentStatus = string.Empty;
            strAgentGroup = string.Empty;
            strAgentHid = string.Empty;
            strRef3 = string.Empty;
            strReferBy = string.Empty;
            strApproveBy = string.Empty;

            strRemark = string.Empty;
            strGps = string.Empty;
            strPoiName = string.Empty;
        } // end of trLoadDefaultG1Profile

        /// <summary>
        /// Clears only the payment fields. Item and amount values from an earlier payment are then
        /// not resent, while credentials and profile fields stay as they were.
        /// </summary>
        public static void trLoadDefaultG1Pay()
        {
            strPItem = string.Empty;
            strAmount = string.Empty;
            strRemark = string.Empty;
            strGps = string.Empty;
        } // end of trLoadDefaultG1Pay

        /// <summary>
        /// Builds the request text in a fixed key order. act, method and cCode always appear, even
        /// when empty; every other field appears only when it holds text. Pairs are written as
        /// key:value and joined with '|'. For example, strAction "custInfo", strMethod "get" and
        /// strUserId "u1", with all else empty, give "act:custInfo|method:get|cCode:g0001|uId:u1".
        /// No escaping is applied, so a value containing '|' or ':' cannot be separated again when
        /// the same format is split by trParseWebReturnData.
        /// </summary>
        public static string trPreparePostData()
        {
            string strPost = string.Empty;
            string strTemp = string.Empty;
            List<string> strPostList = new List<string>();

            strPostList.Add("act:" + strAction);
            strPostList.Add("method:" + strMethod);
            strPostList.Add("cCode:" + strCCode);

            strTemp = strMercId;
            // The merchant fields are tested with .Length instead of IsNullOrEmpty, so a null here
            // throws NullReferenceException. The user and profile fields below skip null without
            // error.
            if (strTemp.Length > 0)
            {
                strPostList.Add("mId:" + strTemp);
            }

            strTemp = strMercPass;
            if (strTemp.Length > 0)
            {
                strPostList.Add("mPass:" + strTemp);
            }

            strTemp = strMercHid;
            if (strTemp.Length > 0)
            {
                strPostList.Add("mHid:" + strTemp);
            }

            strTemp = strUserId;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("uId:" + strTemp);
            }

            strTemp = strUserPass;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("uPass:" + strTemp);
            }

            strTemp = strUserHid;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("uHid:" + strTemp);
            }

            strTemp = strUserRfid;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("uRfid:" + strTemp);
            }

            strTemp = strUserIc;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("uIc:" + strTemp);
            }

            strTemp = strUserSn;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("uSn:" + strTemp);
            }

            strTemp = strUserG1No;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("uG1No:" + strTemp);
            }

            strTemp = strPItem;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("pItem:" + strTemp);
            }

            strTemp = strAmount;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("amount:" + strTemp);
            }

            strTemp = strRemark;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("remark:" + strTemp);
            }

            strTemp = strGps;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("gps:" + strTemp);
            }

            strTemp = strNameFirst;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("nameFirst:" + strTemp);
            }

            strTemp = strNameMiddle;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("nameMiddle:" + strTemp);
            }

            strTemp = strNameLast;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("nameLast:" + strTemp);
            }

            strTemp = strAgentIc;
            if (!string.IsNullOrEmpty(strTemp))
            {
                // compatible with ic number from display to ic num only
                strAgentIc = strAgentIc.Replace("-", "");
                strAgentIc = strAgentIc.Replace("-", "");
                // The hyphen removal writes back to strAgentIc itself, so the shared property
                // changes as a side effect: "12-34-56" is both sent and kept as "123456".
                strPostList.Add("agentIc:" + strAgentIc);
            }

            strTemp = strGender;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("gender:" + strTemp);
            }

            strTemp = strMarriedStatus;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("marriedStatus:" + strTemp);
            }

            strTemp = strAddLine1;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addLine1:" + strTemp);
            }

            strTemp = strAddLine2;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addLine2:" + strTemp);
            }

            strTemp = strPostCode;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addPostCode:" + strTemp);
            }

            strTemp = strState;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addState:" + strTemp);
            }

            strTemp = strCountry;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addCountry:" + strTemp);
            }

            strTemp = strEmail;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("email:" + strTemp);
            }

            strTemp = strHp1;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("hp1:" + strTemp);
            }

            strTemp = strHp2;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("hp2:" + strTemp);
            }

            strTemp = strTel;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("tel:" + strTemp);
            }

            strTemp = strWhatsapp;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("whatsapp:" + strTemp);
            }

            strTemp = strWechat;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("wechat:" + strTemp);
            }

            strTemp = strMessenger;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("messenger:" + strTemp);
            }

            strTemp = strLicenseNo;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("licenseNo:" + strTemp);
            }

            strTemp = strCarType;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("carType:" + strTemp);
            }

            strTemp = strCarNo;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("carNo:" + strTemp);
            }

            strTemp = strBankName;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("bankName:" + strTemp);
            }

            strTemp = strBankAccName;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("bankAccName:" + strTemp);
            }

            strTemp = strBankAccNo;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("bankAccNo:" + strTemp);
            }

            strTemp = strPhotoAgent;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("photoAgent:" + strTemp);
            }

            strTemp = strPhotoQr;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("photoQr:" + strTemp);
            }

            strTemp = strPhotoIc;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("photoIc:" + strTemp);
            }

            strTemp = strCompany;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("company:" + strTemp);
            }

            strTemp = strRegNo;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("regNo:" + strTemp);
            }

            strTemp = strCAddLine1;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addCLine1:" + strTemp);
            }

            strTemp = strCAddLine2;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addCLine2:" + strTemp);
            }

            strTemp = strCPostCode;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addCPostCode:" + strTemp);
            }

            strTemp = strCState;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addCState:" + strTemp);
            }

            strTemp = strCCountry;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("addCCountry:" + strTemp);
            }

            strTemp = strAgentId;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("agentId:" + strTemp);
            }

            strTemp = strAgentPass;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("agentPass:" + strTemp);
            }

            strTemp = strAgentCardNo;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("agentCardNo:" + strTemp);
            }

            strTemp = strAgentRfid;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("agentRfid:" + strTemp);
            }

            strTemp = strAgentG1Code;
            if (!string.IsNullOrEmpty(strTemp))
            {
                // The key is agentG1No although the property is strAgentG1Code.
                // trParseWebReturnData reads the same key back into strAgentG1Code.
                strPostList.Add("agentG1No:" + strTemp);
            }

            strTemp = strAgentHid;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("agentHid:" + strTemp);
            }

            strTemp = strAgentGroup;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("agentGroup:" + strTemp);
            }

            strTemp = strAgentStatus;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("agentStatus:" + strTemp);
            }

            strTemp = strReferBy;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("referBy:" + strTemp);
            }

            strTemp = strApproveBy;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("approveBy:" + strTemp);
            }

            strTemp = strRef3;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("ref3:" + strTemp);
            }

            strTemp = strPoiName;
            if (!string.IsNullOrEmpty(strTemp))
            {
                strPostList.Add("poiName:" + strTemp);
            }

            // string.Join puts '|' only between pairs, so the text starts with "act:" and ends
            // with the value of the last non-empty field.
            strPost = string.Join("|", strPostList.ToArray());

            return strPost;
        } // end of trPreparePostData

        /// <summary>
        /// Uses a 60-second timeout. trSendPostAct raises any value below 15 to 15 seconds.
        /// </summary>
        public static async Task<string> trSendToG1Server()
        {
            return await trSendToG1Server(60);
        }

        /// <summary>
        /// Runs one round trip. It builds the post text, stores it in g1AppCore.strPostAct and
        /// posts it to strUrl. For selected actions it replaces the reply with a parser's status
        /// message. trWebPost blocks, so the returned task is already complete and the calling
        /// thread waits for the network. The result is one of three things: the decoded reply, an
        /// Error message from the transport, or a parser status such as "Done: Parse 5 items!".
        /// </summary>
        public static async Task<string> trSendToG1Server(int intTimeout)
        {
            string strPost = string.Empty;
            // g1AppCore.strPostAct is emptied first so that, if trPreparePostData throws on a null
            // merchant field, it does not keep the previous request's text.
            g1AppCore.strPostAct = string.Empty;
            strPost = trPreparePostData();

            g1AppCore.strPostAct = strPost;

            strPost = trWebPost(strUrl, strPost, intTimeout);

            // A reply containing the word Error anywhere, including the transport's own failure
            // messages, is returned untouched, and no static field or list is updated.
            if (strPost.Contains("Error") == false)
            {
                // custInfo, custInfoByIc, mercGetAgentProfile and mercUpdateAgentProfile replies
                // are key:value text that trParseWebReturnData copies into the static fields. The
                // caller then receives "Done: Parse N items!" instead of the reply itself.
                if (strAction == "custInfo")
                {
                    strPost = trParseWebReturnData(strPost);
                }
                else if (strAction == "custInfoByIc")
                {
                    strPost = trParseWebReturnData(strPost);
                }
                else if (strAction == "custVerify")
                {
                    // do nothing
                }
                else if (strAction == "custCheck")
                {
                    // do nothing
                }
                else if (strAction == "custTimeIn")
                {
                    // do nothing
                }
                else if (strAction == "custTimeOut")
                {
                    // do nothing
                }
                else if (strAction == "custTimeInByOutlet")
                {
                    // do nothing
                }
                else if (strAction == "custTimeOutByOutlet")
                {
                    // do nothing
                }
                else if (strAction == "custTimeReport")
                {
                    // do nothing
                }
                else if (strAction == "custSalesReward")
                {
                    // do nothing
                }
                else if (strAction == "custSalesReport")
                {
                    // do nothing
                }                
                else if (strAction == "custUploadGetMercProductList")
                {
                    // do nothing
                }
                else if (strAction == "custTaskReportApp")
                {
                    // do nothing
                }
                else if (strAction == "custGetMercProductDb")
                {
                    // The product, config and sales-order actions carry a data: line that
                    // trParseDataToList splits into strListData, and the caller gets its status
                    // message. Every other action, listed here or not, returns the raw reply.
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "custGetMercProductList")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "custGetSalesOrderInfo")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "custGetInvoiceInfo")
                {
                    // do nothing
                }
                else if (strAction == "custUploadOrderData")
                {
                    // do nothing
                }

                else if (strAction == "mercVerifyIdPass")
                {
                    // do nothing
                }
                else if (strAction == "mercGetAgentList")
                {
                    // do nothing
                }
                else if (strAction == "mercSalesReportApp")
                {
                    // do nothing
                }
                else if (strAction == "mercGetMercConfigDb")
                {
                    strPost = trParseDataToList(strPost);
                }

                else if (strAction == "mercGetMercProductDb") 
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "mercGetMercProductList")
                {
                    // do nothing
                }
                else if (strAction == "mercGetSalesOrderInfo")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "mercGetInvoiceInfo")
                {
                    // do nothing
                }
                else if (strAction == "mercUploadOrderData")
                {
                    // do nothing
                }
                else if (strAction == "mercCreateAgentProfile")
                {
                    // do nothing
                }
                else if (strAction == "mercCreateAgentDatabase")
                {
                    // do nothing
                }
                else if (strAction == "mercGetAgentProfile")
                {
                    strPost = trParseWebReturnData(strPost);
                }
                else if (strAction == "mercUpdateAgentProfile")
                {
                    strPost = trParseWebReturnData(strPost);
                }
                else if (strAction == "custAccVerify")
                {
                    // do nothing
                }
                else if (strAction == "custReqResetPass")
                {
                    // do nothing
                }
                else
                {
                    // do nothing
                }
            }

            // The branches only reassign strPost, so strAction has been read before
            // trParseWebReturnData can overwrite it from an act key in the reply.
            return strPost;
        } // end of trSendToG1Server

        /// <summary>
        /// Sends through trSendPostAct. When the reply starts with mivanor, it decodes the Base64
        /// text between the first and second colon; any text after a second colon is ignored. Other
        /// replies, including Error messages, pass through unchanged, and the result is also stored
        /// in the static strReturn. Neither failure below is caught here: a prefixed reply with no
        /// colon throws IndexOutOfRangeException at the index, and malformed Base64 makes
        /// trDecodeFromBase64 throw FormatException.
        /// </summary>
        public static string trWebPost(string strUri, string strPost, int timeout)
        {
            strReturn = string.Empty;
            strReturn = trSendPostAct(strUri, strPost, timeout);
            if (strReturn.StartsWith("mivanor") ==  true)
            {
                strReturn = trDecodeFromBase64(strReturn.Split(':')[1]);
            }
            return strReturn;
        } // end of trWebPost

        /// <summary>
        /// Posts the Base64 form of strPost as the single form field mivanor and returns the
        /// response body undecoded; trWebPost does the decoding. The timeout is given in seconds,
        /// raised to at least 15 and converted to milliseconds for WebRequest.Timeout: 10 becomes
        /// 15000 and 60 becomes 60000. Every exception, including HTTP error statuses, which
        /// GetResponse reports as WebException, is turned into a fixed message starting with Error.
        /// </summary>
        public static string trSendPostAct(string strUri, string strPost, int timeout)
        {
            string strReturn = string.Empty;
            string strInput = string.Empty;

            if (timeout < 15)
            {
                timeout = 15;
            }
            timeout *= 1000;

            // After Base64 the body holds only letters, digits, '+', '/' and '=', so the '|' and
            // ':' separators and any multi-byte UTF-8 characters travel inside that alphabet.
            strPost = trEncodeToBase64(strPost);

            strInput = "mivanor=" + strPost;
            try
            {
                WebRequest request = WebRequest.Create(strUri);
                request.Method = "POST";
                request.Timeout = timeout;

                byte[] req = Encoding.UTF8.GetBytes(strInput);
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must equal the number of bytes written, so it is taken from the
                // UTF-8 byte array rather than the string length.
                request.ContentLength = req.Length;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(req, 0, req.Length);
                // Closing the request stream ends the body. GetResponse is called only after that.
                requestStream.Close();

                // The using blocks close the response and reader even if ReadToEnd throws; the
                // exception then reaches the catch below.
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    strReturn = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // Because this text starts with Error, trSendToG1Server skips all reply parsing
                // for it.
                strReturn = "Error: Server connection timeout! Please check your connection!";
            }

            return strReturn;
        } // end of trSendPostAct

        /// <summary>
        /// Sends the same request as trSendPostAct but through HttpClient. FormUrlEncodedContent
        /// URL-encodes the Base64 value, so '+', '/' and '=' arrive escaped. Only
        /// HttpRequestException is caught. A non-success status, raised by EnsureSuccessStatusCode,
        /// therefore yields the Error text, while a timeout, which HttpClient reports as
        /// TaskCanceledException, reaches the caller. The reply is returned undecoded.
        /// </summary>
        public static async Task<string> trSendPostActOld(string strUri, string strPost, int timeout)
        {
            string strReturn = string.Empty;

            if (timeout < 15)
            {
                timeout = 15;
            }
            timeout *= 1000;

            try
            {
                List<KeyValuePair<string, string>> PostData = new List<KeyValuePair<string, string>>();

                strPost = trEncodeToBase64(strPost);
                PostData.Add(new KeyValuePair<string, string>("mivanor", strPost));
                HttpContent q = new FormUrlEncodedContent(PostData);

                var client = new HttpClient();
                client.Timeout = TimeSpan.FromMilliseconds(timeout);
                HttpResponseMessage r = await client.PostAsync(strUri, q);
                r.EnsureSuccessStatusCode();
                strReturn = await r.Content.ReadAsStringAsync();
                client.Dispose();
            }
            catch (HttpRequestException)
            {
                strReturn = "Error: Please try later !";
            }

            return strReturn;
        } // end of trSendPostActOld

        /// <summary>
        /// Like trSendPostAct, except that the body is the bare Base64 text with no mivanor= key
        /// and the error text differs. The request runs synchronously inside the method, so the
        /// returned task is already complete, and the reply is returned undecoded.
        /// </summary>
        public static async Task<string> trSendPostAct2(string strUri, string strPost, int timeout)
        {
            string strReturn = string.Empty;

            if (timeout < 15)
            {
                timeout = 15;
            }
            timeout *= 1000;

            strPost = trEncodeToBase64(strPost);

            try
            {
                WebRequest request = WebRequest.Create(strUri);
                request.Method = "POST";
                request.Timeout = timeout;

                byte[] req = Encoding.UTF8.GetBytes(strPost);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = req.Length;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(req, 0, req.Length);
                requestStream.Close();

                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    strReturn = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                strReturn = "Error: Please try later !";
            }

            return strReturn;
        } // end of trSendPostAct2

        /// <summary>
        /// A fixed-timeout counterpart of trWebPost, used by trSendToG1ServerWin. It builds the
        /// mivanor= body itself, posts through trSendPostActWin and decodes a mivanor-prefixed
        /// reply the same way, with the same exceptions on a prefix with no colon or on bad Base64.
        /// Its strUrl and strInput parameters and its local strReturn hide the static members of
        /// those names. Unlike trWebPost, it therefore leaves the static strReturn unchanged and
        /// posts to whatever URL it is given.
        /// </summary>
        public static string trWebPostWin(string strUrl, string strInput)
        {
            string strReturn = string.Empty;
            string strPost = string.Empty;

            strPost = "mivanor=" + trEncodeToBase64(strInput);
            strReturn = trSendPostActWin(strUrl, strPost);
            if (strReturn.StartsWith("mivanor") == true)
            {
                strReturn = trDecodeFromBase64(strReturn.Split(':')[1]);
            }
            return strReturn;
        } // end of trWebPostWin

        /// <summary>
        /// Posts postData exactly as given, already in form layout, with a fixed 30-second timeout.
        /// On any exception the message appends ex.ToString(), so the caller sees the exception
        /// type, message and stack trace after the Error text.
        /// </summary>
        public static string trSendPostActWin(string webUri, string postData)
        {
            string strReceiveStr = string.Empty;

            try
            {
                WebRequest request = WebRequest.Create(webUri);
                request.Method = "POST";
                request.Timeout = 30000;

                byte[] req = System.Text.Encoding.UTF8.GetBytes(postData);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = req.Length;

                Stream requestStream = request.GetRequestStream();
                requestStream.Write(req, 0, req.Length);
                requestStream.Close();

                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                strReceiveStr = reader.ReadToEnd();

                reader.Close();
                responseStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                strReceiveStr = "Error: check your connection!" + ex.ToString();
            }

            return strReceiveStr;
        } // end of trSendPostActWin


        /// <summary>
        /// A synchronous version of trSendToG1Server. It builds the same post text and handles
        /// replies the same way, but posts through trWebPostWin with its fixed 30-second timeout
        /// and does not set g1AppCore.strPostAct. Its branch list adds mercGetMercSetupDb and lacks
        /// custAccVerify and custReqResetPass. Those branches do nothing and unlisted actions fall
        /// to the empty else, so the results match.
        /// </summary>
        public static string trSendToG1ServerWin()
        {
            string strPost = string.Empty;

            strPost = trPreparePostData();
            strPost = trWebPostWin(strUrl, strPost);

            if (strPost.Contains("Error") == false)
            {
                if (strAction == "custInfo")
                {
                    strPost = trParseWebReturnData(strPost);
                }
                else if (strAction == "custInfoByIc")
                {
                    strPost = trParseWebReturnData(strPost);
                }
                else if (strAction == "custVerify")
                {
                    // do nothing
                }
                else if (strAction == "custCheck")
                {
                    // do nothing
                }
                else if (strAction == "custTimeIn")
                {
                    // do nothing
                }
                else if (strAction == "custTimeOut")
                {
                    // do nothing
                }
                else if (strAction == "custTimeInByOutlet")
                {
                    // do nothing
                }
                else if (strAction == "custTimeOutByOutlet")
                {
                    // do nothing
                }
                else if (strAction == "custTimeReport")
                {
                    // do nothing
                }
                else if (strAction == "custSalesReward")
                {
                    // do nothing
                }
                else if (strAction == "custSalesReport")
                {
                    // do nothing
                }
                else if (strAction == "custUploadGetMercProductList")
                {
                    // do nothing
                }
                else if (strAction == "custTaskReportApp")
                {
                    // do nothing
                }
                else if (strAction == "custGetMercProductDb")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "custGetMercProductList")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "custGetSalesOrderInfo")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "custGetInvoiceInfo")
                {
                    // do nothing
                }
                else if (strAction == "custUploadOrderData")
                {
                    // do nothing
                }

                else if (strAction == "mercVerifyIdPass")
                {
                    // do nothing
                }
                else if (strAction == "mercGetAgentList")
                {
                    // do nothing
                }
                else if (strAction == "mercSalesReportApp")
                {
                    // do nothing
                }
                else if (strAction == "mercGetMercSetupDb")
                {
                    // do nothing
                }
                else if (strAction == "mercGetMercConfigDb")
                {
                    strPost = trParseDataToList(strPost);
                }

                else if (strAction == "mercGetMercProductDb")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "mercGetMercProductList")
                {
                    // do nothing
                }
                else if (strAction == "mercGetSalesOrderInfo")
                {
                    strPost = trParseDataToList(strPost);
                }
                else if (strAction == "mercGetInvoiceInfo")
                {
                    // do nothing
                }
                else if (strAction == "mercUploadOrderData")
                {
                    // do nothing
                }
                else if (strAction == "mercCreateAgentProfile")
                {
                    // do nothing
                }
                else if (strAction == "mercCreateAgentDatabase")
                {
                    // do nothing
                }
                else if (strAction == "mercGetAgentProfile")
                {
                    strPost = trParseWebReturnData(strPost);
                }
                else if (strAction == "mercUpdateAgentProfile")
                {
                    strPost = trParseWebReturnData(strPost);
                }
               else
                {
                   // do nothing
                }
            }

            return strPost;
        } // end of trSendToG1ServerWin


        /// <summary>
        /// Reads the same key:value|key:value text that trPreparePostData writes and copies each
        /// known key's value into its static property. Names and values are trimmed. A segment is
        /// used only when it splits into exactly two parts on ':'. A value containing a colon, such
        /// as a clock time, is dropped, and a segment without a colon is ignored. Empty values and
        /// unknown keys leave properties unchanged. The count covers every segment: "uId: u1
        /// |x|nameFirst:Ann" sets strUserId to "u1" and strNameFirst to "Ann", and returns "Done:
        /// Parse 3 items!".
        /// </summary>
        public static string trParseWebReturnData(string strInput)
        {
            string strReturn = string.Empty;
            string strName = string.Empty;
            string strValue = string.Empty;

            string[] main = new string[] { };
            string[] data = new string[] { };

            main = strInput.Split('|');
            if (main.Length > 0)
            {
                strReturn = "Done: Parse " + main.Length.ToString() + " items!";

                for (int i = 0; i < main.Length; i++)
                {
                    data = main[i].Split(':');
                    if (data.Length == 2)
                    {
                        strName = trTrimSpc(data[0]);
                        strValue = trTrimSpc(data[1]);

                        // An act key in the reply can change strAction, and the next request will
                        // send that value unless it is reassigned.
                        if (strName == "act")
                        {
                            if (strValue.Length > 0)
                            {
                                strAction = strValue;
                            }                       
                        }

                        else if (strName == "mId")
                        {
                            if (strValue.Length > 0)
                            {
                                strMercId = strValue;
                            }
                        }
                        else if (strName == "mPass")
                        {
                            if (strValue.Length > 0)
                            {
                                strMercPass = strValue;
                            }
                        }
                        else if (strName == "mHid")
                        {
                            if (strValue.Length > 0)
                            {
                                strMercHid = strValue;
                            }
                        }

                        else if (strName == "uId")
                        {
                            if (strValue.Length > 0)
                            {
                                strUserId = strValue;
                            }
                        }
                        else if (strName == "uPass")
                        {
                            if (strValue.Length > 0)
                            {
                                strUserPass = strValue;
                            }
                        }
                        else if (strName == "uHid")
                        {
                            if (strValue.Length > 0)
                            {
                                strUserHid = strValue;
                            }
                        }
                        else if (strName == "uRfid")
                        {
                            if (strValue.Length > 0)
                            {
                                strUserRfid = strValue;
                            }
                        }
                        else if (strName == "uIc")
                        {
                            if (strValue.Length > 0)
                            {
                                strUserIc = strValue;
                            }
                        }
                        else if (strName == "uSn")
                        {
                            if (strValue.Length > 0)
                            {
                                strUserSn = strValue;
                            }
                        }
                        else if (strName == "uG1No")
                        {
                            if (strValue.Length > 0)
                            {
                                strUserG1No = strValue;
                            }
                        }

                        else if (strName == "pItem")
                        {
                            if (strValue.Length > 0)
                            {
                                strPItem = strValue;
                            }
                        }
                        else if (strName == "amount")
                        {
                            if (strValue.Length > 0)
                            {
                                strAmount = strValue;
                            }
                        }
                        else if (strName == "remark")
                        {
                            if (strValue.Length > 0)
                            {
                                strRemark = strValue;
                            }
                        }
                        else if (strName == "gps")
                        {
                            if (strValue.Length > 0)
                            {
                                strGps = strValue;
                            }
                        }

                        else if (strName == "nameFirst")
                        {
                            if (strValue.Length > 0)
                            {
                                strNameFirst = strValue;
                            }
                        }
                        else if (strName == "nameMiddle")
                        {
                            if (strValue.Length > 0)
                            {
                                strNameMiddle = strValue;
                            }
                        }
                        else if (strName == "nameLast")
                        {
                            if (strValue.Length > 0)
                            {
                                strNameLast = strValue;
                            }
                        }
                        else if (strName == "agentIc")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentIc = strValue;
                            }
                        }
                        else if (strName == "gender")
                        {
                            if (strValue.Length > 0)
                            {
                                strGender = strValue;
                            }
                        }
                        else if (strName == "marriedStatus")
                        {
                            if (strValue.Length > 0)
                            {
                                strMarriedStatus = strValue;
                            }
                        }
                        else if (strName == "addLine1")
                        {
                            if (strValue.Length > 0)
                            {
                                strAddLine1 = strValue;
                            }
                        }
                        else if (strName == "addLine2")
                        {
                            if (strValue.Length > 0)
                            {
                                strAddLine2 = strValue;
                            }
                        }
                        else if (strName == "addPostCode")
                        {
                            if (strValue.Length > 0)
                            {
                                strPostCode = strValue;
                            }
                        }
                        else if (strName == "addState")
                        {
                            if (strValue.Length > 0)
                            {
                                strState = strValue;
                            }
                        }
                        else if (strName == "addCountry")
                        {
                            if (strValue.Length > 0)
                            {
                                strCountry = strValue;
                            }
                        }
                        else if (strName == "email")
                        {
                            if (strValue.Length > 0)
                            {
                                strEmail = strValue;
                            }
                        }
                        else if (strName == "hp1")
                        {
                            if (strValue.Length > 0)
                            {
                                strHp1 = strValue;
                            }
                        }
                        else if (strName == "hp2")
                        {
                            if (strValue.Length > 0)
                            {
                                strHp2 = strValue;
                            }
                        }
                        else if (strName == "tel")
                        {
                            if (strValue.Length > 0)
                            {
                                strTel = strValue;
                            }
                        }
                        else if (strName == "whatsapp")
                        {
                            if (strValue.Length > 0)
                            {
                                strWhatsapp = strValue;
                            }
                        }
                        else if (strName == "wechat")
                        {
                            if (strValue.Length > 0)
                            {
                                strWechat = strValue;
                            }
                        }
                        else if (strName == "messenger")
                        {
                            if (strValue.Length > 0)
                            {
                                strMessenger = strValue;
                            }
                        }
                        else if (strName == "licenseNo")
                        {
                            if (strValue.Length > 0)
                            {
                                strLicenseNo = strValue;
                            }
                        }
                        else if (strName == "carType")
                        {
                            if (strValue.Length > 0)
                            {
                                strCarType = strValue;
                            }
                        }
                        else if (strName == "carNo")
                        {
                            if (strValue.Length > 0)
                            {
                                strCarNo = strValue;
                            }
                        }
                        else if (strName == "bankName")
                        {
                            if (strValue.Length > 0)
                            {
                                strBankName = strValue;
                            }
                        }
                        else if (strName == "bankAccName")
                        {
                            if (strValue.Length > 0)
                            {
                                strBankAccName = strValue;
                            }
                        }
                        else if (strName == "bankAccNo")
                        {
                            if (strValue.Length > 0)
                            {
                                strBankAccNo = strValue;
                            }
                        }
                        else if (strName == "photoAgent")
                        {
                            if (strValue.Length > 0)
                            {
                                strPhotoAgent = strValue;
                            }
                        }
                        else if (strName == "photoQr")
                        {
                            if (strValue.Length > 0)
                            {
                                strPhotoQr = strValue;
                            }
                        }
                        else if (strName == "photoIc")
                        {
                            if (strValue.Length > 0)
                            {
                                strPhotoIc = strValue;
                            }
                        }
                        else if (strName == "company")
                        {
                            if (strValue.Length > 0)
                            {
                                strCompany = strValue;
                            }
                        }
                        else if (strName == "regNo")
                        {
                            if (strValue.Length > 0)
                            {
                                strRegNo = strValue;
                            }
                        }
                        else if (strName == "addCLine1")
                        {
                            if (strValue.Length > 0)
                            {
                                strCAddLine1 = strValue;
                            }
                        }
                        else if (strName == "addCLine2")
                        {
                            if (strValue.Length > 0)
                            {
                                strCAddLine2 = strValue;
                            }
                        }
                        else if (strName == "addCPostCode")
                        {
                            if (strValue.Length > 0)
                            {
                                strCPostCode = strValue;
                            }
                        }
                        else if (strName == "addCState")
                        {
                            if (strValue.Length > 0)
                            {
                                strCState = strValue;
                            }
                        }
                        else if (strName == "addCCountry")
                        {
                            if (strValue.Length > 0)
                            {
                                strCCountry = strValue;
                            }
                        }
                        else if (strName == "agentId")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentId = strValue;
                            }
                        }
                        else if (strName == "agentPass")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentPass = strValue;
                            }
                        }
                        else if (strName == "agentCardNo")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentCardNo = strValue;
                            }
                        }
                        else if (strName == "agentRfid")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentRfid = strValue;
                            }
                        }
                        else if (strName == "agentG1No")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentG1Code = strValue;
                            }
                        }
                        else if (strName == "agentHid")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentHid = strValue;
                            }
                        }
                        else if (strName == "agentGroup")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentGroup = strValue;
                            }
                        }
                        else if (strName == "agentStatus")
                        {
                            if (strValue.Length > 0)
                            {
                                strAgentStatus = strValue;
                            }
                        }
                        else if (strName == "referBy")
                        {
                            if (strValue.Length > 0)
                            {
                                strReferBy = strValue;
                            }
                        }
                        else if (strName == "approveBy")
                        {
                            if (strValue.Length > 0)
                            {
                                strApproveBy = strValue;
                            }
                        }
                        else if (strName == "ref3")
                        {
                            if (strValue.Length > 0)
                            {
                                strRef3 = strValue;
                            }
                        }

                        else if (strName == "poiName")
                        {
                            if (strValue.Length > 0)
                            {
                                strPoiName = strValue;
                            }
                        }

                    }
                }
            }
            else
            {
                strReturn = "Error: Server didn't return the data!";
            }
            return strReturn;
        } // end of trParseWebReturnData

        /// <summary>
        /// Turns a "Done: Found" reply into strListData. The reply is split into lines, and the
        /// last line containing data: is kept. That line is split on ';', and every piece after the
        /// first becomes a list entry. For "Done: Found 2\ndata:;a;b" the pieces are "data:", "a"
        /// and "b", so strListData becomes a and b, and the message is "Done: Loaded 3 items!"
        /// because the count includes the leading piece. A reply without "Done: Found" is returned
        /// unchanged, and strListData is left alone.
        /// </summary>
        public static string trParseDataToList(string strReturn)
        {
            string[] main = new string[] { };
            List<string> result = new List<string>();

            if (strReturn.Contains("Done: Found") == true)
            {
                main = strReturn.Split('\n');
                for (int i = 0; i < main.Length; i++)
                {
                    if (main[i].Contains("data:") == true)
                    {
                        strReturn = main[i];
                    }
                }

                // If no line contains data:, strReturn still holds the whole reply and is split as
                // it is. At least one ';' is needed to pass the length check; otherwise an Error
                // is returned and strListData keeps its old contents.
                main = strReturn.Split(';');
                if (main.Length > 1)
                {
                    for (int j = 1; j < main.Length; j++)
                    {
                        result.Add(main[j].ToString());
                    }
                    // strListData is replaced by a new list, not cleared, so references taken
                    // earlier still see the old items.
                    strListData = result;

                    strReturn = "Done: Loaded " + main.Length.ToString() + " items!";
                }
                else
                {
                    strReturn = "Error: Invalid data to put in list!";
                }
            }

            return strReturn;
        } // end of trParseDataToList

        /// <summary>
        /// Clears strListData first, so, unlike trParseDataToList, the list is empty after any call
        /// whose reply lacks "Done: Found". The reply is split on the exact text newline, data:,
        /// semicolon. The last piece starting with prod is kept, and all of its ';' pieces are
        /// added, including the first. For "Done: Found 2\ndata:;prodA;prodB" the split gives
        /// "Done: Found 2" and "prodA;prodB", so the list gets prodA and prodB and the message is
        /// "Done: Loaded 2 items!". If no piece starts with prod, the whole reply is split and
        /// added.
        /// </summary>
        public static string trParseProductDataToList(string strReturn)
        {
            string [] main = new string [] { };

            strListData.Clear();

            if (strReturn.Contains("Done: Found") == true)
            {
                main = strReturn.Split(new string [] { "\ndata:;" }, StringSplitOptions.None);
                for (int i = 0; i < main.Length; i++)
                {
                    if (main[i].StartsWith("prod") == true)
                    {
                        strReturn = main[i];
                    }
                }

                main = strReturn.Split(';');
                if (main.Length > 0)
                {
                    foreach (string x in main)
                    {
                        strListData.Add(x);
                    }
                    strReturn = "Done: Loaded " + main.Length.ToString() + " items!";
                }
                else
                {
                    strReturn = "Error: Invalid data to put in list!";
                }
            }

            return strReturn;
        } // end of trParseProductDataToList

        /// <summary>
        /// Follows the same steps as trParseProductDataToList but writes into strProListData, which
        /// must already hold a list because Clear runs before anything else.
        /// </summary>
        public static string trParseProductListDataToList(string strReturn)
        {
            string[] main = new string[] { };

            strProListData.Clear();

            if (strReturn.Contains("Done: Found") == true)
            {
                main = strReturn.Split(new string[] { "\ndata:;" }, StringSplitOptions.None);
                for (int i = 0; i < main.Length; i++)
                {
                    if (main[i].StartsWith("prod") == true)
                    {
                        strReturn = main[i];
                    }
                }

                main = strReturn.Split(';');
                if (main.Length > 0)
                {
                    foreach (string x in main)
                    {
                        strProListData.Add(x);
                    }
                    strReturn = "Done: Loaded " + main.Length.ToString() + " items!";
                }
                else
                {
                    strReturn = "Error: Invalid data to put in list!";
                }
            }

            return strReturn;
        } // end of trParseProductListDataToList

        /// <summary>
        /// Follows the same steps again into strCatListData. A piece is picked only when it starts
        /// with prod; otherwise the whole reply is split into the list.
        /// </summary>
        public static string trParseCategoryListDataToList(string strReturn)
        {
            string[] main = new string[] { };

            strCatListData.Clear();

            if (strReturn.Contains("Done: Found") == true)
            {
                main = strReturn.Split(new string[] { "\ndata:;" }, StringSplitOptions.None);
                for (int i = 0; i < main.Length; i++)
                {
                    if (main[i].StartsWith("prod") == true)
                    {
                        strReturn = main[i];
                    }
                }

                main = strReturn.Split(';');
                if (main.Length > 0)
                {
                    foreach (string x in main)
                    {
                        strCatListData.Add(x);
                    }
                    strReturn = "Done: Loaded " + main.Length.ToString() + " items!";
                }
                else
                {
                    strReturn = "Error: Invalid data to put in list!";
                }
            }

            return strReturn;
        } // end of trParseCategoryListDataToList       

        /// <summary>
        /// Decodes the Base64 text once, up front, and throws FormatException on invalid input. The
        /// lambda builds a fresh MemoryStream over the same byte array each time the image source
        /// is read, so the image can be loaded more than once.
        /// </summary>
        public static ImageSource trGetImg(string strImg)
        {
            byte[] imageBytes = Convert.FromBase64String(strImg);
            var imageSource = ImageSource.FromStream(
                    () => new MemoryStream(imageBytes));

            return imageSource;
        } // end of trGetImg

        /// <summary>
        /// Returns true when the text, with spaces removed, decodes as Base64; "ab cd" is tested as
        /// "abcd". Null, empty or all-space input returns false, and any decode exception is caught
        /// and gives false. Encoding.UTF8.GetString substitutes invalid byte sequences instead of
        /// throwing, so binary data such as an image still passes.
        /// </summary>
        public static bool trBase64Check(string strBase64)
        {
            bool blnCheck = false;
            byte[] imageBytes = null;
            int intImgSize = 0;

            try
            {
                if (string.IsNullOrEmpty(strBase64))
                {
                    blnCheck = false;
                    return blnCheck;
                }

                // Remove all spaces from Base64 encoded string.
                strBase64 = strBase64.Replace(" ", "");

                // Make sure the Base64 encoded string contains value otherwise return False.
                if (string.IsNullOrEmpty(strBase64))
                {
                    blnCheck = false;
                    return blnCheck;
                }

                // Convert Base64 encoded string to Byte Array.
                imageBytes = Convert.FromBase64String(strBase64);

                // int.Parse of the length's own string form gives back the same number, so
                // GetString reads the whole array.
                intImgSize = int.Parse(imageBytes.Length.ToString());
                Encoding.UTF8.GetString(imageBytes, 0, intImgSize);

                // Success - Base64 encoded string is valid.
                blnCheck = true;
            }
            catch (Exception)
            {
                // Error - Base64 encoded string is not valid.
                blnCheck = false;
            }

            return blnCheck;
        }  // end of trBase64Check

        /// <summary>
        /// Checks shape only. After trimming, the length must be a multiple of four, and the text
        /// must be Base64 letters, digits, '+' and '/' followed by at most three '='. "abcd"
        /// passes, "abc" fails on length, and "ab=c" fails because '=' may only come at the end.
        /// The empty string passes, and null throws NullReferenceException at Trim.
        /// </summary>
        public static bool IsBase64String(string base64)
        {
            base64 = base64.Trim();
            return (base64.Length % 4 == 0) &&
                   Regex.IsMatch(base64, @"^[a-zA-Z0-9\+/]*={0,3}$");
        } // end of IsBase64String

        /// <summary>
        /// Every 3 UTF-8 bytes become 4 characters, with '=' padding at the end, so a 5-byte input
        /// yields 8 characters. trSendPostAct, trSendPostActOld, trSendPostAct2 and trWebPostWin
        /// all encode through it.
        /// </summary>
        public static string trEncodeToBase64(string toEncode)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode));
        }

        /// <summary>
        /// The inverse of trEncodeToBase64. It throws FormatException on text that is not valid
        /// Base64, and trWebPost does not catch that.
        /// </summary>
        public static string trDecodeFromBase64(string encodedData)
        {
            byte[] bytes = Convert.FromBase64String(encodedData);
            int intImgSize = int.Parse(bytes.Length.ToString());
            return Encoding.UTF8.GetString(bytes, 0, intImgSize);
        }


        /// <summary>
        /// Produces the same output as trEncodeToBase64.
        /// </summary>
        public static string trEncodeToBase64Old(string toEncode)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode));
        } // end of trEncodeToBase64Old

        /// <summary>
        /// Unlike trDecodeFromBase64, a failed decode returns the input unchanged, so plain text
        /// passes through.
        /// </summary>
        public static string trDecodeFromBase64Old(string encodedData)
        {
            string strReturn = string.Empty;
            try
            {             
                byte[] bytes = Convert.FromBase64String(encodedData);
                int intImgSize = int.Parse(bytes.Length.ToString());
                strReturn = Encoding.UTF8.GetString(bytes, 0, intImgSize);
            }
            catch
            {              
                strReturn = encodedData;
            }
            return strReturn;
        } // end of trDecodeFromBase64Old

        /// <summary>
        /// Decodes the same way as trGetImg, but invalid Base64 is swallowed and null is returned,
        /// so callers must check for null before using the result.
        /// </summary>
        public static ImageSource trBase64toImage(string strImg)
        {
            ImageSource imageSource = null;

            try
            {
                byte[] imageBytes = Convert.FromBase64String(strImg);
                imageSource = ImageSource.FromStream(
                   () => new MemoryStream(imageBytes));
            }
            catch (Exception)
            {

            }

            return imageSource;
        } // end of trBase64toImage


        /// <summary>
        /// Builds an id from three parts: the header, the local time to the second as fourteen
        /// digits, and a six-digit random number. Random.Next excludes its upper bound, so the
        /// number runs from 1 to 999998 and is zero-padded: 42 becomes "000042". With the header
        /// "SO" the id is 22 characters. Ids made within the same second differ only in the random
        /// part.
        /// </summary>
        public static string trGetOrderId(string strHeader)
        {
            string strOrderId = string.Empty;

            // gen random number
            int _min = 1;
            int _max = 999999;
            Random _rdm = new Random();
            int randomValue = _rdm.Next(_min, _max);

            strOrderId = randomValue.ToString();
            strOrderId = string.Format("{0:000000}", randomValue);

            // add date
            strOrderId = strHeader + DateTime.Now.ToString("yyyyMMddHHmmss") + strOrderId;

            return strOrderId;
        } // end of trGetOrderId


        /// <summary>
        /// Formats the device's local time with the caller's .NET date format string; "yyyyMMdd"
        /// gives eight digits.
        /// </summary>
        public static string trGetDateTime(string strOpt)
        {
            return DateTime.Now.ToString(strOpt);
        } // end of trGetDateTime

        /// <summary>
        /// Turns a JSON object, or an array of objects, into a DataTable with one string column per
        /// key and one row per object. Text missing its outer brackets gets them, so a single
        /// object becomes an array of one. The first pass collects the union of keys across all
        /// objects, so a row missing a key holds DBNull there. The second pass fills each cell with
        /// the value's ToString, which for a nested object or array is its JSON text. Parse errors
        /// and non-object elements throw out of the method; otherwise it returns Done.
        /// </summary>
        public static string trPutJsonIntoDataTable(string strInput, out DataTable dt)
        {
            string strReturn = string.Empty;
            dt = new DataTable();

            if (strInput.StartsWith("[") == false)
            {
                strInput = "[" + strInput;
            }

            if (strInput.EndsWith("]") == false)
            {
                strInput += "]";
            }

            JArray jArrayObj = JArray.Parse(strInput);
            foreach (JObject root in jArrayObj)
            {
                foreach (KeyValuePair<String, JToken> app in root)
                {
                    if (!dt.Columns.Contains(app.Key))
                    {
                        dt.Columns.Add(app.Key.ToString(), typeof(String));
                    }
                }
            }

            foreach (JObject root in jArrayObj)
            {
                JObject appt = (JObject)root;
                DataRow dr = dt.NewRow();
                foreach (KeyValuePair<String, JToken> app in appt)
                {
                    dr[app.Key] = app.Value.ToString();
                }
                dt.Rows.Add(dr);
            }
            strReturn = "Done";
            return strReturn;
        } // end of trPutJsonIntoDataTable

        /// <summary>
        /// Reads a two-level reply: an outer object whose txnMsg reports status and whose strTarget
        /// field holds a nested JSON array. Each guard sets its own Error text: input without json,
        /// no rows, a txnMsg lacking "Done:", or strTarget missing from the raw text. Example:
        /// {"format":"json","txnMsg":"Done: ok","items":[{"a":"1"},{"a":"2"}]} with target items.
        /// The outer table has one row, its items cell holds the array text, re-parsing that text
        /// gives two rows, and the result is "Done: Found 2 item!".
        /// </summary>
        public static string trPutJsonIntoDataTableByL2(string strInput, string strTarget, out DataTable dtReturn)
        {
            string strReturn = string.Empty;
            DataTable dt = new DataTable();
            dtReturn = new DataTable();

            if (strInput.Contains("json") == true)
            {
                strReturn = trPutJsonIntoDataTable(strInput, out dt);
                if (strReturn.Contains("Done") == true)
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first row is checked, and a table without a txnMsg column makes
                        // the indexer throw ArgumentException.
                        if (dt.Rows[0]["txnMsg"].ToString().Contains("Done:") == true)
                        {
                            // This is a substring test on the whole input, not a column check. A
                            // target that appears only inside some value passes here, and the
                            // column lookup below then throws ArgumentException.
                            if (strInput.Contains(strTarget) == true)
                            {
                                strReturn = dt.Rows[0][strTarget].ToString();
                                dt.Clear();

                                // An empty target value becomes "[]" after bracket wrapping, which
                                // gives an empty table and "Done: Found 0 item!".
                                strReturn = trPutJsonIntoDataTable(strReturn, out dt);
                                if (strReturn.StartsWith("Done") == true)
                                {
                                    dtReturn = dt;
                                    strReturn = "Done: Found " + dt.Rows.Count.ToString() + " item!";
                                }
                                else
                                {
                                    strReturn = "Error: Failed to get " + strTarget + " from JSON!";
                                }
                            }
                            else 
                            {
                                strReturn = "Error: No data for "+ strTarget + " dataTable !";
                            }
                        }
                        else 
                        {
                            strReturn = "Error: Failed to get dataTable info!";
                        }
                    }
                    else 
                    {
                        strReturn = "Error: No data in return table";
                    }
                }
                else 
                {
                    strReturn = "Error: Failed to parse return in json";
                }
            }
            else 
            {
                strReturn = "Error: Invalid data obtained from server !";
            }
            return strReturn;
        } // end of trPutJsonIntoDataTableByL2

        /// <summary>
        /// Loads a merchant-info reply into dtMercInfo only when the first row's gId equals
        /// strMercId; a reply for another merchant is rejected with both ids in the message.
        /// dtMercInfo is cleared at the start, so after any failure it has no rows. The input must
        /// mention txnStatus, and a reply without a gId column throws ArgumentException at the
        /// comparison.
        /// </summary>
        public static string trParseMercInfoIntoDataTable(string strInput)
        {
            string strReturn = string.Empty;
            DataTable dt = null;
            dtMercInfo.Clear();

            if (strInput.Contains("txnStatus") == true)
            {
                strReturn = trPutJsonIntoDataTable(strInput, out dt);
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["gId"].ToString() == strMercId)
                    {
                        dtMercInfo = dt;
                        strReturn = "OK: Merchant info obtained !";
                    }
                    else 
                    {
                        strReturn = "Error: Failed to get correct merchant info "+ (dt.Rows[0]["gId"].ToString() + "/"+ strMercId) + "!!";
                    }
                }
                else 
                {
                    strReturn = "Error: Failed to analyze merchant info !!";
                }
            }
            else 
            {
                strReturn = "Error: Merchant Info data is not valid !!";
            }

            return strReturn;
        } // end of trParseMercInfoIntoDataTable

        /// <summary>
        /// Finds the first row whose strColumn value, read as text, equals strValue, and returns it
        /// through dr. Setting i to the row count ends the loop after the first match, so intFound
        /// is at most 1. DBNull reads as an empty string, so a strValue of "" matches an empty
        /// cell. dr stays null when nothing is found or the table is empty, and an unknown column
        /// throws ArgumentException.
        /// </summary>
        public static string trGetInfoFromDataTable(DataTable dt, string strColumn, string strValue, out DataRow dr)
        {
            string strReturn = string.Empty;
            int intFound = 0;
            dr = null;

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count;i++) 
                {
                    if (dt.Rows[i][strColumn].ToString() == strValue)
                    {
                        dr = dt.Rows[i];
                        intFound ++;
                        i = dt.Rows.Count;
                        strReturn = "OK: Found " + strColumn + "[" + strValue+ "] !!";
                    }
                }

                if (intFound == 0)
                {
                    strReturn = "Error: "+ strColumn + "["+ strValue +"] not found !!";
                }
            }
            else 
            {
                strReturn = "Error: Input Database is empty!!";
            }
            return strReturn;
        } // end of trGetInfoFromDataTable

        /// <summary>
        /// Copies every matching row into dtFound, which gets dt's schema through Clone. strOpt
        /// "exact" compares the whole text; any other value uses a case-sensitive substring test.
        /// For cells "A12", "B1" and "C", the value "1" finds two rows, while "exact" with "B1"
        /// finds one. An empty strValue with a non-exact option matches every row. dtFound is
        /// always a table, empty on any error.
        /// </summary>
        public static string trGetItemsFromDataTable(DataTable dt, string strColumn, string strValue, string strOpt, out DataTable dtFound)
        {
            string strReturn = string.Empty;
            DataRow dr = null;
            dtFound = dt.Clone();
            dtFound.Rows.Clear();

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (strOpt =="exact")
                    {
                        if (dt.Rows[i][strColumn].ToString() == strValue)
                        {
                            dr = dt.Rows[i];
                            dtFound.ImportRow(dr);
                        }
                    }
                    else
                    {
                        if (dt.Rows[i][strColumn].ToString().Contains(strValue)==true)
                        {
                            dr = dt.Rows[i];
                            dtFound.ImportRow(dr);
                        }
                    }
                }

                if (dtFound.Rows.Count >0)
                {
                    strReturn = "OK: Found " + dtFound.Rows.Count.ToString() + " items !!";
                }
                else
                {
                    strReturn = "Error: " + strColumn + "[" + strValue + "] not found !!";
                }
            }
            else
            {
                strReturn = "Error: Input Database is empty!!";
            }
            return strReturn;
        } // end of trGetItemsFromDataTable

        /// <summary>
        /// Returns the distinct text values of one column in first-seen order: values "x", "y", "x"
        /// and DBNull give "x", "y" and "". Each row is compared against the whole list so far, so
        /// the work grows with rows times distinct values. An empty table gives an empty list.
        /// </summary>
        public static List<string> trGetUniqueColumnFromDataTable(DataTable dt,string strColumn)
        {
            int intFound = 0;
            DataRow dr = null;

            List<string> strList = new List<string>();

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dr = dt.Rows[i];

                    intFound = 0;
                    for (int x = 0; x < strList.Count; x++)
                    {
                        if (strList[x].ToString() == dr[strColumn].ToString())
                        {
                            intFound = 1;
                            x = strList.Count;
                        }
                    }

                    if (intFound == 0)
                    {
                        strList.Add(dr[strColumn].ToString());
                    }
                }
            }
            return strList;
        } // end of trGetUniqueColumnFromDataTable

        /// <summary>
        /// Flattens the table row by row, every column of one row before the next row. Two rows of
        /// three columns give six strings, and the caller needs the column count to regroup them.
        /// DBNull cells become empty strings.
        /// </summary>
        public static List<string> trAddDataTableIntoListString(DataTable dtData)
        {
            List<string> strList = new List<string>();          

            foreach (DataRow dr in dtData.Rows)
            {
                foreach (DataColumn dc in dtData.Columns)
                {
                    strList.Add(dr[dc].ToString());
                }
            }
            return strList;
        } // end of trAddDataTableIntoListString

        /// <summary>
        /// Removes, in place, every column that is DBNull in all rows, so the caller's table is
        /// changed. Columns are walked from last to first so that RemoveAt does not shift the
        /// indexes still to be checked. In a table with no rows every column counts as null, so all
        /// of its columns are removed.
        /// </summary>
        public static DataTable trRemoveNullColValue(DataTable dt)
        {
            DataTable dtNew = dt;

            for (int i = dt.Columns.Count - 1; i >= 0; i--)
            {
                bool _nullColumn = true;
                foreach (DataRow r in dt.Rows)
                {
                    if (!r.IsNull(i))
                    {
                        _nullColumn = false;
                        break;
                    }
                }

                if (_nullColumn)
                {
                    dt.Columns.RemoveAt(i);

                    dtNew = dt;
                }
            }

            // This is the same table as dt, with any all-null columns removed.
            return dtNew;
        } // end of trRemoveNullColValue

        /// <summary>
        /// Returns a new table with the source's schema and its rows in reverse order, so rows A,
        /// B, C come back as C, B, A; the source is not modified. AcceptChanges marks every copied
        /// row Unchanged, so row states from the source are not carried over.
        /// </summary>
        public static DataTable trReverseDT(DataTable originalDT) 
        { 
            DataTable newDT = originalDT.Clone(); 
            for (int i = originalDT.Rows.Count - 1; i >= 0; i--) 
            { 
                DataRow row = originalDT.Rows[i]; 
                newDT.ImportRow(row); 
            } 
            newDT.AcceptChanges(); 
            return newDT; 
        } 
        /// <summary>
        /// Removes leading and trailing white space, including tabs and newlines, exactly as Trim
        /// would. trParseWebReturnData relies on it for names and values. Null input throws
        /// NullReferenceException.
        /// </summary>
        public static string trTrimSpc(string strInput)
           {
           string strReturn = string.Empty;
           strReturn = strInput.TrimStart().TrimEnd();
           return strReturn;
           }

        /// <summary>
        /// Repeats Replace until strCharOld no longer occurs, which collapses runs that a single
        /// Replace would leave. Replacing two spaces with one in "a   b" gives "a  b" on the first
        /// pass and "a b" on the second. If strCharNew contains strCharOld the condition stays true
        /// and the loop never ends. An empty strCharOld makes Replace throw ArgumentException.
        /// </summary>
        public static string trReplaceString(string strInput, string strCharOld, string strCharNew)
        {
            while (strInput.Contains(strCharOld) == true)
            {
                strInput = strInput.Replace(strCharOld, strCharNew);
            }

            return strInput;
        } // end of trReplaceString

        /// <summary>
        /// Splits with Regex.Split, so strSeperator is a regular-expression pattern. ',' splits on
        /// commas, but '.' or '|' have regex meaning and need escaping to split on the literal
        /// character. Null or empty input returns the error text with an empty array.
        /// </summary>
        public static string trSplitByString(string strInput, string strSeperator, out string [] strAref)
        {
            string strReturn = string.Empty;
            strAref = new string [] { };
            if (string.IsNullOrEmpty(strInput) == true)
            {
                strReturn = "Error: Invalid input!";
            }
            else
            {
                strAref = Regex.Split(strInput, strSeperator);
                if (strAref.Length > 0)
                {
                    strReturn = "Done: " + strAref.Length.ToString() + " items found!";
                }
                else
                {
                    strReturn = "Error: Split item is not valid!";
                }
            }

            return strReturn;
        } // end of trSplitByString

        /// <summary>
        /// Joins address lines into one line ending in a full stop. Trailing commas are trimmed
        /// from each item, and items that are empty afterwards are dropped: "Line A,", "" and "Line
        /// B,," become "Line A, Line B.". An empty list, or one whose items are all empty after
        /// trimming, returns an empty string. A null item throws NullReferenceException.
        /// </summary>
        public static string trRebuildAddress(List<string> strList)
        {
            string strReturn = string.Empty;
            List<string> strzList = new List<string>();

            foreach(string strItem in strList)
            {
                strReturn = strItem.TrimEnd(',');
                if (string.IsNullOrEmpty(strReturn) == false)
                {
                    strzList.Add(strReturn);
                }
            }

            if (strzList.Count > 0)
            {
                strReturn = string.Join(", ", strzList.ToArray());
                strReturn += ".";
            }

            return strReturn;
        }
    } // end of vellaNix class
} // end of namespace obleRex

// Stand-in for the merchant server: answers the app's posts (login check, password reset) and
// serves the merchants' report pages, every reply worked out from the request and the data file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace g1Server
{
    public class MerchantServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly ConcurrentDictionary<string, JObject> dictSessions = new ConcurrentDictionary<string, JObject>();
        readonly List<JObject> lstMerchants;
        readonly string strOutboxDir;

        public string BaseUrl { get; }

        public MerchantServer(int intPort, string strDataFile, string strOutbox)
        {
            BaseUrl = "http://127.0.0.1:" + intPort;
            lstMerchants = JObject.Parse(File.ReadAllText(strDataFile))["merchants"].Cast<JObject>().ToList();
            strOutboxDir = Directory.CreateDirectory(strOutbox).FullName;
            listener.Prefixes.Add(BaseUrl + "/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }
                    _ = Task.Run(() => trServe(context));
                }
            });
        }

        public void Stop()
        {
            listener.Stop();
        }

        void trServe(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            string strBody;
            try
            {
                if (context.Request.HttpMethod == "POST")
                {
                    string strPost;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        strPost = reader.ReadToEnd();
                    }
                    strBody = trAnswerPost(strPost);
                }
                else
                {
                    strBody = trAnswerPage(context.Request, response);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is JsonException)
            {
                response.StatusCode = 400;
                strBody = "Error: Bad request (" + ex.Message + ")";
            }
            Console.WriteLine("[g1Server] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + response.StatusCode);
            byte[] bytes = Encoding.UTF8.GetBytes(strBody);
            response.ContentType = strBody.StartsWith("<") ? "text/html; charset=utf-8" : "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// The body is "mivanor=" and the Base64 of "name:value" pairs joined by "|"; the remark
        /// holds the act's own "key=value" pairs joined by ";".
        /// </summary>
        public string trAnswerPost(string strPost)
        {
            string strField = strPost.StartsWith("mivanor=") ? strPost.Substring(8) : strPost;
            if (strField.Contains("%"))
            {
                strField = WebUtility.UrlDecode(strField);
            }
            string strRequest = Encoding.UTF8.GetString(Convert.FromBase64String(strField.Replace(' ', '+')));
            Dictionary<string, string> dictPost = trSplitPairs(strRequest, '|', ':');
            Dictionary<string, string> dictRemark = trSplitPairs(trGet(dictPost, "remark"), ';', '=');
            string strAct = trGet(dictPost, "act");

            if (strAct == "mercAccVerify")
            {
                JObject merchant = trFindMerchant(trGet(dictRemark, "target"), trGet(dictRemark, "pass"));
                JObject reply = new JObject
                {
                    ["format"] = "json",
                    ["txnMsg"] = merchant != null ? "OK: Verification Passed!" : "Error: Invalid merchant ID or password!",
                    ["poiName"] = merchant != null ? (string)merchant["name"] : "",
                    ["isSetup"] = merchant != null ? trBase64(trSetupOf(merchant).ToString(Formatting.None)) : ""
                };
                return "mivanor:" + trBase64(reply.ToString(Formatting.None));
            }
            if (strAct == "mercReqResetPass")
            {
                string strEmail = trGet(dictRemark, "target");
                JObject merchant = lstMerchants.FirstOrDefault(m => string.Equals((string)m["email"], strEmail, StringComparison.OrdinalIgnoreCase));
                if (merchant == null)
                {
                    return "Error: Email " + strEmail + " is not registered!";
                }
                string strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " reset password link for " + merchant["id"] + " sent to " + strEmail;
                File.AppendAllText(Path.Combine(strOutboxDir, "reset-requests.txt"), strLine + Environment.NewLine);
                Console.WriteLine("[g1Server] " + strLine);
                return "Done: Reset password link sent to " + strEmail;
            }
            return "Error: Unknown act " + strAct + "!";
        }

        string trAnswerPage(HttpListenerRequest request, HttpListenerResponse response)
        {
            string strPath = request.Url.AbsolutePath;
            bool isReport = strPath == "/mercV5/index.cgi" || strPath == "/1station/index.cgi";
            if (!isReport && strPath != "/mercV5/main.cgi")
            {
                response.StatusCode = 404;
                return "<html><body><h1>Page not found</h1></body></html>";
            }
            JObject merchant = null;
            if (isReport)
            {
                merchant = trFindMerchant(request.QueryString["mId"], request.QueryString["mPass"]);
                if (merchant != null)
                {
                    string strSession = Guid.NewGuid().ToString("N");
                    dictSessions[strSession] = merchant;
                    response.SetCookie(new Cookie("g1session", strSession, "/"));
                }
            }
            else if (request.Cookies["g1session"] != null)
            {
                dictSessions.TryGetValue(request.Cookies["g1session"].Value, out merchant);
            }
            if (merchant == null)
            {
                response.StatusCode = 401;
                return "<html><body><h1>Unauthorized</h1><p>Merchant ID or password does not match.</p></body></html>";
            }
            return trReport(merchant);
        }

        string trReport(JObject merchant)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();
            string strName = WebUtility.HtmlEncode((string)merchant["name"]);
            sb.Append("<html><head><title>" + strName + "</title></head><body><h1>" + strName + "</h1><table>");
            decimal dTotal = 0;
            JArray transactions = (JArray)merchant["transactions"];
            foreach (JObject txn in transactions)
            {
                dTotal += decimal.Parse((string)txn["amount"], culture);
                sb.Append("<tr><td>" + txn["date"] + "</td><td>" + WebUtility.HtmlEncode((string)txn["item"]) + "</td><td>" + txn["amount"] + "</td></tr>");
            }
            sb.Append("</table><p>Total: " + dTotal.ToString("0.00", culture) + " in " + transactions.Count + " transactions</p><ul>");
            foreach (JObject voucher in (JArray)merchant["vouchers"])
            {
                string strQr = "mId=M" + merchant["id"] + "&qr=" + voucher["qr"] + "&createDate=" + voucher["createDate"];
                string strText = "Voucher " + voucher["qr"] + " worth " + voucher["value"] + " from " + merchant["name"] + ", created " + voucher["createDate"];
                sb.Append("<li>" + voucher["qr"] + " <a href=\"appscheme://sendData?voucherQrShare=" + Uri.EscapeDataString(strQr) + "\">Share QR</a>"
                    + " <a href=\"appscheme://sendData?voucherDataShare=" + Uri.EscapeDataString(strText) + "\">Share text</a></li>");
            }
            sb.Append("</ul><a href=\"appscheme://sendData?screenshot=yes\">Share screenshot</a>");
            sb.Append("<script>function receiveAppMessage(m) { if (m == 'appHome=yes') { location.href = 'main.cgi'; } }</script></body></html>");
            return sb.ToString();
        }

        /// <summary>
        /// The app sends the merchant ID with an "m" in front.
        /// </summary>
        JObject trFindMerchant(string strId, string strPass)
        {
            strId = (strId ?? "").StartsWith("m") ? strId.Substring(1) : strId;
            return lstMerchants.FirstOrDefault(m => (string)m["id"] == strId && (string)m["password"] == strPass);
        }

        JObject trSetupOf(JObject merchant)
        {
            JObject setup = (JObject)merchant["setup"].DeepClone();
            foreach (JProperty property in setup.Properties())
            {
                property.Value = ((string)property.Value).Replace("{base}", BaseUrl);
            }
            return setup;
        }

        static Dictionary<string, string> trSplitPairs(string strInput, char cPair, char cValue)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (string strPair in strInput.Split(cPair, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = strPair.Split(cValue, 2);
                dict[parts[0]] = parts.Length > 1 ? parts[1] : "";
            }
            return dict;
        }

        static string trGet(Dictionary<string, string> dict, string strKey)
        {
            string strValue;
            return dict.TryGetValue(strKey, out strValue) ? strValue : "";
        }

        static string trBase64(string strInput)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(strInput));
        }
    }
}

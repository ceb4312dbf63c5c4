/*
 * Defines the data objects that carry results around the app, plus one helper that reads a stored
 * token. clsResponse pairs a status with a data string and an error message, and because it
 * derives from EventArgs it can be raised through event handlers. clsGDataField is a flat record
 * of string fields named for card transactions, and its two nested lists use clsSettlementInfo and
 * clsAllTransRecords as their element types. The DefaultValue attributes match each initializer,
 * so Newtonsoft.Json can skip or fill defaults when its DefaultValueHandling setting asks for
 * that. g1Fcm reads a value from the Xamarin.Forms application properties and returns it encoded,
 * or returns the word "error".
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Xamarin.Forms;
using System.Runtime;
using Xamarin.Essentials;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Configuration;

namespace obleRex
{
    public class clsResponse : EventArgs
    {
        public clsResponse() { }
        /// <summary>
        /// Starts as eResStatus.ERR, so a response that nobody fills in reads as a failure until a
        /// caller sets a different status.
        /// </summary>
        public eResStatus status { get; set; } = eResStatus.ERR;
        /// <summary>
        /// The attribute value matches the string.Empty initializer, so with
        /// DefaultValueHandling.Ignore an empty data string is left out of serialized JSON.
        /// </summary>
        [DefaultValue("")]
        public string data { get; set; } = string.Empty;
        [DefaultValue("")]
        public string errMsg { get; set; } = string.Empty;
        
        /// <summary>
        /// MemberwiseClone makes a shallow copy, but every member here is a string or an enum, so
        /// changing the copy never changes the original.
        /// </summary>
        public clsResponse trCopy()
        {
            return (clsResponse)this.MemberwiseClone();
        }

    }
    /// <summary>
    /// All values are kept as text, amounts and counts included, so nothing here parses them. A
    /// caller that needs arithmetic must convert them first, and an empty string means the field
    /// was never set.
    /// </summary>
    public class clsGDataField
    {
        /// <summary>
        /// The list starts as null rather than empty, so code must check for null before iterating.
        /// With DefaultValueHandling.Ignore, a null list is left out of the JSON altogether.
        /// </summary>
        [System.Configuration.Setting, DefaultValue((string)null)]
        public List<clsSettlementInfo> All_host_settlement_info { get; set; } = null;
        [System.Configuration.Setting, DefaultValue((string)null)]
        public List<clsAllTransRecords> All_trans_records { get; set; } = null;
        [DefaultValue("")]
        public string Trans_type { get; set; } = string.Empty;
        /// <summary>
        /// Amounts stay as received text, for example "12.50". They are never checked or normalised
        /// here.
        /// </summary>
        [DefaultValue("")]
        public string Total_trans_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Trans_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Discount_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Service_charge { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Payment_type { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Account_type { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Resp_status { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Card_type { get; set; } = string.Empty;
        [DefaultValue("")]
        public string TID { get; set; } = string.Empty;
        [DefaultValue("")]
        public string MID { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Terminal_invoice_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Terminal_batch_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Trans_date_time { get; set; } = string.Empty;
        [DefaultValue("")]
        public string PAN { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Expiry_date { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Holder_name { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Approval_code { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Retrieval_ref_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Chip_Data_AID { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Chip_Data_APN { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Chip_Data_TC { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Chip_Data_TVR { get; set; } = string.Empty;
        [DefaultValue("")]
        public string CVM_merchant_copy { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Cashier_id { get; set; } = string.Empty;
        [DefaultValue("")]
        public string ECR_invoice_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string ECR_counter_id { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Voucher_info { get; set; } = string.Empty;
        [DefaultValue("")]
        public string CVM_customer_copy { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Account_number { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Report_date { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Product_id { get; set; } = string.Empty;
        [DefaultValue("")]
        public string ORC { get; set; } = string.Empty;
        [DefaultValue("")]
        public string ORM { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_batch_list { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Entry_mode { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Host_name { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_sale_count { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_sale_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_refund_count { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_refund_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Gross_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Redemp_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Net_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Trans_ref_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Product_brand { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Message_prompt { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Entry_mode_str { get; set; } = string.Empty;
        [DefaultValue("")]
        public string SKU_list { get; set; } = string.Empty;
        [DefaultValue("")]
        public string ECR_reason_code { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Logo_file_name1 { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Logo_file_name2 { get; set; } = string.Empty;
        [DefaultValue("")]
        public string App_Version { get; set; } = string.Empty;
        [DefaultValue("")]
        public string App_Release_Date { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Delay_auth { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Enable { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Card_token { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Start_time { get; set; } = string.Empty;
        [DefaultValue("")]
        public string End_time { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_trans_list { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Resp_status_desc { get; set; } = string.Empty;

        /// <summary>
        /// The copy is shallow, so the copy and the original share the same two list objects.
        /// Adding a record through one shows up in the other. The string fields are immutable and
        /// need no deep copy.
        /// </summary>
        public clsGDataField trCopy()
        {
            return (clsGDataField)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Element type of All_host_settlement_info. Its property names repeat those in clsGDataField,
    /// such as Host_name and Total_sale_amount, so the same JSON names bind in both places.
    /// Total_sale_trans_count has no matching name there.
    /// </summary>
    public class clsSettlementInfo
    {
        [DefaultValue("")]
        public string Host_name { get; set; } = string.Empty;
        [DefaultValue("")]
        public string MID { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Resp_status { get; set; } = string.Empty;
        [DefaultValue("")]
        public string TID { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Terminal_batch_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_refund_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_refund_count { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_sale_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Total_sale_trans_count { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Trans_date_time { get; set; } = string.Empty;
    }
    /// <summary>
    /// Element type of All_trans_records, one entry per transaction. It reuses the clsGDataField
    /// property names so a nested record deserializes the same way as the top-level fields.
    /// </summary>
    public class clsAllTransRecords
    {
        [DefaultValue("")]
        public string Trans_type { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Trans_amount { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Resp_status { get; set; } = string.Empty;
        [DefaultValue("")]
        public string PAN { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Card_type { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Expiry_date { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Trans_date_time { get; set; } = string.Empty;
        [DefaultValue("")]
        public string TID { get; set; } = string.Empty;
        [DefaultValue("")]
        public string MID { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Terminal_invoice_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Terminal_batch_num { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Approval_code { get; set; } = string.Empty;
        [DefaultValue("")]
        public string Retrieval_ref_num { get; set; } = string.Empty;
    }

    public class g1Fcm
    {
        /// <summary>
        /// Key into Application.Current.Properties, the dictionary that Xamarin.Forms keeps for the
        /// app. The same key must be used wherever the token is written.
        /// </summary>
        public const string strFCMTokenKey = "fcmRecordInfo";

        /// <summary>
        /// Returns the stored value passed through vellaNix.trEncodeToBase64, or the literal
        /// "error". A missing key and any thrown exception both end as "error", so callers compare
        /// against that string rather than catching anything.
        /// </summary>
        public static string trGetFCMToken()
        {

            try
            {
                // ContainsKey is checked first because indexing a missing key would throw. The
                // catch would also turn that into "error", but through an exception.
                if (Application.Current.Properties.ContainsKey(strFCMTokenKey))
                {
                    // Properties stores values as object, so ToString turns the stored value into
                    // text before it is encoded.
                    return obleRex.vellaNix.trEncodeToBase64(Application.Current.Properties[strFCMTokenKey].ToString());
                }
                else { return "error"; }

            }
            catch (Exception ex)
            {
                // Any failure, including a null Application.Current, is turned into the same
                // "error" string, so the exception details are not passed on.
                return "error";
            }


        }
    }
    public class NotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the classes above, Title and Message have no initializer and stay null until
        /// assigned.
        /// </summary>
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Data is a public field rather than a property, and it is null until a sender assigns a
        /// dictionary, so handlers must check it before reading keys.
        /// </summary>
        public IDictionary<string, string> Data;
    }
}

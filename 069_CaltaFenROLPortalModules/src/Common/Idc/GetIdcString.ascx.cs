/*
 * Reads a code from the query string and splits off a ninth character as a supplied result code.
 * It runs the first part through IDC.callFunction and keeps the computed result, turning the font
 * red when it differs from the supplied one. It also reads the operating model name, an index and
 * a domains list, with defaults.
 */
using System;
using Portal.API;
using CaltaFen.ROL.UI.Model.Common;
using com.miletra.expression.functions.misc;


namespace CaltaFen.ROL.Portal.Modules.Common.Idc
{
    [UsingModels(
        typeof(CaltaFen.ROL.UI.Common.Idc.GetIdcStringModel)
    )]
    public partial class GetIdcString : Module
    {
        public const string IdcMaxLen = "8";
        public string OperateModelName { get; set; }
        public string SorceValue { get; set; }
        public string SorceResultCode { get; set; }
        public int SetIndex { get; set; }
        public string Domains { get; set; }
        public string FontColor { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            FontColor = "black";
            SorceResultCode = string.Empty;
            Response.Cache.SetOmitVaryStar(true);
            OperateModelName = Request.QueryString["OperateModelName"] ?? string.Empty;
            string sorceValue = Request.QueryString["SorceValue"] ?? string.Empty;
            sorceValue = sorceValue.Trim();
            // A 9-character value is split: 123456789 gives SorceValue 12345678 and a supplied
            // code of 9.
            if (sorceValue.Length == 9)
            {
                SorceValue = sorceValue.Substring(0, 8);
                SorceResultCode = sorceValue.Substring(8, 1);
            }
            else
            {
                // Empty input, or input longer than 9 characters, becomes empty; shorter input is
                // kept whole with no supplied code.
                SorceValue = string.IsNullOrEmpty(sorceValue) || (sorceValue.Length > 9) ? string.Empty : sorceValue;
            }
            string ssetIndex = Request.QueryString["SetIndex"] ;
            // A missing index means 0; a non-numeric one makes Convert.ToInt32 throw.
            SetIndex = string.IsNullOrEmpty(ssetIndex) ? 0 : Convert.ToInt32(ssetIndex);
            Domains = Request.QueryString["Domains"] ?? "['EntityManage']";
            string result = IDC.callFunction(SorceValue);
            // An empty result leaves the supplied code and the black font as they are; otherwise a
            // mismatch is marked red first and the computed result then replaces the supplied
            // code.
            if (!string.IsNullOrEmpty(result))
            {
                if (!string.IsNullOrEmpty(SorceResultCode) && SorceResultCode != result)
                {
                    FontColor = "red";
                }
                SorceResultCode = result;
            }
        }
    }
}

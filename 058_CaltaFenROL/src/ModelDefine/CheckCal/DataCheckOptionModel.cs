/*
 * Backs the data-check options form, which holds check-level flags and a status text. On the first
 * request, OnLoad sets setTxtStatusEx to the current time followed by the check title. onInitData
 * rebuilds that same text whenever a MsgCheckOptionInit arrives. On a result request naming this
 * model, onGetResult packs the three Ex flags under the key constants and sends them along with
 * txtStatusEx.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System.Web;
using System.Security.Principal;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class DataCheckOptionProvider : WebFromProvider, IDataCheckOptionProvider
    {
        public bool cbErrorCheck { get; set; }
        public bool cbWarningCheck { get; set; }
        public bool cbInfoCheck { get; set; }
        public string txtStatus { get; set; }
        public bool cbErrorCheckEx { get; set; }
        public bool cbWarningCheckEx { get; set; }
        public bool cbInfoCheckEx { get; set; }
        public string txtStatusEx { get; set; }
        public string setTxtStatusEx { get; set; }
        public string showProcess { get; set; }
        

    }
    [Model]
    public class DataCheckOptionForm : WebForm<IDataCheckOptionProvider>
    {
        /// <summary>
        /// These strings key the result dictionary sent by onGetResult, so receivers must read with
        /// the same strings.
        /// </summary>
        public const string ErrorCheckKey = "cbErrorCheck";
        public const string WarningCheckKey = "cbWarningCheck";
        public const string InfoCheck = "cbInfoCheck";


        public DataCheckOptionForm(string name, Model.ScopeCode scope) : base(name, scope)
        {
        }
        public override void OnLoad(HttpContext context)
        {
            base.Register<MsgGetResultRequest>(onGetResult);
            base.Register<MsgCheckOptionInit>(onInitData);
            base.Register<MsgPopProcess>(onShowProcess);
            if (!IsPostBack)
            {
                StringBuilder showTitle = new StringBuilder();
                // Example: the text is the current time in the server culture's default format,
                // then a space, then the title.
                showTitle.Append(DateTime.Now.ToString()).Append(" ").Append("逻辑有效性审核");
                this.Provider.setTxtStatusEx = showTitle.ToString();
            }
        }

        protected void onGetResult(object sender, MsgGetResultRequest msg)
        {

            if (msg.ModelName == Name)
            {
                Dictionary<string, bool> result = new Dictionary<string, bool>();
                // Only the Ex flags and txtStatusEx are sent; the non-Ex provider properties are
                // not read here.
                result.Add(ErrorCheckKey, this.Provider.cbErrorCheckEx);
                result.Add(WarningCheckKey, this.Provider.cbWarningCheckEx);
                result.Add(InfoCheck, this.Provider.cbInfoCheckEx);
                SendMessage(new MsgOptionResult(result, this.Provider.txtStatusEx));
            }
        }

        protected void onInitData(object sender, MsgCheckOptionInit msg)
        {
            string title = "逻辑有效性审核";
            StringBuilder showTitle = new StringBuilder();
            showTitle.Append(DateTime.Now.ToString()).Append(" ").Append(title);

            this.Provider.setTxtStatusEx = showTitle.ToString();
        }

        protected void onShowProcess(object sender, MsgPopProcess msg)
        {
            // showProcess gets the DataCheck module folder with the leading ~ resolved against the
            // application root.
            Provider.showProcess = ResolveUrl("~/Modules/Formula/DataCheck/");
        }

        protected void OnCheckFinished(object sender, MsgCheckFinish msg)
        {


        }


    }
}

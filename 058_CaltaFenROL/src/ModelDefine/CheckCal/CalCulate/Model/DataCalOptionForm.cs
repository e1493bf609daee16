/*
 * Web model for the calculation option dialog, wired to the message bus when it loads. A result
 * request addressed to this model is answered with the two checkbox states and the status text. An
 * init message stamps the status text with the current time, and a process message sets the URL of
 * the progress page.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.ModelDefine.CheckCal.CalCulate;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    [Model]
    public class DataCalOptionForm : WebForm<IDataCalOptionProvider>
    {

        public DataCalOptionForm(string name, ScopeCode scope) : base(name, scope) 
        {
        }

        public override void OnLoad(HttpContext context)
        {
            // Handlers are registered only in OnLoad, so none of them runs before the page has
            // loaded.
            Register<MsgGetResultRequest>(onGetResult);
            Register<MsgCheckOptionInit>(onInitData);
            Register<MsgPopProcess>(onShowProcess);
        }

        protected void onGetResult(object sender, MsgGetResultRequest msg)
        {
            // Several models may receive the same request; the model name check makes only the
            // addressed one reply.
            if (msg.ModelName == Name)
            {
                Dictionary<string, bool> b = new Dictionary<string, bool>();
                // The dictionary keys are the names the reply uses to identify each checkbox
                // value.
                b.Add("cbNotAutoMatic", Provider.cbNotAutoMatic);
                b.Add("cbAutoMatic", Provider.cbAutoMatic);
                SendMessage(new MsgOptionResult(b, Provider.txtStatus));
            }
        }

        protected void onInitData(object sender, MsgCheckOptionInit msg)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // The time is formatted with the current culture's default format and followed by a
            // fixed label.
            builder.Append(DateTime.Now.ToString()).Append(" ").Append("逻辑有效性运算");
            Provider.txtStatus = builder.ToString();
        }

        protected void onShowProcess(object sender, MsgPopProcess msg)
        {
            // Resolved against the application root, so the URL stays correct under any virtual
            // directory.
            Provider.showProcess = ResolveUrl("~/Modules/Formula/DataCheck/");
        }


    }
}

/*
 * Shows the trace of one workflow process as a table and opens a comment viewer on request. On
 * first load it reads the process's work items by the provider's Guid and turns each one into a
 * FormTraceItem. Participants are resolved to names, and finish time and action are filled only
 * for completed items. Command reacts only to "ViewJudge", storing the chosen work item guid in
 * user state before sending the window-open message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using com.miletra.dna.workflow.define;
 
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Events;
using System.Web;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.UI.Controls.Actions;
using com.miletra.dna.core;
using CaltaFen.ROL.UI.Controls.Data;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    [Model]
    public class FormTraceModel : Model<IFormTraceProvider>,IWebTable, ICommand
    {
		#region Model 成员

		public override void OnLoad(HttpContext context)
		{
            base.OnLoad(context);

            if (IsPostBack)
            {
                return;
            }

            // new Guid throws FormatException for a malformed Guid string and
            // ArgumentNullException for null.
            IList<WorkItem> list = (IList<WorkItem>)ServiceFactory.WorkItemService().QueryProcessWorkItems(ServiceFactory.FormReportEngineName,new Guid(Provider.Guid));

            List<FormTraceItem> items = new List<FormTraceItem>();

            WorkItem item;
            for (int i = 0; i < list.Count; i++)
            {
                item = list[i];
                WorkItemDecoder decoder = new WorkItemDecoder(item);
                FormTraceItem traceItem = new FormTraceItem();
                if (decoder.Node.NodeType == NodeType.MANUAL)
                {
                    traceItem.Display = "block";
                }
                else
                {
                    traceItem.Display = "none";
                }
                // No is the 1-based position in the service's list, so the third work item shows
                // "3".
                traceItem.No = (i + 1).ToString();
                traceItem.Gid = item.getGuid();
                traceItem.Node = decoder.Node.Title;
                string[] users = decoder.Users;
                StringBuilder sb = new StringBuilder();
                var um = CaltaFen.ROL.UserService.UserServerProxy.CreateRoUserManager();
                // Names are joined with a full-width comma, and an id with no matching user shows
                // "未知", so users A and a missing one give "A，未知". Null users leave Participants
                // empty.
                if (decoder.Users != null)
                {
                    for (int j = 0; j < users.Length; j++)
                    {
                        var findeUser = um.findUser(users[j]);
                        if (findeUser == null)
                        {
                            sb.Append("未知");
                        }
                        else
                        {
                            sb.Append(findeUser.Title);
                        }
                        if (j < users.Length - 1)
                        {
                            sb.Append("，");
                        }
                    }
                }
                traceItem.Participants = sb.ToString();
                traceItem.State = item.getState().ToString();
                // Items that are not complete keep DateTime and Action null. The format also puts
                // hyphens between hours, minutes and seconds.
                if (decoder.WorkItem.getState().Value == EnumWorkItemState.COMPLETE.Value)
                {
                    traceItem.DateTime = decoder.WorkItem.getFinishTime().ToString("yyyy-MM-dd HH-mm-ss");
                    traceItem.Action = (decoder.Action == null) ? string.Empty : decoder.Action.Title;
                }
                items.Add(traceItem);
            }

            Provider.Items = items.ToArray();
        }
        #endregion

        #region ICommand 成员

        public void Command()
        {

            if (Provider.CommandName == "ViewJudge")
            {


                // Stores CommandArgs under "WorkItemGuid" before the window message is sent.
                Domain.UserState["WorkItemGuid"] = Provider.CommandArgs;
                WebWindowDefine window = new WebWindowDefine("查看批注", ResolveControlUrl(@"~/Modules/Workflow/WorkflowManage/Trace/ViewJudgeResult.ascx"), true);
                window.Width = 300;
                window.Height = 150;
                window.Buttons = "close";
                SendMessage(new MSGWindowOpen(window));
            }

        }

        #endregion
    }
}

/*
 * Sends SMS notices for the work items gathered in the static `WorkItems` list on
 * `ShortMessageAutoWorkItemHandler`. `classToMessageData` groups those items by node name into
 * `MessageData` buckets. `SendMessage` resolves each bucket's participants to user keys and
 * renders that bucket's template once through `TemplateStringBuilder`. It then passes all distinct
 * (user, text) pairs in a single call to the configured SMS sender. A missing sender or a send
 * exception becomes an error text that is logged outside the transaction and is not thrown. Task,
 * period, data area and context all come from the `_actionContexts` given to the constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.Nep;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.BLL;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.MsgSendingManager;
using Portal.API;
using com.miletra.dna.workflow.define;
using com.miletra.authority.actors;
using com.miletra.dna.workflow.engine.object_Renamed;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.Workflow.MsgProcessor;

namespace CaltaFen.ROL.Workflow.Report.ShortMessage
{
    public class ShortMessageSender
    {
        /// <summary>
        /// Supplies the task id, period, data area and context for the send parameters, and is
        /// passed to `TemplateStringBuilder` so placeholders are filled from the same action.
        /// </summary>
        private ActionContextCollection _actionContexts;

        /// <summary>
        /// One bucket of work items that share a node; the message template is read from the first
        /// item only.
        /// </summary>
        private class MessageData
        {
            public List<WorkItemDecoder> WorkItems { get; set; }
            /// <summary>
            /// Each bucket creates its own user manager through the proxy when it is constructed.
            /// </summary>
            private UserManager _userManager = CaltaFen.ROL.UserService.UserServerProxy.CreateRoUserManager();

            public MessageData()
            {
                WorkItems = new List<WorkItemDecoder>();
            }

            /// <summary>
            /// `classToMessageData` always adds a decoder when it creates a bucket, so index 0
            /// exists for buckets built there.
            /// </summary>
            public string ShortMessageTemplate
            {
                get { return WorkItems[0].ShortMessageTemplate; }
            }

            /// <summary>
            /// Walks every work item's participants and looks each one up by `Userguid`. A key is
            /// kept only when the lookup yields an `IUser`. Null or empty participant lists are
            /// skipped, and `Distinct` collapses repeats, so a user in two items yields one id.
            /// </summary>
            public List<int> GetAllUserId()
            {
                List<int> userIdList = new List<int>();
                foreach (WorkItemDecoder decoder in WorkItems)
                {
                    var participantObjects = decoder.Participants;
                    if (participantObjects != null && participantObjects.Count != 0)
                        foreach (ParticipantObject participant in participantObjects)
                        {
                            var user = _userManager.findUser(participant.Userguid) as CaltaFen.ROL.UserService.IUser;
                            if (user != null)
                                userIdList.Add(user.Key);
                        }
                }

                return userIdList.Distinct().ToList();
            }
        }

        public ShortMessageSender(ActionContextCollection actionContexts)
        {
            _actionContexts = actionContexts;
        }

        public void SendMessage()
        {
            //第一步：按照节点名称对工作项目进行分组
            List<MessageData> list = classToMessageData();
            string errorMessage = "";
            var parameters = new List<KeyValuePair<int, string>>();
            foreach (var item in list)
            {
                var userIdList = item.GetAllUserId();
                // Skipping empty buckets means their template is never rendered.
                if (userIdList.Count == 0)
                {
                    continue;
                }
                // The template is rendered once per bucket, so every user in the bucket gets
                // identical text.
                var templateStr = new TemplateStringBuilder(_actionContexts, item.ShortMessageTemplate).ToString();
                foreach (var userId in userIdList)
                {
                    var msgData = new KeyValuePair<int, string>(userId, templateStr);
                    // `KeyValuePair` equality compares both user and text, so a user receives the
                    // same text only once. Two buckets rendering different texts still give that
                    // user two entries.
                    if (!parameters.Contains(msgData))
                    {
                        parameters.Add(new KeyValuePair<int, string>(userId, templateStr));
                    }
                }
            }

            // With no pairs, nothing is sent and `errorMessage` stays empty, so nothing is logged
            // either.
            if (parameters.Count > 0)
            {
                var param = new MsgBaseParam();
                param.TaskId = _actionContexts.TaskId;
                param.Peroid = _actionContexts.Period;
                param.DataArea = _actionContexts.DataAreaCode;
                param.CurrentUserId = CaltaFen.Nep.Context.GetRolContext(_actionContexts.Context).UserID;
                param.ModuleName = "工作流自动消息提醒模块";

                // A missing SMS sender is recorded as an error text rather than thrown.
                IMsgSender msgSender = MsgSendingManager.MsgSendingManager.GetMsgSenderInstance(MsgSendingType.SmsSender);
                if (msgSender == null)
                {
                    errorMessage += "当前程序启用了工作流自动短信服务，但未配置短信服务组件，请联系管理员！";
                }
                else
                {
                    // An exception from `DoSend` is caught and its message logged below, so
                    // `SendMessage` does not throw for a send failure.
                    try
                    {
                        msgSender.DoSend(_actionContexts.Context, parameters, param);
                    }
                    catch (Exception ex)
                    {
                        errorMessage += ex.Message;
                    }
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                LogInfo info = LogUtils.NewLogInfo(LogKind.Smsg, "短信发送失败", errorMessage, CaltaFen.Nep.Context.GetRolContext(_actionContexts.Context).UserID, "工作流自动消息提醒模块");
                // Logging goes outside the current transaction, so the entry is written
                // independently of that transaction's outcome.
                _actionContexts.Context.LogOutsideTransaction(info);
            }
        }

        /// <summary>
        /// Returns an empty list when the static list is null. Otherwise a dictionary keyed by node
        /// name collects each node's decoders into one bucket. The output order is the dictionary's
        /// enumeration order.
        /// </summary>
        private List<MessageData> classToMessageData()
        {
            if (Workflow.AutoWorkItemHandler.ShortMessageAutoWorkItemHandler.WorkItems == null)
            {
                return new List<MessageData>();
            }


            var list = new Dictionary<string, MessageData>();
            foreach (WorkItem item in Workflow.AutoWorkItemHandler.ShortMessageAutoWorkItemHandler.WorkItems)
            {
                var decoder = new WorkItemDecoder(item);
                MessageData messageData;
                if (list.TryGetValue(decoder.NodeName, out messageData))
                {
                    messageData.WorkItems.Add(decoder);
                }
                else
                {
                    messageData = new MessageData();
                    messageData.WorkItems.Add(decoder);
                    list.Add(decoder.Node.Name, messageData);
                }
            }

            return list.Values.ToList();
        }
    }
}

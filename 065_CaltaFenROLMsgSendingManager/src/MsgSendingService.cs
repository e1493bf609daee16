/*
 * Adapts an abstract MsgSender to IMsgSender. DoSend hands the message list, the base parameters
 * and the client's address to the context's asynchronous handler. The queued work then checks the
 * sender's configuration, calls SendMsg and logs the outcome. The constructor stamps the
 * registered sending type onto the wrapped sender.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CaltaFen.ROL.MsgSendingManager
{
    public class MsgSendingService : IMsgSender
    {
        private readonly MsgSender _msgSender;

        //构造方法
        public MsgSendingService(MsgSender msgSender, MsgSendingType sendingType)
        {
            this._msgSender = msgSender;
            msgSender.SendingType = sendingType;
        }

        //实现发送器接口方法
        public void DoSend(IContext context, List<KeyValuePair<int, string>> msgList, MsgBaseParam msgBaseParam)
        {
            // The client address is read on the calling side and passed as a plain string; outside
            // a web request it is empty. If queuing fails, the failure is logged with the message
            // count and then rethrown.
            try
            {
                ((IAsyncHandler)context).AsyncDo<List<KeyValuePair<int, string>>, MsgBaseParam, string>(ActiveThreads, msgList, msgBaseParam, HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostAddress);
            }
            catch (Exception)
            {
                //线程开启异常日志写入
                MsgSendingHelper.WriteThreadArrorLog(context, msgBaseParam, msgList.Count, this._msgSender.GetSenderName(), msgBaseParam.ModuleName);
                throw;
            }
        }

        //启动线程发送
        private void ActiveThreads(IContext context, List<KeyValuePair<int, string>> msgList, MsgBaseParam msgBaseParam, string ip)
        {
            //配置判空
            string isConfigCorrect;
            _msgSender.GetMsgConfig(context).TryGetValue(ConstPara.DefaultConfig, out isConfigCorrect);
            // A missing or empty defaultConfig entry is treated as an unloaded configuration.
            // WriteConfigExceptionLog logs and throws, so SendMsg is never reached, and the
            // exception leaves this method because it is raised outside the try below.
            if (string.IsNullOrEmpty(isConfigCorrect))
            {
                MsgSendingHelper.WriteConfigExceptionLog(context, string.Format("请确认{0}配置是否正确!", _msgSender.GetSenderName()), msgBaseParam.ModuleName);
            }
            //发送消息 
            try
            {
                string message;
                bool flag = _msgSender.SendMsg(context, msgList, msgBaseParam, out message);
                MsgSendingHelper.WriteLogForThread(flag, context, msgBaseParam, message, _msgSender.GetSenderName(), ip, msgBaseParam.ModuleName);
            }
            catch (Exception ex)
            {
                // Exceptions from SendMsg are logged as a failure and are not rethrown.
                MsgSendingHelper.WriteLogForThread(false, context, msgBaseParam, ex.Message, _msgSender.GetSenderName(), ip, msgBaseParam.ModuleName);
            }
        }
    }
}

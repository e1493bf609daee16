/*
 * Handles the Submit action of a wizard step. It hands the caller's selections back as a
 * WizardReturnInfo message, then copies a log text from a shared model's user data into the
 * provider. The message is sent before the log lookup, so a failed lookup never stops the result
 * from going out.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CS
{
   /// <summary>
   /// 提取参数确认
   /// </summary>
   public class PickUpOptionModel : CaltaFen.ROL.UI.Core.Model
   {
       /// <summary>
       /// 向导服务端操作
       /// </summary>
       /// <param name="name">操作名</param>
       public override void Action(string name)
       {
           switch (name)
           {
               case "Submit":
                   Submit();
                   break;
           }
       }


       private void Submit()
       {
           bool IsChecked = (bool)Provider["IsChecked"];
           List<string> entityKeys = (List<string>)Provider["EntityKeys"];
           List<string> formKeys = (List<string>)Provider["FormSelectResult"];
           string[] arr = new string[0];
           // A null EntityKeys value is passed on as a null array rather than an empty one;
           // FormSelectResult has no such check, so it must be set before Submit runs.
           if (entityKeys == null)
           {
               arr = null;
           }
           else
           {
               arr = entityKeys.ToArray();
           }
           var returnInfo = new WizardReturnInfo(arr,formKeys.ToArray(), IsChecked);
           // The full type name of WizardReturnInfo is the message name a receiver has to match.
           SendMessage(typeof(WizardReturnInfo).FullName, returnInfo);

           //获取日志信息
           try
           {
               string logInfo = string.Empty;
               IModel modelN = Domain.FindModel("ModelNGlobalBase");
               IPFSServices data = modelN.Origin<IPFSServices>();
               object obj = null;
               // A missing LogInfo key throws, and the catch below stores that exception's message
               // as the log text; a present but null value leaves the log empty.
               if(!data.UserData.TryGetValue("LogInfo",out obj))
               {
                   throw new ApplicationException("没有传入日志信息");
               }
               if (obj != null)
               {
                   logInfo = obj.ToString();
               }
              
               Provider["LogInfo"] = logInfo;
           }
           catch (Exception ex)
           {
               Provider["LogInfo"] = ex.Message;
           }

       }



   }

}

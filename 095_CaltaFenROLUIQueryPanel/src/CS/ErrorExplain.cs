/*
 * Handles the actions of an error-explanation form: Action maps a name to saving, deleting or
 * looking up the form title, and it ignores any other name. All three read a MSG.CheckErrorData
 * from Provider["ErrorExplainInfo"] and report back through Provider keys. Submit and Delete need
 * a numeric Provider["TaskId"] and a non-empty entity field key for that task, and otherwise
 * return silently. They then build one CheckErrorExplainInfo from the ErrorExplain list and write,
 * update or delete it through CheckDataAccessImpl. Failures inside the try blocks become a retry
 * message in Provider["AlertMessage"] instead of an exception.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    public class ErrorExplain : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetFormTitle":
                    GetFormTitle();
                    break;
                case "Submit":
                    Submit();
                    break;
                case "Delete":
                    Delete();
                    break;
            }
        }

        /// <summary>
        /// 添加/修改出错说明记录
        /// </summary>
        private void Submit()
        {
            // IsFirst chooses between inserting and updating below; unboxing throws if the key
            // holds null or a non-bool value.
            bool isFirst = (bool)Provider["IsFirst"];
            MSG.CheckErrorData dataInfo = (MSG.CheckErrorData)Provider["ErrorExplainInfo"];
            
            int taskId;
            // A missing or non-numeric TaskId ends the call without setting any alert message.
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
                return;
            // The entity field key selects which entry of DataKeyInfo becomes the record's key
            // value further down.
            string entityField = BLL.DataInputCommon.GetEntityFieldKey(Context, taskId, false);
            if (string.IsNullOrEmpty(entityField)) return;
            ICheckDataAccess checkData = new CheckDataAccessImpl(Context.Dao);
            // Positions 1, 0 and 3 of ErrorExplain feed the record. Position 1 must convert to an
            // int, and because this runs before the try block, a failure here reaches the caller
            // instead of becoming an alert.
            ICheckErrorExplain checkInfo = new CheckErrorExplainInfo(dataInfo.DataKeyInfo.ToString(),
                Convert.ToInt32(dataInfo.ErrorExplain[1]),
                dataInfo.ErrorExplain[0],
                dataInfo.DataKeyInfo[entityField].ToString(),
                dataInfo.ErrorExplain[3],
                DateTime.Now,
                Nep.Context.GetRolContext(Context).UserName);
            List<ICheckErrorExplain> errList = new List<ICheckErrorExplain>(1) { checkInfo};
            try
            {
                // A first submission inserts a one-element list; later submissions update that
                // single record, passing null as the second argument.
                if (isFirst)
                {
                    checkData.WriteCheckExplain(errList);
                }
                else
                {
                    checkData.UpdataCheckExplain(checkInfo, null);
                }
            }
            catch (Exception ex)
            {
                // The exception itself is discarded; the user only sees a generic retry message.
                Provider["AlertMessage"] = "修改出错说明时发生错误，请重新尝试。";
            }
            
        }
        private void Delete()
        {
            MSG.CheckErrorData dataInfo = (MSG.CheckErrorData)Provider["ErrorExplainInfo"];

            int taskId;
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
                return;
            string entityField = BLL.DataInputCommon.GetEntityFieldKey(Context, taskId, false);
            if (string.IsNullOrEmpty(entityField)) return;
            ICheckDataAccess checkData = new CheckDataAccessImpl(Context.Dao);
            // Built the same way as in Submit, except that the user field is the login name rather
            // than the RolContext user name.
            ICheckErrorExplain checkInfo = new CheckErrorExplainInfo(dataInfo.DataKeyInfo.ToString(),
                Convert.ToInt32(dataInfo.ErrorExplain[1]),
                dataInfo.ErrorExplain[0],
                dataInfo.DataKeyInfo[entityField].ToString(),
                dataInfo.ErrorExplain[3],
                DateTime.Now,
                Nep.Context.GetLoginName(Context));
            try
            {
                checkData.DeleteCheckExplainOld(checkInfo);
            }
            catch (Exception ex) 
            {
                Provider["AlertMessage"] = "删除出错说明时发生错误，请重新尝试。";
            }
        }
        private void GetFormTitle()
        {
            try
            {
                MSG.CheckErrorData dataInfo = (MSG.CheckErrorData)Provider["ErrorExplainInfo"];
                if (dataInfo == null)
                {
                    throw new Exception("获取表单标题失败。");
                }
                // The last element of ErrorExplain is read as the form id. Non-numeric text, an
                // empty list, a negative id or an unknown form all end in the catch below, which
                // sets the alert and leaves FormTitle unset.
                int formId = int.Parse(dataInfo.ErrorExplain.ElementAt(dataInfo.ErrorExplain.Count - 1));
                if (formId < 0)
                {
                    throw new Exception("获取表单标题失败。");
                }
                IRunTimeViewController rt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                FormDefine formDefine = rt.QueryFormById(formId);
                if (formDefine == null)
                {
                    throw new Exception("获取表单标题失败。");
                }
                Provider["FormTitle"] = formDefine.Title;
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = "获取表单标题失败，请重新尝试。";
            }
        }
    }
}

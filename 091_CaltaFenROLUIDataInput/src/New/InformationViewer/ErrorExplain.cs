/*
 * Handles error explanations ("出错说明"): Action maps three action names to loading the form title,
 * submitting an explanation and deleting one. All state travels through the Provider dictionary.
 * Inputs are the CheckErrorData under "ErrorExplain", plus "TaskId", "Period" and "AreaCode", and
 * for submit also "IsFirst" and "CurrentErrorExplain". Results and failures go back as
 * "ErrorExplain", "FormTitle" or "AlertMsg". Submit and delete share one sequence: check the task
 * values, resolve the entity key, ask CanUpDate whether editing is allowed, change storage, then
 * reload every explanation and rewrite the CheckErrorData fields from that reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlRun.Common;
using static com.miletra.authority.Integration;
using com.miletra.authority.actors;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.JavaLib;
using CaltaFen.ROL.UI.DataInput.New.Global;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.UI.DataInput.New.InformationViewer
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    /// <summary>
    /// Has no fields of its own, so every action reads fresh values from Provider.
    /// </summary>
    public class ErrorExplain:Model
    {

        /// <summary>
        /// Any name other than the three ErrorExplainConst actions falls through the switch and
        /// does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case ModelConst.ErrorExplainConst.ActionGetFormTitle:
                    GetFormTitle();
                    break;
                case ModelConst.ErrorExplainConst.ActionSubmit:
                    OnSubmit();
                    break;
                case ModelConst.ErrorExplainConst.ActionDelete:
                    OnDelete();
                    break;
            }
        }

        /// <summary>
        /// 删除出错说明
        /// </summary>
        private void OnDelete()
        {
            // The entry must be a CheckErrorData. Its ErrorExplain array is read by index: 5 is
            // the description, 6 the add time and 7 the author, as the write-back at the end of
            // this method shows.
            CheckErrorData checkErrorData = (CheckErrorData)Provider["ErrorExplain"];

            int taskId;
            // TaskId must parse as an int and Period must be non-empty. AreaCode only has to be
            // non-null, so an empty area code passes.
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId) || Provider["Period"] == null || string.IsNullOrEmpty(Provider["Period"].ToString()) || Provider["AreaCode"] == null)
            {
                Provider["AlertMsg"] = "获取任务相关信息失败，请与管理员联系。";
                return;
            }
            // An empty column name ends the call with no alert and no change.
            string entityColumnName = DataInputCommon.GetEntityFieldKey(Context, taskId, false);
            
            if (string.IsNullOrEmpty(entityColumnName))
            {
                return;
            }

            // Indexing DataKeyInfo with that column gives the entity key used for the permission
            // check, the delete and the reload.
            string entityKey = checkErrorData.DataKeyInfo[entityColumnName].ToString();
            // Deletion is refused only when the helper says no and the current user name also
            // differs from the stored author at index 7. The author therefore passes this check
            // whatever the helper returns.
            bool isDelete = CheckCommon.JudgeIsDelErrorExplain(CaltaFen.Nep.Context.GetRolContext(Context).UserName, checkErrorData.ErrorExplain[7]);
            if (!isDelete && CaltaFen.Nep.Context.GetRolContext(Context).UserName != checkErrorData.ErrorExplain[7])
            {
                // An empty stored author gets a generic message instead of one that names a user.
                Provider["AlertMsg"] = string.IsNullOrEmpty(checkErrorData.ErrorExplain[7]) ? "不能删除其他用户填写的出错说明信息！" :
                    "不能删除用户 " + checkErrorData.ErrorExplain[7] + " 填写的出错说明信息！";
                return;
            }
            string period = Provider["Period"].ToString();
            string areaCode = Provider["AreaCode"].ToString();
            // Here this runs after the author test. A non-empty result is a refusal reason and is
            // shown as the alert.
            string canEdit = CanUpDate(taskId, period, areaCode, entityKey, checkErrorData);
            if(!string.IsNullOrEmpty(canEdit))
            {
                Provider["AlertMsg"] = canEdit;
                return;
            }
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            // Rebuilds the stored record from indices 1, 3, 5, 6 and 7 so storage can find the row
            // to remove. These conversions run before the try, so a bad value at index 1 or 6
            // throws out of the method instead of producing an alert.
            ICheckErrorExplain checkErrorExplain = new CheckErrorExplainInfo(checkErrorData.DataKeyInfo.ToString(), Convert.ToInt32(checkErrorData.ErrorExplain[1]),
                checkErrorData.ErrorExplain[5], entityKey, checkErrorData.ErrorExplain[3], Convert.ToDateTime(checkErrorData.ErrorExplain[6]), checkErrorData.ErrorExplain[7]);
            try
            {
                dataAccess.DeleteCheckExplain(checkErrorExplain);

                // Passed to the reload, so the reload returns either every user's explanations or
                // a narrower set. The same flag also changes how entries are labelled below.
                bool isShowAll = CheckSysOption.IsShowAllUserErrorExplain; 
                Dictionary<string, CheckErrorExplainInfo> dictCheckErrorExplian = dataAccess.GetErrorExplain(entityKey.ToString(), checkErrorData.FmlId, checkErrorData.ErrorExplain[2],
                    checkErrorData.ErrorExplain[3], isShowAll);



                StringBuilder sb = new StringBuilder();
                int i = 0;
                string errorDesc = string.Empty;
                string addTime = string.Empty;
                string userId = string.Empty;
                foreach (CheckErrorExplainInfo item in dictCheckErrorExplian.Values)
                {
                    if (item != null)
                    {
                        bool isUserSelf = false;
                        User user = Default.ActorManager.findUser((int)EntityTypes.User, item.UserCode);
                        string userName = user == null ? "未知用户" : user.Title;
                        if (user != null)
                        {
                            // && binds tighter than ||, so this reads (own key and first entry) or
                            // not show-all. Example: with show-all on and entries [current user,
                            // other], the first is labelled 当前用户 and the fields are taken from it.
                            // If the current user's entry is second, nothing is marked and the
                            // fields stay empty. With show-all off, every found user is marked,
                            // and the last one's fields win.
                            if (user.Key == CaltaFen.Nep.Context.GetRolContext(Context).UserID && i == 0 || !isShowAll)
                            {
                                isUserSelf = true;
                                userName = "当前用户";
                            }
                        }
                        if (isUserSelf)
                        {
                            errorDesc = item.ErrorDesc;
                            addTime = item.AddTime.ToString();
                            userId = item.UserCode;
                        }
                        sb.Append("(" + userName + ")出错说明：" + item.ErrorDesc);
                        sb.Append("\r\n \r\n");

                    }
                    // i also counts null entries, so i == 0 means the first dictionary value, not
                    // the first non-null one.
                    i++;
                }
                // Drops the separator after the last entry; with no entries the builder is empty
                // and the length is set to 0 rather than going negative. Example: one 12-character
                // entry plus the 5-character separator gives 17, trimmed back to 12.
                sb.Length = sb.Length < "\r\n \r\n".Length ? 0 : sb.Length - "\r\n \r\n".Length;

                checkErrorData.ErrorExplain[0] = sb.ToString();
                string tempTitle = checkErrorData.ErrorExplain[4];
                // Replaces the first two characters of the title with 添加. A title shorter than two
                // characters throws, and the catch below turns that into an alert.
                checkErrorData.ErrorExplain[4] = "添加" + tempTitle.Substring("修改".Length);
                // Fields 5–7 now describe the entry marked as the current user's, or are empty
                // when none was marked. A following submit rebuilds its old record from these
                // fields.
                checkErrorData.ErrorExplain[5] = errorDesc;
                checkErrorData.ErrorExplain[6] = addTime;
                checkErrorData.ErrorExplain[7] = userId;
                Provider["ErrorExplain"] = checkErrorData;
            }
            catch (Exception ex)
            {
                // Any exception inside the try, from storage, the reload or the title rewrite,
                // becomes an alert carrying its message.
                Provider["AlertMsg"] = "程序出现异常，异常信息为：" + ex.Message;
            }
        }
        /// <summary>
        /// 提交出错说明
        /// </summary>
        private void OnSubmit()
        {
            // IsFirst must be present as a bool; a null or another type throws before any task
            // check.
            bool isFirst = (bool)Provider["IsFirst"];
            CheckErrorData checkErrorData = (CheckErrorData)Provider["ErrorExplain"];

            int taskId;
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId) || Provider["Period"] == null || string.IsNullOrEmpty(Provider["Period"].ToString()) || Provider["AreaCode"] == null)
            {
                Provider["AlertMsg"] = "获取任务相关信息失败，请与管理员联系。";
                return;
            }
            // Same task checks as OnDelete, with the same silent exit when the entity column is
            // empty.
            string enitityColumnName = DataInputCommon.GetEntityFieldKey(Context, taskId, false);
            if (string.IsNullOrEmpty(enitityColumnName))
            {
                return;
            }
            string entityKey = checkErrorData.DataKeyInfo[enitityColumnName].ToString();

            string period = Provider["Period"].ToString();
            string areaCode = Provider["AreaCode"].ToString();
            // Unlike OnDelete, the edit check runs before any author test; the author only decides
            // between insert and update below.
            string canEdit = CanUpDate(taskId, period, areaCode, entityKey, checkErrorData);
            if(!string.IsNullOrEmpty(canEdit))
            {
                Provider["AlertMsg"] = canEdit;
                return;
            }
            // Whether the helper allows an add for this user name against the stored author in
            // index 7.
            bool canAddErrorExplain = CheckCommon.JudgeIsAddErrorExplain(CaltaFen.Nep.Context.GetRolContext(Context).UserName, checkErrorData.ErrorExplain[7]);
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            // The new record takes its text from CurrentErrorExplain, the current time and the
            // current user name as author. It is either inserted as-is or used as the replacement
            // in an update.
            ICheckErrorExplain checkErrorExplain= new CheckErrorExplainInfo(checkErrorData.DataKeyInfo.ToString(), Convert.ToInt32(checkErrorData.ErrorExplain[1]),
                Provider["CurrentErrorExplain"].ToString(), entityKey, checkErrorData.ErrorExplain[3], DateTime.Now, CaltaFen.Nep.Context.GetRolContext(Context).UserName);

            List<ICheckErrorExplain> list = new List<ICheckErrorExplain>(1);
            list.Add(checkErrorExplain);
            try
            {
                //编辑和直接提交保存的情况
                if (isFirst || canAddErrorExplain)
                {
                    // Inserts when this is the first submit or the helper allows an add; the list
                    // holds only the one new record.
                    dataAccess.WriteCheckExplain(list);
                }
                else//更新用于提交保存的情况
                {
                    ICheckErrorExplain errorExplain = new CheckErrorExplainInfo(checkErrorData.DataKeyInfo.ToString(), Convert.ToInt32(checkErrorData.ErrorExplain[1]),
                        checkErrorData.ErrorExplain[5], entityKey, checkErrorData.ErrorExplain[3], Convert.ToDateTime(checkErrorData.ErrorExplain[6]), checkErrorData.ErrorExplain[7]);
                    // The update passes the new record first and, second, the old one rebuilt from
                    // indices 5–7 of the last load.
                    dataAccess.UpdataCheckExplain(checkErrorExplain, errorExplain);
                }
                // From here on, the reload and write-back match OnDelete, except that the title
                // prefix written is 修改.
                bool isShowAll = CheckSysOption.IsShowAllUserErrorExplain; 
                Dictionary<string, CheckErrorExplainInfo> dictCheckErrorExplian = dataAccess.GetErrorExplain(entityKey.ToString(), checkErrorData.FmlId, checkErrorData.ErrorExplain[2],
                    checkErrorData.ErrorExplain[3], isShowAll);



                StringBuilder sb = new StringBuilder();
                int i = 0;
                string errorDesc = string.Empty;
                string addTime = string.Empty;
                string userId = string.Empty;
                foreach (CheckErrorExplainInfo item in dictCheckErrorExplian.Values)
                {
                    if (item != null)
                    {
                        bool isUserSelf = false;
                        User user = Default.ActorManager.findUser((int)EntityTypes.User, item.UserCode);
                        string userName = user == null ? "未知用户" : user.Title;
                        if (user != null)
                        {
                            if (user.Key == CaltaFen.Nep.Context.GetRolContext(Context).UserID && i == 0 || !isShowAll)
                            {
                                isUserSelf = true;
                                userName = "当前用户";
                            }
                        }
                        if (isUserSelf)
                        {
                            errorDesc = item.ErrorDesc;
                            addTime = item.AddTime.ToString();
                            userId = item.UserCode;
                        }
                        sb.Append("(" + userName + ")出错说明：" + item.ErrorDesc);
                        sb.Append("\r\n \r\n");

                    }
                    i++;
                }
                sb.Length = sb.Length < "\r\n \r\n".Length ? 0 : sb.Length - "\r\n \r\n".Length;

                checkErrorData.ErrorExplain[0] = sb.ToString();
                string tempTitle = checkErrorData.ErrorExplain[4];
                // Example: a title starting with 添加 becomes one starting with 修改, and a title
                // already starting with 修改 keeps that prefix.
                checkErrorData.ErrorExplain[4] = "修改" + tempTitle.Substring("修改".Length);
                checkErrorData.ErrorExplain[5] = errorDesc;
                checkErrorData.ErrorExplain[6] = addTime;
                checkErrorData.ErrorExplain[7] = userId;
                Provider["ErrorExplain"] = checkErrorData;
            }
            catch (Exception ex)
            {
                Provider["AlertMsg"] = "程序出现异常，异常信息为：" + ex.Message;
            }
        }

        /// <summary>
        /// 获取标题
        /// </summary>
        private void GetFormTitle()
        {
            CheckErrorData checkErrorData = (CheckErrorData)Provider["ErrorExplain"];
            // A missing CheckErrorData or a negative FormId throws instead of setting an alert;
            // FormId 0 passes.
            if (checkErrorData == null || checkErrorData.FormId < 0)
            {
                throw new Exception("获取表单标题失败");
            }
            IRunTimeViewController runtimeviewcontroller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            FormDefine formDefine = (FormDefine)runtimeviewcontroller.QueryFormById(checkErrorData.FormId);
            // An unknown form id yields the fixed title 无 rather than an error.
            if (formDefine == null)
            {
                Provider["FormTitle"] = "无";
            }
            else
            {
                Provider["FormTitle"] = formDefine.Title;
            }
        }

        /// <summary>
        /// Returns an empty string when GetErrorExplainStatus allows editing for this task, period,
        /// area, form, entity and formula. Otherwise it returns a message built from the current
        /// user name and the status object's ErrorMsg. Both callers stop on any non-empty result.
        /// </summary>
        private string CanUpDate(int taskId,string period, string areaCode, string entityKey, CheckErrorData checkErrorData)
        {
            GetErrorExplainStatus ges = new GetErrorExplainStatus();
            bool canEdit = ges.CanErrorUpdate(taskId, period, areaCode, checkErrorData.FormId, entityKey, checkErrorData.FmlId, Context);
            if(!canEdit)
            {
                return "用户" + CaltaFen.Nep.Context.GetRolContext(Context).UserName + "不能编辑此出错说明！原因：" + ges.ErrorMsg;
            }
           
            return string.Empty;
            
        }

    }
}

/*
 * Builds a per-task list of upload-and-reject options for an entity, and turns the user's choices
 * into upload or reject messages. GetTaskOptions fetches the tasks returned by GetAllUploadedTasks
 * and stores one TaskOptions per task in Provider["UploadAndRejectOptions"]. The other two actions
 * read that same key back and collect the checked tasks with their comments. If the key is empty,
 * uploading falls back to a plain MSGComment and a reject-only run just reports completion. Errors
 * and notices go to Provider["AlertMsg"], not AlertMessage.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.DataState;
using static CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.LTUploadOption;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.CS
{
    public class ModelTLTUpload : Model
    {
        /// <summary>
        /// Names other than the three cases are ignored.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetTaskOptions":
                    GetTaskOptions();
                    break;
                case "UploadCurrentAndRejectSome":
                    UploadCurrentAndRejectSome();
                    break;
                case "OnlyReject":
                    OnlyReject();
                    break;
            }
        }

        private void UploadCurrentAndRejectSome()
        {
            //1、building params
            bool isParentAllUploaded = false;
            // A null result (no options) and an empty one (nothing checked) are handled alike
            // below.
            Dictionary<int, string> rejecedTaskIdAndCont = GetTaskCommentResult(ref isParentAllUploaded);
            string curComment = Provider["TxtComment"] == null ? string.Empty : Provider["TxtComment"].ToString();
            //2、进行上传 and 部分退回
            bool hasError = true;
            // hasError stays true when HasError is absent. A present but unparseable value such as
            // "yes" makes TryParse set it to false.
            if (Provider["HasError"] != null)
            {
                Boolean.TryParse(Provider["HasError"].ToString(), out hasError);
            }
            if (rejecedTaskIdAndCont == null || rejecedTaskIdAndCont.Count == 0)
            {
                this.SendMessage(typeof(MSGComment).FullName, new MSGComment(curComment, "DataUpLoadPlugin_Upload", hasError));
            }
            else
            {
                // Rejections are wrapped under key 1 of an outer dictionary, the shape
                // MsgUploadWithReject takes.
                Dictionary<int, IDictionary<int, string>> reTaskSum = new Dictionary<int, IDictionary<int, string>>();
                reTaskSum.Add(1, rejecedTaskIdAndCont);
                this.SendMessage(typeof(MsgUploadWithReject).FullName, new MsgUploadWithReject(curComment, "DataUpLoadPlugin_Upload", reTaskSum, hasError));
            }
        }

        private void OnlyReject()
        {
            //1、building params
            bool isParentAllUploaded = false;
            Dictionary<int, string> rejecedTaskIdAndCont = GetTaskCommentResult(ref isParentAllUploaded);

            //2、 only 部分退回
            if (rejecedTaskIdAndCont == null || rejecedTaskIdAndCont.Count == 0)
            {
                // With nothing checked, no reject message is sent and only a completion notice is
                // set.
                Provider["AlertMsg"] = "执行完成。";
            }
            else
            {
                Dictionary<int, IDictionary<int, string>> reTaskSum = new Dictionary<int, IDictionary<int, string>>();
                reTaskSum.Add(1, rejecedTaskIdAndCont);
                this.SendMessage(typeof(MSGComment).FullName, new MSGComment("DataUpLoadPlugin_Reject", reTaskSum, false));
            }
        }

        /// <summary>
        /// Each checked option becomes a TaskId to Comment entry, and a duplicate TaskId makes Add
        /// throw ArgumentException. The flag becomes true only when every option has
        /// IsParentUploaded, so three options with two parent uploads give false. A null or empty
        /// list returns null and leaves the flag unchanged.
        /// </summary>
        private Dictionary<int, string> GetTaskCommentResult(ref bool isParentAllUploaded)
        {
            //1、获得表单
            List<TaskOptions> taskOptions = Provider["UploadAndRejectOptions"] as List<TaskOptions>;
            if (taskOptions == null || taskOptions.Count == 0)
            {
                return null;
            }
            Dictionary<int, string> rejecedTaskIdAndCont = new Dictionary<int, string>();
            int parentUploadedCount = 0;
            //2、building result
            foreach (TaskOptions item in taskOptions)
            {
                if (item.IsChecked)
                {
                    rejecedTaskIdAndCont.Add(item.TaskId, item.Comment);
                }
                if (item.IsParentUploaded)
                {
                    parentUploadedCount++;
                }
            }

            //3、判断是否上级表单全部已经上传
            isParentAllUploaded = taskOptions.Count == parentUploadedCount;
            return rejecedTaskIdAndCont;
        }

        private void GetTaskOptions()
        {
            try
            {
                int taskId = 0;
                if (Provider["TaskId"] != null)
                {
                    Int32.TryParse(Provider["TaskId"].ToString(), out  taskId);
                }
                // A missing, unparseable, zero or negative TaskId returns early and leaves any
                // earlier options in Provider untouched.
                if (taskId <= 0)
                {
                    return;
                }

                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(Context);
                string _period = Provider["Period"].ToString();
                // This action reads the area from the key AreaCode, while ModelTFormUpload reads
                // DataAreaCode.
                string _dataAreaCode = Provider["AreaCode"].ToString();
                string _entityKey = Provider["EntityKey"].ToString();
                IList<TaskDefine> taskDefines = uploadPlugin.GetAllUploadedTasks(taskId, _period, _dataAreaCode, _entityKey);
                List<TaskOptions> options = new List<TaskOptions>();
                TaskOptions option = new TaskOptions();
                IRunTimeViewController view = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // Each task costs two extra lookups: whether its parent has uploaded and whether
                // its current period is writable. Comment starts empty and IsChecked is left at
                // its default.
                foreach (TaskDefine item in taskDefines)
                {
                    bool isParentUploaded = uploadPlugin.CheckParentUploaded(item.ID, _period, _dataAreaCode, _entityKey);
                    bool canWrite = view.IsCurrentPeriodCanWrite(item.ID, _period);
                    option = new TaskOptions()
                   {
                       TaskId = item.ID,
                       Title = item.Title,
                       Comment = string.Empty,
                       IsParentUploaded = isParentUploaded,
                       CanWrite = canWrite
                   };
                    options.Add(option);
                }

                Provider["UploadAndRejectOptions"] = options;
            }
            catch (Exception e)
            {
                Provider["AlertMsg"] = e.Message;
            }
        }
    }
}

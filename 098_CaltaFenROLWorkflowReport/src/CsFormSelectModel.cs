/*
 * Page model for choosing forms, plus the serializable messages that the comment and
 * form-selection models send. On "OnSubmit", CsFormSelectModel reads the operation name, the
 * current work info and the selected form ids from its provider, and sends them as a
 * FormSelecttMsg keyed by that type's full name. Any other action name is ignored. MutilCommentMsg
 * and SingleCommentMsg are built and sent in the same way by CsCommentModel and
 * CsSingleCommentModel.
 */
using System;
using System.Collections.Generic;
using System.Web;
using HTML = CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.Workflow.Report
{
    public class CsFormSelectModel : Model
    {
     

        public override void Action(string name)
        {
            switch (name)
            {
                case "OnSubmit":
                    this.OnSubmit();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 提交
        /// </summary>
        public void OnSubmit()
        {
            try
            {
                string operateName = this.Provider["OperateName"].ToString();
                WorkItemsInfo currentWork = (WorkItemsInfo)this.Provider["CurrentWorkInfo"];
                // The provider value must be an int array; anything else makes the cast throw
                // InvalidCastException.
                int[] selectedForms = (int[])this.Provider["SelectedForms"];
                this.SendMessage(typeof(FormSelecttMsg).FullName, new FormSelecttMsg(operateName, currentWork, selectedForms));
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace for the caller.
                throw;
            }

        }
    }


    /// <summary>
    /// 批注消息
    /// </summary>
    [Serializable]
    public class MutilCommentMsg
    {
        /// <summary>
        /// 操作名称
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 待办事项
        /// </summary>
        public List<WorkItemData> CurrentWork { get; set; }

     
        /// <summary>
        /// 批注内容
        /// </summary>
        public string MultiContent { get; set; }

        /// <summary>
        /// 逐项批注内容
        /// </summary>
        public Dictionary<int , string> EachContents { get; set; }

        /// <summary>
        /// Stores the list and dictionary references as given, so the sender and receiver share the
        /// same collections.
        /// </summary>
        public MutilCommentMsg(string operateName, List<WorkItemData> currentWork, string multiContent, Dictionary<int, string> eachContents)
        {
            this.OperateName = operateName;
            this.CurrentWork = currentWork;
            this.MultiContent = multiContent;
            this.EachContents = eachContents;
        }
    }

    /// <summary>
    /// 窗体选择消息
    /// </summary>
    [Serializable]
    public class FormSelecttMsg
    {
        /// <summary>
        /// 操作名称
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 待办事项
        /// </summary>
        public WorkItemsInfo CurrentWork { get; set; }

        /// <summary>
        /// 必选窗体
        /// </summary>
        public int[] SelectedForms { get; set; }

        /// <summary>
        /// Stores the work info and the form array as given, without copying them.
        /// </summary>
        public FormSelecttMsg(string operateName, WorkItemsInfo currentWork, int[] selectedForms)
        {
            this.OperateName = operateName;
            this.CurrentWork = currentWork;
            this.SelectedForms = selectedForms;
        }
    }

    /// <summary>
    /// 单批注消息
    /// </summary>
    [Serializable]
    public class SingleCommentMsg
    {

        public string OperateName { get; set; }
        public WorkItemsInfo CurrentWork { get; set; }
        /// <summary>
        /// Holds the comment text, filled from the provider entry "Context" in
        /// CsSingleCommentModel.OnSubmit.
        /// </summary>
        public string Context { get; set; }
        public SingleCommentMsg(string operateName, WorkItemsInfo currentWork, string context)
        {
            this.OperateName = operateName;
            this.CurrentWork = currentWork;
            this.Context = context;
        }
    }
}

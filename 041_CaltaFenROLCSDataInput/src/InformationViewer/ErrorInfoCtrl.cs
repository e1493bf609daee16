/*
 * Wraps a model-driven lookup: the constructor stores the task, form, expression and index, which
 * the designer binds into the provider by name, and GetDataLinks runs the model action, then
 * returns the link dictionary or shows the alert and returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    public partial class ErrorInfoCtrl : UIControl
    {
        public int TaskId { get; set; }
        public int FormId { get; set; }
        public string Expression { get; set; }
        public int Index { get; set; }
        public Dictionary<int, List<int>> DataLinks { get; set; }
        public string AlertMessage { get; set; }
        public ErrorInfoCtrl(int taskId, int formId, string expression, int index)
        {
            InitializeComponent();
            TaskId = taskId;
            FormId = formId;
            Expression = expression;
            Index = index;
        }

        public Dictionary<int, List<int>> GetDataLinks()
        {
            Action("ModelNErrorInfoCtrl.GetExpressionInfo");
            // A non-empty AlertMessage takes precedence: it is shown and null is returned even
            // when DataLinks is set.
            if (!string.IsNullOrEmpty(AlertMessage))
            {
                CommonMsgDlg.MsgDlg(AlertMessage);
                return null;
            }
            return DataLinks;
        }
    }
}

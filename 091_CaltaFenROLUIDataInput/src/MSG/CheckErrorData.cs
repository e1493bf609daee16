/*
 * A serializable record for one check result entry: its kind, flags for its effect on upload, a
 * display colour, expression and description, its place by form, group and row, related links, key
 * info, explanations and comment text with user, action and time. It has no behaviour; callers set
 * every property after the empty constructor.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class CheckErrorData    
    {
        public string Title{  get;  set;  }

        public FormulaCheckKind Kind { get; set; }

        public bool IsCanMakeUploadFailed { get; set; }

        public bool CanNotUploadJustCausedByNoExplain { get; set; }

        public bool IsIgnoreThisErrorKind { get; set; }

        public string CheckErrorColor { get; set; }

        public string Expression { get; set; }

        public string Description { get; set; }

        public string ContextData { get; set; }

        public int GroupId { get; set; }

        public int FormId { get; set; }

        public List<int> RelatedDataLinks { get; set; }

        public INameValueProvider DataKeyInfo { get; set; }

        public List<string> ErrorExplain { get; set; }

        public string LoadPath { get; set; }

        public string RowKeyInfo { get; set; }

        public string Comment { get;  set; }

        public string User { get;  set; }

        public string Action { get;  set; }

        public string Timer { get; set; }

        public int FmlId { get; set; }

        public int ErrorIndex { get; set; }

        public CheckErrorData() { }
    }
}

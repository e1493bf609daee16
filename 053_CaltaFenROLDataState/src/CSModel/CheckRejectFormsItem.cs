using System;

namespace CaltaFen.ROL.DataState.CSModel
{
    /// <summary>
    /// 一张被退回过的表单：列表中的序号、表单名称和退回次数（CheckRejectForms 列出的一行）。
    /// </summary>
    [Serializable]
    public class CheckRejectFormsItem
    {
        /// <summary>序号</summary>
        public int Index { get; set; }

        /// <summary>表单名称</summary>
        public string FormName { get; set; }

        /// <summary>退回次数</summary>
        public int RejectTimes { get; set; }
    }
}

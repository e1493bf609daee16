using System;

namespace CaltaFen.ROL.DataState.CSModel
{
    /// <summary>
    /// 上报状态列表的一行（一个单位）：序号、单位、状态与上报/确认/退回的次数和时间、检查按钮文字。
    /// 次数为 "0" 或 "——" 表示没有记录；RejectFormsTotal 为 "总数/当前"。
    /// </summary>
    [Serializable]
    public class MyTableItem
    {
        /// <summary>序号</summary>
        public int Index { get; set; }

        /// <summary>单位key</summary>
        public string Gid { get; set; }

        /// <summary>单位代码（检查结果、退回表单按它查）</summary>
        public string EntityCode { get; set; }

        /// <summary>单位名称</summary>
        public string EntityName { get; set; }

        /// <summary>数据状态</summary>
        public string DataState { get; set; }

        /// <summary>上报次数</summary>
        public string UploadTime { get; set; }

        /// <summary>确认次数</summary>
        public string ConfirmTime { get; set; }

        /// <summary>退回次数</summary>
        public string RejectTime { get; set; }

        /// <summary>退回表单数（总数/当前）</summary>
        public string RejectFormsTotal { get; set; }

        /// <summary>退回的表单</summary>
        public string RejectForms { get; set; }

        /// <summary>首次上报时间</summary>
        public string FirstUploadTime { get; set; }

        /// <summary>最后上报时间</summary>
        public string LastUploadTime { get; set; }

        /// <summary>检查状态按钮文字</summary>
        public string CheckStateButton { get; set; }

        /// <summary>检查结果按钮文字，"——" 表示没有检查结果</summary>
        public string CheckResultButton { get; set; }
    }
}

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// 附件在编辑中的状态：随表单保存时按状态新增、修改或删除。
    /// </summary>
    public enum FileItemState
    {
        /// <summary>已保存的附件，未改动。</summary>
        Normal = 0,

        /// <summary>从数据中读出的原有附件。</summary>
        Original = 1,

        /// <summary>新加入、尚未保存的附件。</summary>
        Inserted = 2,

        /// <summary>同 Inserted。</summary>
        Insert = Inserted,

        /// <summary>内容或说明已改动。</summary>
        Modified = 3,

        /// <summary>已标记删除。</summary>
        Deleted = 4
    }
}

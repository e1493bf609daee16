namespace CaltaFen.ROL.UI.DataInput.Plugin {
    /// <summary>
    /// 工具条按钮点击
    /// </summary>
    public delegate bool ActiveToolItemClick(string name, int code, CsDataInputEventArgs args);

    /// <summary>
    /// 数据驳回之后
    /// </summary>
    public delegate void AfterDataRejectHanlder(int taskId, string period, string dataArea, string entityKey);

    /// <summary>
    /// 数据上报之后
    /// </summary>
    public delegate void AfterDataUploadHanlder(int taskId, string period, string dataArea, string entityKey);

    /// <summary>
    /// 数据上报通知
    /// </summary>
    public delegate void DataUploadNotify(int taskId, string period, string dataArea, string entityKey,
        int formId, CsDataInputEventArgs result);
}

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 填报页面导出设置的模型。
    /// </summary>
    public interface IDataInuptExportModel
    {
    }
}

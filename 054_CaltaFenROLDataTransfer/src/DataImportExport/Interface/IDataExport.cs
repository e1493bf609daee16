namespace CaltaFen.ROL.DataTransfer.DataImportExport.Interface
{
    ///<summary>
    /// 数据导出接口
    /// </summary>
    public interface IDataExport
    {
	    /// <summary>
	    /// 数据导出入口
	    /// </summary>
	    void Export();
    }
}
